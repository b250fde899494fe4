/*
 * Removes the annotation that currently has input from its group. It does this inside one batch on
 * that annotation's document, then updates the parent the delete call returns. If that parent is a
 * count measurement, its count is rebuilt as itself plus its remaining group children. That number
 * is written to Contents, NumCounts and the rich text. The label shows the current annotation's
 * subject or display text. The command is shown only for count-only selections and is enabled only
 * when deletion is also allowed.
 */
using System;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Framework.User;
using Mirilix.PDF.Fonts.RichText;
using Mac.Common.User;
using PlatformCommon;

namespace Mac.Common
{
    public class DeleteItemFromGroupFeature : Feature
    {
        public DeleteItemFromGroupFeature() : base("DeleteItemFromGroup", null, Resources.StrDeleteItemFromGroup, null)
        {
            // Delete runs when the feature is invoked.
            Handler = Delete;
        }

        void Delete(object sender, EventArgs e)
        {
            IDocumentContext context = AApplicationBase.Core.ActiveDocumentContext;
            if (context == null)
            {
                return;
            }

            AnnotationMarkup currentAnnotMarkup = AApplicationBase.Core.InputManagerInterface.CurrentInputAnnotation as AnnotationMarkup;

            if (currentAnnotMarkup == null)
            {
                return;
            }

            // The selection is cleared before the group changes. It is set to the returned parent
            // only after the batch ends without an exception; if the delete throws, the selection
            // stays empty.
            context.ActiveAnnotation = null;

            AnnotationMarkup parentAnnot = null;

            try
            {
                // Begin is paired with End in the finally block, so the batch is closed even when
                // the delete or count update throws.
                Mirilix.Framework.Redline.Core.BatchAnnotationManager.Begin(currentAnnotMarkup.Document, string.Format(Resources.StrDeleteItemFromGroup, currentAnnotMarkup.DisplayText));

                parentAnnot = AnnotationMarkup.DeleteItemFromGroup(currentAnnotMarkup);

                if (parentAnnot is AnnotationMeasureCount)
                {
                    AnnotationMeasureCount countAnnot = parentAnnot as AnnotationMeasureCount;
                    // The parent counts itself. For example, a parent left with 3 grouped children
                    // gets a count of 4, and an ungrouped parent gets 1.
                    int count = 1;
                    if (countAnnot.IsGroupedParent)
                    {
                        count += countAnnot.GroupChildren.Count;
                    }

                    // Edit is called before the properties change and Rebuild after, so all three
                    // updates fall between them.
                    countAnnot.Edit();
                    string newContents = count.ToString();
                    countAnnot.Contents = newContents;
                    countAnnot.NumCounts = count;

                    var richText = countAnnot.RichText;
                    if (richText != null)
                    {
                        // Rich text, when present, is reloaded as flat text so it shows the same
                        // number as Contents.
                        richText.LoadFlatText(newContents);
                    }

                    countAnnot.Rebuild();
                }

            }
            finally
            {
                Mirilix.Framework.Redline.Core.BatchAnnotationManager.End(currentAnnotMarkup.Document);

                (AApplicationBase.Core.ActiveDocumentContext.DocumentCanvas as IDocumentCanvas).Refresh();
            }

            context.ActiveAnnotation = parentAnnot;
        }

        public override string DisplayString {
			get {
                Annotation curInput = AApplicationBase.Core.InputManagerInterface.CurrentInputAnnotation;
                string comment = string.Empty;
                if (curInput != null)
                {
                    // Markup annotations show their Subject, others their DisplayText; with no
                    // current input the label is formatted with an empty string.
                    comment = curInput is AnnotationMarkup ? ((AnnotationMarkup)curInput).Subject : curInput.DisplayText;
                }

                return string.Format(Resources.StrDeleteItemFromGroup, comment);
            }
        
			set { base.DisplayString = value; }
		}

		public override bool Enabled {
			// Both conditions must hold, while Visible below needs only IsCountOnly, so the item
			// can be shown but disabled.
			get { return Mac.Common.Application.AApplicationMac.Core.ActiveAnnotationsStateProvider.CanDelete && Mac.Common.Application.AApplicationMac.Core.ActiveAnnotationsStateProvider.IsCountOnly; }
			set { base.Enabled = value; }
		}

		public override bool Visible {
			get { return Mac.Common.Application.AApplicationMac.Core.ActiveAnnotationsStateProvider.IsCountOnly; }
			set { base.Visible = value; }
		}
    }
}
