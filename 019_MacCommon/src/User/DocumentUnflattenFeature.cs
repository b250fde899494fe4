using System;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF.Util;
using Foundation;
using Mac.Common.Application;
using PlatformCommon;

namespace Mac.Common.User
{
    public class DocumentUnflattenFeature : ADocumentFlattenFeature
    {
        #region Constructors

        /// <summary>
        /// Creates a new DocumentUnflattenFeature.
        /// </summary>
        public DocumentUnflattenFeature()
            : base("Document.Unflatten", ResourcesMac.UnFlatten, global::Mirilix.Apple.Resources.Resources.StrFeatureUnFlatten)
        { }
        #endregion

        #region Methods
        /// <summary>
        /// Unflattens the markups of the active document.
        /// </summary>
        /// <param name="sender">The sender triggering the unflatten. Not used.</param>
        /// <param name="e">The event args created by the stender. Not used.</param>
        protected override void Apply(object sender, EventArgs e)
        {
            try
            {
                var ctx = AApplicationMac.Core.ActiveDocumentContext;
                if (ctx != null)
                {
                    // The false argument requests an unflatten, restoring the markups on the whole
                    // active document, with no dialog.
                    AApplicationMac.Core.ApplyFlattenMarkups(ctx.Document, false);
                    // Clears the active markup and redraws, so that no stale selection points at
                    // the changed annotations.
                    Refresh(ctx);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }
        #endregion
    }
}
