using System;
using SelleTro.Framework;

namespace PlatformCommon
{
    public partial class DocumentManagerCopyViewModel
    {
        /// <summary>
        /// Hands every copied document, with its local file as the source, to the copy manager
        /// for the folder the document manager shows.
        /// </summary>
        private void PasteButtonPressedExecute(object pObject)
        {
            String path = _parentViewModel.GetTarget().CurrentFolderPath;
            foreach (var doc in _clipboard)
                _copyManager.Visit(doc, doc.FullLocalFile, path);
        }
    }
}
