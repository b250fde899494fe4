/*
 * Node types for a group of markups, backed by a GroupNestingNode that holds the group's subject
 * and children. GroupNode takes its image from the parent annotation and its measurements from the
 * MarkupData group functions, sums child values for numeric custom columns, and compares equal by
 * nesting node. SubGroupNode passes null to the base node, keeps the parent only in
 * ParentAnnotation, is not drawn, blanks most text columns and allows only subject editing, under
 * commenting and lock checks.
 */
using System;

using Mirilix.Apple.PDF;
using Mirilix.Core.Application;
using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;
using static Mirilix.PDF.APreferences;
using Mirilix.PDF.Columns;

namespace PlatformCommon {

	public class GroupNode : AnnotationNode, IGroupNode {

		/// <summary>
		/// For a SubGroupNode this first stores null, which the SubGroupNode constructor then
		/// replaces with the real parent; the base node itself keeps null.
		/// </summary>
		public GroupNode (AnnotationMarkup pMarkup, GroupNestingNode pGroupNestingNode) : base (pMarkup) {
			GroupNestingNode = pGroupNestingNode;
			ParentAnnotation = pMarkup;
		}

		public GroupNestingNode GroupNestingNode { get; private set; }

		protected Annotation ParentAnnotation { get; set; }

		public override IBBImage GetImage () { return AnnotationImages.GetImage (ParentAnnotation, false, false); }

		public override void GetMeasureLength (out string pTargetUnits, out float pScaledValue, out int pPrecision) {
			MarkupData.GetGroupMeasureLength (ParentAnnotation, GroupNestingNode, out pTargetUnits, out pScaledValue, out pPrecision);
		}

		public override void GetMeasure (out string pTargetUnits, out float pScaledValue, out int pPrecision) {
			MarkupData.GetGroupMeasure (ParentAnnotation, GroupNestingNode, out pTargetUnits, out pScaledValue, out pPrecision);
		}

		public override void GetMeasureArea (out string pTargetUnits, out float pScaledValue, out int pPrecision) {
			MarkupData.GetGroupMeasureArea (ParentAnnotation, GroupNestingNode, out pTargetUnits, out pScaledValue, out pPrecision);
		}

		public override void GetMeasureWallArea (out string pTargetUnits, out float pScaledValue, out int pPrecision) {
			MarkupData.GetGroupMeasureWallArea (ParentAnnotation, GroupNestingNode, out pTargetUnits, out pScaledValue, out pPrecision);
		}

		public override void GetMeasureVolume (out string pTargetUnits, out float pScaledValue, out int pPrecision) {
			MarkupData.GetGroupMeasureVolume (ParentAnnotation, GroupNestingNode, out pTargetUnits, out pScaledValue, out pPrecision);
		}

		/// <summary>
		/// Width and height share one MarkupData call; true here and false in GetMeasureHeight is
		/// the only difference.
		/// </summary>
		public override void GetMeasureWidth (out string pTargetUnits, out float pScaledValue, out int pPrecision) {
			MarkupData.GetGroupMeasureWidthOrHeight (ParentAnnotation, GroupNestingNode, true, out pTargetUnits, out pScaledValue, out pPrecision);
		}

		public override void GetMeasureHeight (out string pTargetUnits, out float pScaledValue, out int pPrecision) {
			MarkupData.GetGroupMeasureWidthOrHeight (ParentAnnotation, GroupNestingNode, false, out pTargetUnits, out pScaledValue, out pPrecision);
		}

		/// <summary>
		/// Editing writes NodeSubject while GetSubject reads Subject, so the value read back
		/// depends on how the nesting node relates the two.
		/// </summary>
		public override void EditSubject (string pNewValue) {
			GroupNestingNode.NodeSubject = pNewValue;
		}

		public override string GetSubject () {
			return GroupNestingNode.Subject;
		}

		/// <summary>
		/// Equality and the hash both rest only on GroupNestingNode, so any two IGroupNode nodes
		/// for the same nesting node, including a GroupNode and a SubGroupNode, compare equal under
		/// ==.
		/// </summary>
		public override bool Equals (object obj) {
			IGroupNode oAssessmentNode = obj as IGroupNode;
			if (oAssessmentNode == null) {
				return false;
			}
			return (GroupNestingNode == oAssessmentNode.GroupNestingNode);
		}

		public override int GetHashCode () {
			return GroupNestingNode.GetHashCode ();
		}
		public override AnnotationMarkup GetGroupedParent () {
			return ParentAnnotation as AnnotationMarkup;
		}

		/// <summary>
		/// Gets sum of all children numbers
		/// </summary>
		public override string GetCustomNumberString (int pDisplayOrder, BSIColumnItemNumeric pNumberItem, bool pFormat = true) {
			// Walks all deep children and parses each markup's column entry at pDisplayOrder as a
			// decimal; markups without column data or with text that fails to parse add nothing.
			// Example: entries "3", "abc" and "4" give 7, and no children give 0. With pFormat
			// false the plain decimal text is returned, otherwise the column item's display
			// encoding.
			AnnotationMarkup[] assessments = GroupNestingNode.GetChildMarkupsDeep ();

			decimal sum = 0m;
			for (int i = 0; i < assessments.Length; i++) {
				if (assessments[i].BSIColumnData != null) {
					string textNumericContents = assessments[i].BSIColumnData[pDisplayOrder];
					decimal unitsOfMeasurement;
					bool parsed = Decimal.TryParse (textNumericContents, out unitsOfMeasurement);
					if (parsed) {
						sum += unitsOfMeasurement;
					}
				}
			}
			if (pFormat) {
				return pNumberItem.EncodeNumberForDisplay (sum);
			} else {
				return sum.ToString ();
			}
		}


		/// <summary>
		/// Tell us if the custom column can be edited
		/// </summary>
		public override bool CanEditCustomNumber () {
			return false;
		}

		public override string GetSlopeString () {
			return string.Empty;
		}

		public override string GetRiseDropString () {
			return string.Empty;
		}
	}

	/// <summary>
	/// Very similar to GroupNode.  The only difference is this class can not be selected
	/// </summary>
	public class SubGroupNode : GroupNode, ISubGroupNode {

		/// <summary>
		/// The base receives null for the markup; the parent annotation lives only in
		/// ParentAnnotation, which EditAnnotation and CanEditSubject read.
		/// </summary>
		public SubGroupNode (AnnotationMarkup pParentAnnotation, GroupNestingNode pGroupNode) : base (null, pGroupNode) {
			ParentAnnotation = pParentAnnotation;
		}

		public override AnnotationMarkup EditAnnotation { get { return ParentAnnotation as AnnotationMarkup; } }
		public override bool ShouldDraw { get { return false; } }
		public override bool CanEdit () { return false; }
		public override bool CanEditLabel () { return false; }
		public override bool CanEditCheckmark () { return false; }
		/// <summary>
		/// Subject editing is the one edit allowed: it needs an active document context whose flags
		/// allow commenting and a parent annotation that is neither locked nor read-only; without a
		/// context it returns false.
		/// </summary>
		public override bool CanEditSubject () {
			IDocumentContext oCtx = AApplicationBase.Core.ActiveDocumentContext;
			if (oCtx != null) {
				Mirilix.PDF.Security.DocSecurityFlags docSecurityFlags = oCtx.Document.DocSecurityFlags;

				return docSecurityFlags.CanComment
					&& ParentAnnotation != null
					&& !ParentAnnotation.Locked
					&& !ParentAnnotation.ReadOnly;
			} else {
				return false;
			}
		}
		public override bool CanEditDepth () { return false; }
		/// <summary>
		/// These text columns are blank for a sub-group; values not blanked here, such as subject,
		/// measures and summed custom numbers, come from GroupNode.
		/// </summary>
		public override string GetAuthor () { return string.Empty; }
		public override string GetCheckmarkString () { return string.Empty; }
		public override string GetColorString () { return string.Empty; }
		public override string GetComment () { return string.Empty; }
		public override string GetCreationDateFull () { return string.Empty; }
		public override string GetCreationDateShort () { return string.Empty; }
		public override string GetDateFull () { return string.Empty; }
		public override string GetDateShort () { return string.Empty; }
		public override string GetHeight () { return string.Empty; }
		public override string GetLabel () { return string.Empty; }
		public override string GetLockString () { return string.Empty; }
		public override string GetPageString () { return string.Empty; }
		public override string GetPageIndexString () { return string.Empty; }
		public override string GetSequenceString () { return string.Empty; }
		public override string GetSpaceString () { return string.Empty; }
		public override string GetStatusString () { return string.Empty; }
		public override string GetStatusSortString () { return string.Empty; }
		public override string GetWidthString () { return string.Empty; }
		public override string GetX () { return string.Empty; }
		public override string GetY () { return string.Empty; }
		public override string GetCustomColumnString (int pDisplayOrder) { return string.Empty; }
	}
}
