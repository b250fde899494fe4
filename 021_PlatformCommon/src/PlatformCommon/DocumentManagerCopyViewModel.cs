/*
 * Holds the documents picked for copying. When its create-folder command runs, it hands every
 * on-device document among them to a visitor, together with that document's local file and the
 * parent view's current folder. The documents are snapshotted into a list at construction, and the
 * parent is referenced weakly so this view model does not keep it alive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Framework.Doc.Interface;
using Mirilix.Core.Framework;
using SelleTro;
using SelleTro.Framework;
using System.Windows.Input;
using Platform.Common;

namespace PlatformCommon
{
    public partial class DocumentManagerCopyViewModel : Mirilix.Core.Application.ViewModel.BaseViewModel
    {
        protected readonly List<ACloudStorageDocument> _clipboard;
        protected readonly WeakReference<IDocumentManagerViewModel> _parentViewModel;
        protected readonly ICloudDocumentVisitor _copyManager;

        public DocumentManagerCopyViewModel(IEnumerable<ACloudStorageDocument> pCopiedDocs, IDocumentManagerViewModel pParentViewModel, ICloudDocumentVisitor pCopyManager)
        {
            _clipboard = pCopiedDocs.ToList();
            _parentViewModel = new WeakReference<IDocumentManagerViewModel>(pParentViewModel);
            _copyManager = pCopyManager;
            PasteButtonPressed = new RelayCommand(PasteButtonPressedExecute, this);
            CreateFolderButtonPressed = new RelayCommand(CreateFolderButtonPressedExecute, this);
        }

        #region Command methods
        public ICommand PasteButtonPressed
        {
            get;
            private set;
        }
        public ICommand CreateFolderButtonPressed
        {
            get;
            private set;
        }
        #endregion

        private void CreateFolderButtonPressedExecute(object pObject)
        {
            String path = _parentViewModel.GetTarget().CurrentFolderPath;
            // Documents that are not local are skipped. The target folder is read from the parent
            // at execution time, so it reflects navigation after construction.
            foreach (var doc in _clipboard.Where(d => d.IsLocal))
                _copyManager.Visit(doc, doc.FullLocalFile, path);
        }
    }
}
