/*
 * Secondary toolbar command that asks the application core to resume a sequence on the active
 * document's active annotation. It is visible when a document is active and the core says that
 * annotation can resume. It is enabled only when, in addition, the active annotations are unlocked
 * and commenting is allowed. Both getters recompute live state; their setters only pass values to
 * the base class.
 */
using System;
using Mirilix.Apple.Resources;
using Mirilix.PDF.Framework.User;
using Mac.Common.Application;
using Mac.Common.User;
using PlatformCommon;
using Mirilix.Core.Framework.DocumentView;

namespace Mac.Common
{
	public class ResumeSequenceFeature : Feature
	{
		public ResumeSequenceFeature () : base("ResumeSequence", string.Empty, Resources.StrResumeSequence, null, FeatureToolbarType.Secondary)
		{
		}

		protected override void FeatureHandler (object sender, EventArgs e)
		{
			AApplicationMac.Core.ResumeSequence ();
		}

		public override bool Enabled {
			get {
				var activeAnnotationsState = AApplicationMac.Core.ActiveAnnotationsStateProvider;
				var context = AApplicationMac.Core.ActiveDocumentContext;
				// The null check on context comes first, so ActiveAnnotation is read only when a
				// document is active.
				return context != null && AApplicationMac.Core.CanResumeSequence(context.ActiveAnnotation) && !activeAnnotationsState.IsLocked && activeAnnotationsState.CanComment;
			}
			set {
				base.Enabled = value;
			}
		}

		public override bool Visible {
			get {
				var context = AApplicationMac.Core.ActiveDocumentContext;
				return context != null && AApplicationMac.Core.CanResumeSequence (context.ActiveAnnotation);
			}
			set {
				base.Visible = value;
			}
		}
	}
}
