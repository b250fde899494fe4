/*
 * Runs the print command for the active document. It builds a print configuration and a PrintView,
 * opens the system print panel with paper size and orientation controls plus a scale and translate
 * accessory, and then runs the print operation. The event args can carry a selected rectangle and
 * its page index, which switch the view from whole-document printing to printing just that region.
 * The command is enabled only when the document security flags allow printing.
 */
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Security;
using ValviDor.Model.Core.Interfaces;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.Printing;
using Foundation;
using System;
using Args = Mac.Common.User.PrintDocumentFeatureEventArgs;
using MacPlat = Mac.Common.Application.AApplicationMac;
using ResMac = Mirilix.MacCommon.Properties.ResourcesMac;

namespace Mac.Common.User
{
    public class PrintDocumentFeature : Feature
    {
        #region Constructor

        public PrintDocumentFeature() : base("Document.Print", ResMac.Print, Resources.StrPrint)
        { }

        #endregion

        #region Feature Overrides

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            if (MacPlat.Core.ActiveDocument != null)
            {
                // Any other EventArgs type, or null, makes args null, and the whole document is
                // printed.
                var args = e as Args;
                var converter = new PlatformCommon.UnitsManager();
                // This single configuration object is passed to both the view and the accessory
                // controller, so both work on the same settings.
                IPrintConfigurationViewModel config = new PrintConfigurationViewModel(converter);
                //Include the Print Accessory (2-3 additional selectors near the bottom of the Print Panel

                PrintView printView;
                if (args == null)
                {
                    printView = new PrintView(config, new PrintPageAdjuster(converter), converter);
                }
                else
                {
                    printView = new PrintView(config, new PrintPageAdjuster(converter), converter, args.SelectedRect, args.SelectRectPageIndex);
                }

                NSPrintOperation printOp = NSPrintOperation.FromView(printView);
                // Paper size and orientation are added to the options the panel already shows,
                // without replacing them.
                printOp.PrintPanel.Options |= (NSPrintPanelOptions.ShowsPaperSize | NSPrintPanelOptions.ShowsOrientation);

                var accessoryController = new ScaleTranslateAccessoryViewController(config);
                accessoryController.Title = Resources.StrRevuPrintSettings;
                printOp.PrintPanel.AddAccessoryController(accessoryController);

                printOp.RunOperation();
            }
        }

        public override bool Enabled
        {
            get
            {
                var docSecurity = MacPlat.Core.ActiveAnnotationsStateProvider.DocSecurityFlags;
                // Null security flags disable the command instead of throwing.
                return docSecurity != null && docSecurity.CanPrint;
            }
        }

        #endregion
    }

    /// <summary>
    /// Carries a region to print: a rectangle and the index of the page it lies on, which are
    /// passed straight to the PrintView constructor.
    /// </summary>
    public class PrintDocumentFeatureEventArgs : EventArgs
    {
        private readonly uint _selectedRectIndex;
        private readonly BBRectangleF _selectedRect;

        public PrintDocumentFeatureEventArgs(BBRectangleF pSelectRect, uint pSelectRectIndex)
        {
            _selectedRect = pSelectRect;
            _selectedRectIndex = pSelectRectIndex;
        }

        public uint SelectRectPageIndex
        {
            get { return _selectedRectIndex; }
        }

        public BBRectangleF SelectedRect
        {
            get { return _selectedRect; }
        }
    }
}
