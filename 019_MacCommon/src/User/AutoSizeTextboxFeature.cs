using System;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Framework.User;
using Mirilix.Apple.Resources;
using PlatformCommon;
using Mac.Common.Application;
using Mirilix.Framework.Views;
using Redline = Mirilix.Framework.Redline;

namespace Mac.Common.User
{
    /// <summary>
    /// Handles the action to auto the size of the selected textbox to its minimum bounds when the user selects the 'Autosize to fit' 
    /// menu item.
    /// </summary>
    public class AutoSizeTextboxFeature : Feature
    {
        /// <summary>
        /// Constructor for the Auto size textbox Menu Feature
        /// </summary>
        public AutoSizeTextboxFeature()
            : base("AutosizeTextBox", string.Empty, Resources.StrAutoSizeTextBox, null, FeatureToolbarType.None)
        {
            Handler = AutosizeTextBox;
        }

        /// <summary>
        /// Event handler assigned to 'AutosizeTextBox'. It autosizes the selected textbox size to its minimum bounds when it is clicked.
        /// </summary>
        private void AutosizeTextBox(Object sender, System.EventArgs e)
        {
            var docContext = AApplicationMac.Core.ActiveDocumentContext;

            if (docContext != null)
            {
                try
                {
                    // The whole selection is resized inside one batch, so a single undo reverts
                    // every text box together.
                    Redline.Core.BatchAnnotationManager.Begin(docContext.Document, Resources.StrAutoSizeTextBox);

                    var annots = docContext.ActiveAnnotations;
                    // Non–free-text annotations in a mixed selection are skipped silently.
                    foreach (var annot in annots)
                    {
                        var annotationText = annot as AnnotationFreeText;
                        if (annotationText != null)
                        {
                            // Edit, then autosize, then rebuild: the box is opened for change,
                            // shrunk to its text bounds and its appearance regenerated in that
                            // order.
                            annotationText.Edit();
                            annotationText.AutosizeTextBox();
                            annotationText.Rebuild();
                        }
                    }
                }
                finally
                {
                    // Runs in finally so the batch closes and the canvas repaints even if one text
                    // box throws midway.
                    Redline.Core.BatchAnnotationManager.End(docContext.Document);
                    if (docContext.DocumentCanvas is IDocumentCanvas)
                        ((IDocumentCanvas)docContext.DocumentCanvas).Refresh();
                }
            }
        }

        public override bool Visible
        {
            get
            {
                
                PlatformCommon.ActiveAnnotationsStateProvider state = AApplicationMac.Core.ActiveAnnotationsStateProvider;
                // Shown whenever the selection has any free text, even if locked; Enabled then
                // greys it out.
                return state.HasFreeText;
            }
            set
            {
                base.Visible = value;
            }
        }

        public override bool Enabled
        {
            get
            {
                PlatformCommon.ActiveAnnotationsStateProvider state = AApplicationMac.Core.ActiveAnnotationsStateProvider;
                // Also needs an unlocked selection and comment permission.
                return state.HasFreeText && !state.IsLocked && state.CanComment;
            }
            set
            {
                base.Enabled = value;
            }
        }
    }
}
