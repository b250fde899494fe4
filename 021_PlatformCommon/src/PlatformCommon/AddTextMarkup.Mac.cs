/*
 * Text-selection tool that turns the selected text into a text markup annotation of the type given
 * at construction. It is enabled only when the document's flags allow commenting, and it does not
 * allow selecting existing annotations. CreateNewAnnotation builds the markup from the selection,
 * with the shared temporary annotation as prototype, and BuildTempAnnotation prepares that
 * prototype on the temporary page. After creation, CompleteCreation returns to the default
 * interaction, or in sticky mode reinitializes the tool for another markup.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Security;
using static Mirilix.PDF.APreferences;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;

namespace PlatformCommon {
	public class AddTextMarkup : SelectText, IAddAnnotation {
		private AnnotationTypeEnu m_eAnnotationType;

		public AddTextMarkup (String pKey, AnnotationTypeEnu pAnnotationType) : base (pKey) {
			m_eAnnotationType = pAnnotationType;
		}

		public override bool ValidateSecurity (DocSecurityFlags pDocSecurityFlags) {
			// Null flags give false through the null-conditional, so a document without flags
			// cannot be marked up.
			return pDocSecurityFlags?.CanComment == true;
		}

		public override bool IsMarkupIn3DContent (BBRectangleF pBBox) {
			return true;
		}

		public override bool IsMarkup { get { return true; } }

		public override bool IsCursorSupported { get { return false; } }

		public override bool AllowAnnotationSelection { get { return false; } }

		protected override bool RefreshAfterDoubleClick { get { return false; } }

		protected override Annotation CreateNewAnnotation (IDocumentCanvas pCanvas) {
			AnnotationTextMarkup oPrototype = Redline.Core.TempAnnotation as AnnotationTextMarkup;
			return AApplicationBase.Core.BuildTextMarkupFromSelectedText (m_eAnnotationType, oPrototype, Keg.CopyTextIntoTextMarkups, true);
		}

		protected override void CompleteCreation (Annotation pAnn) {
			if (!AApplicationBase.Core.InputManagerInterface.StickyInteractionMode) {
				AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction (false);
			} else {
				Init ();
			}

			DocumentCanvas.RefreshFromInteraction ();
			DocumentCanvas.Refresh ();
		}

		public void BuildTempAnnotation () {

			// Keeps the current temporary annotation when it already matches: for underline and
			// squiggly its Mode must match, for strike-out any strike-out annotation counts; every
			// other type always builds a new one.
			switch (m_eAnnotationType) {
			case AnnotationTypeEnu.TextUnderLine:
				if ((Redline.Core.TempAnnotation as AnnotationUnderline)?.Mode == AnnotationUnderline.UnderlineModeEnum.UnderLine) {
					return;
				}
				break;
			case AnnotationTypeEnu.TextSquiggly:
				if ((Redline.Core.TempAnnotation as AnnotationUnderline)?.Mode == AnnotationUnderline.UnderlineModeEnum.Squiggly) {
					return;
				}
				break;
			case AnnotationTypeEnu.TextStrikeOut:
				if ((Redline.Core.TempAnnotation as AnnotationStrikeOut) != null) {
					return;
				}
				break;
			}

			AnnotationTextMarkup oTempMarkup = Redline.Core.TempPage.Annotations.Add (m_eAnnotationType) as AnnotationTextMarkup;

			Redline.Core.TempAnnotation = oTempMarkup;

			oTempMarkup.Color = oTempMarkup.DefaultTextColor;
			oTempMarkup.SetSubject ();
			Redline.Core.TempAnnotation.Rebuild ();
		}

		protected override bool ShouldTriggerMouseUpAction { get { return true; } }

		public override bool CanBeSticky { get { return true; } }
	}
}
