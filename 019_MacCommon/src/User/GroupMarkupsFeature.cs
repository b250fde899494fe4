/*
 * Groups the active document's selected annotations into a single group, recorded as one batch
 * titled with the group-markups text. Visibility and enabled state are both read live from the
 * active annotations state provider. The feature shows only when more than one annotation is
 * selected, IsGroupOnly is false and HasCount is false. It is enabled only when the document
 * allows commenting and the selection can be grouped, is unlocked, and holds no unsupported or
 * cloud-plus markup.
 */
using System;
using System.Collections.Generic;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.Annotations;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.Views;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mac.Common.Application;
using PlatformCommon;
using Mirilix.PDF.Framework.User;

namespace Mac.Common.User
{
	public class GroupMarkupsFeature: Feature
	{
		public GroupMarkupsFeature(): base("Markup.Group", string.Empty, Resources.StrGroupMarkups)
		{
			Handler = FeatureMarkupGroup;
		}

		public override bool Visible {
			get {
				ActiveAnnotationsStateProvider provider = AApplicationMac.Core.ActiveAnnotationsStateProvider;
				// Assigned values go to the base class, but this getter never reads them.
				return provider.AnnotCount > 1 && !provider.IsGroupOnly && !provider.HasCount;
			}
			set {
				base.Visible = value;
			}
		}

		public override bool Enabled
		{
			get
			{
				ActiveAnnotationsStateProvider asp = AApplicationMac.Core.ActiveAnnotationsStateProvider;
				Document d = AApplicationMac.Core.ActiveDocument;
				return d != null && d.DocSecurityFlags.CanComment && asp.AnnotCount > 1 && !asp.HasUnsupportedMarkup && !asp.IsLocked && asp.CanComment && Annotation.CanGroup(asp.Annots) && !EditCloudPlus.ContainsCloudPlus(asp.Annots);
			}
			set
			{
				base.Enabled = value;
			}
		}

		private void FeatureMarkupGroup(object sender, EventArgs e)
        {
            var pDocumentContext = AApplicationMac.Core.ActiveDocumentContext;
            if (pDocumentContext != null)
            {
                List<Annotation> groupAnnotations = pDocumentContext.ActiveAnnotations;
                // A single annotation cannot form a group, so that case changes nothing.
                if (groupAnnotations.Count > 1)
                {
                    // One file attachment, count measurement, locked or read-only annotation
                    // cancels the whole grouping before any change is made.
                    foreach (Annotation annotation in groupAnnotations)
                    {
                        //Some annotations shouldn't be in groups
                        if (annotation is AnnotationFileAttachment || annotation is AnnotationMeasureCount || annotation.Locked || annotation.ReadOnly)
                        {
                            return;
                        }
                    }

                    // The finally block ends the batch and rebuilds the views even if grouping
                    // throws.
                    try
                    {
                        Mirilix.Framework.Redline.Core.BatchAnnotationManager.Begin(pDocumentContext.Document, Resources.StrGroupMarkups);
                        Annotation.GroupAnnotations(groupAnnotations);
                    }
                    finally
                    {
                        Mirilix.Framework.Redline.Core.BatchAnnotationManager.End(pDocumentContext.Document);
                        (pDocumentContext.DocumentCanvas as IDocumentCanvas).Refresh();
                        AApplicationMac.Core.MarkupList.RebuildMarkupList();
                        AApplicationMac.Core.ActiveDocumentContext.SelectedInGroupAnnotations.Clear();
                        // After grouping, the first annotation in the list becomes the active
                        // annotation.
                        pDocumentContext.ActiveAnnotation = groupAnnotations[0];
                    }
                }
            }
        }
	}
}
