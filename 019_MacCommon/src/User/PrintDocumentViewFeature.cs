/*
 * Prints only the part of the active page that is visible on screen. It turns the canvas bounds
 * into a PDF-space rectangle and hands that to the Document.Print feature, and it is enabled only
 * when the document's security flags permit printing.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF.Security;
using Mac.Common.Application;

namespace Mac.Common.User
{
    public class PrintDocumentViewFeature : Feature
    {
        #region Instancing Methods
        public PrintDocumentViewFeature() : 
            base("Document.PrintView", ResourcesMac.Print, "Print View", null)
        {
        }
        #endregion

        #region Overrides / Property overrides
        protected override void FeatureHandler(object sender, EventArgs e)
        {
            // Print the current view only.  This will ignore the users preferences on what should print.  It will always print "current view only"
            var ctx = PlatformCommon.AApplicationBase.Core.ActiveDocumentContext;
            if (ctx != null)
            {
                // Canvas bounds in screen space, from the origin to its full width and height.
                var cropRectScreen = new BBRectangleF(0f, 0f, ctx.DocumentCanvas.Size.Width, ctx.DocumentCanvas.Size.Height);
                var cropRectPDF = ctx.DocumentCanvas.ScreenToPDF(cropRectScreen);

                // Intersect with crop box
                var boundingBox = BBRectangleF.Intersect(cropRectPDF, ctx.ActivePage.CropBox);

                // The print feature receives the clipped rectangle together with the active page's
                // index, cast to uint.
                var args = new PrintDocumentFeatureEventArgs(boundingBox, (uint) ctx.ActivePageIndex);

                // The null-conditional lookups make this a no-op when there is no feature manager
                // or no feature keyed Document.Print.
                AApplicationMac.Core.FeatureManager?["Document.Print"]?.Execute(this, args);
            }
        }

        public override bool Enabled
        {
            get
            {
                var flags = AApplicationMac.Core.ActiveAnnotationsStateProvider.DocSecurityFlags;
                // Missing flags count as not printable.
                return flags != null && flags.CanPrint;
            }
        }
        #endregion
    }
}
