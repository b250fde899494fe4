/*
 * Shows the shared save panel for summary output and reports the chosen file path through an out
 * parameter.
 */
using AppKit;
using PlatformCommon;
using Mirilix.Apple.Resources;
using Foundation;

namespace Mac.Common
{
    public class MacSummaryDialogService : ISummaryDialogService
    {
        #region Constructor

        public MacSummaryDialogService()
        { 
        }

        #endregion

        public bool ShowSaveAsDialog(string startingPath, string[] pAllowedFileTypes, out string savePath)
        {
            var saveDialog = MacUIControls.BBSavePanel.SavePanel;
            
            saveDialog.ExtensionHidden = false;
            saveDialog.AllowedFileTypes = pAllowedFileTypes;
            // startingPath fills the file name field of the panel.
            saveDialog.NameFieldStringValue = startingPath;

            var result = saveDialog.RunModal();

            // Success needs both an OK response and a URL; otherwise savePath is set to an empty
            // string and false is returned.
            if ((saveDialog.Url != null) && (result == (nint)(int)NSModalResponse.OK))
            {
                savePath = saveDialog.Url.Path;
                return true;
            }
            else
            {
                savePath = string.Empty;
                return false;
            }
        }

    }
}
