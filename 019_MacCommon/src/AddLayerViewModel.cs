/*
 * Opens a PDF file the user picked and turns it into a new overlay layer on the owning
 * OverlayViewModel. Callers can check with ValidateDocument that the file isn't already a layer,
 * then call OpenDocument, which loads the document and prepares a unique name, a preference colour
 * and a LayerItem. AddLayerItem then copies the dialog's edited name, colour and pages onto that
 * item and adds it. Exceptions while opening go out through DocumentOpenFailure; other failed
 * results, except a bad password, show a modal alert. RemoveEvents detaches the handlers that the
 * constructor and callers attached.
 */
using AppKit;
using Mirilix.Apple.PDF;
using Mirilix.Apple.Resources;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Util;
using Mac.Common.Application;
using PlatformCommon;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Mac.Common
{
	public class AddLayerViewModel : BaseLayerViewModel
    {
        private readonly Documents _documentOpener;

        public AddLayerViewModel(OverlayViewModel pOverlayViewModel, string pTitle)
            :base(pOverlayViewModel, pTitle)
        {
            _documentOpener = new Documents(null);
            // Password prompts raised while opening go to the application's handler; RemoveEvents
            // must detach it again.
            _documentOpener.OnPromptPassword += AApplicationMac.Core.HandleOnPromptPassword;

            SelectedPages = new List<int>();
        }

        public event HandlerString DocumentOpenFailure;

        public bool ValidateDocument(string pFilePath)
        {
            // True when no existing layer has exactly this full file name; the comparison is
            // ordinal, so the same path in a different case counts as new. With no layers it is
            // always true.
            return ViewModel.Layers.All(layer => layer.Document.FullFileName != pFilePath);
        }
        
        public void RemoveEvents()
        {
            _documentOpener.OnPromptPassword -= AApplicationMac.Core.HandleOnPromptPassword;
            DocumentOpenFailure = null;
        }

        public void OpenDocument(string pFilePath)
        {
            // Exceptions return before res is read, so this default value is never acted on.
            Documents.DocumentOpenResultEnu res = default(Documents.DocumentOpenResultEnu);

            try
            {
                Doc = _documentOpener.Open(pFilePath, out res);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                if (DocumentOpenFailure != null)
                    DocumentOpenFailure(string.Format("{0}: {1}", Resources.CannotOpenTheSelectedFile, System.IO.Path.GetFileName(pFilePath)));
                return;
            }

            if (res == Documents.DocumentOpenResultEnu.Open)
            {
                int numLayers = ViewModel.Layers.Count;
                // The first layer added gets the Ref type and every later one gets Project; for
                // example, with 2 existing layers the type is Project and the colour index is 2.
                DocumentLayerItem.DLIType layerType = (numLayers == 0) ? DocumentLayerItem.DLIType.Ref : DocumentLayerItem.DLIType.Project;
                LayerName = ViewModel.GetUniqueLayerName(Doc);
                Color = BBColor.FromArgb(OverlayViewModel.GetPreferenceLineColor(ViewModel.Layers.Count, layerType)).ToCGColor();
                // Cleared before CreateLayerItem so the new item is built with a null page list.
                SelectedPages = null;
                LayerItem = CreateLayerItem();
            }
            else if (res != Documents.DocumentOpenResultEnu.BadPassword)
            {
                PDFUtil.Report.MsgSilent("Failed to open document " + pFilePath + " with result" + res);
                var alert = new NSAlert();
                alert.ShowsSuppressionButton = true;
                alert.MessageText = string.Format("{0}: {1}", Resources.CannotOpenTheSelectedFile, System.IO.Path.GetFileName(pFilePath));
                alert.RunModal();
            }
        }

        /// <summary>
        /// Needs a successful OpenDocument first, since LayerItem is only created there.
        /// </summary>
        public void AddLayerItem()
        {
            LayerItem.LayerColor = Color.ToBB();
            LayerItem.LayerName = LayerName;
            LayerItem.SelectedPages = SelectedPages;
            ViewModel.AddLayer(LayerItem);
        }

        public DocumentLayerItem CreateLayerItem()
        {  
            return ViewModel.CreateLayerItem(Doc, null, SelectedPages, Color.ToBB(), LayerName);
        }

        /// <summary>
        /// Returns the first index where the strings differ. "abc" vs "abd" gives 2. "abc" vs
        /// "abcde" gives 3 when length differences are allowed, otherwise -1. A null or empty
        /// argument gives 0 or -1 by the same flag.
        /// </summary>
        static int FirstMismatchIndex(string pFirstStr, string pSecondStr, bool pAllowLengthDifference)
        {
            if (string.IsNullOrEmpty(pFirstStr) || string.IsNullOrEmpty(pSecondStr))
            {
                return pAllowLengthDifference ? 0 : -1;
            }
            string longer = (pFirstStr.Length >= pSecondStr.Length) ? pFirstStr : pSecondStr;
            string shorter = (pFirstStr.Length < pSecondStr.Length) ? pFirstStr : pSecondStr;
            for (int index = 0; index < shorter.Length; index++)
            {
                if (shorter[index] != longer[index])
                {
                    return index;
                }
            }
            if (pAllowLengthDifference && pFirstStr.Length != pSecondStr.Length)
            {
                return shorter.Length;
            }
            return -1;
        }
    }
}
