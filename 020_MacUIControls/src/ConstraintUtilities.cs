/*
 * Extension methods on NSView that build Auto Layout constraints and install them on the view they
 * extend. That view must contain every view the constraints name. Many use the visual format
 * language, with a dictionary that binds the names Parent and Child; the rest create single
 * constraints from edge offsets in points. VerticallyCenterControls and SetComponentHeight also
 * return what they add. LayoutControlsLinearly works differently: it collects the constraints for
 * a whole row or column into a facilitator's list and installs nothing. It reads sizes, spacing
 * and visibility from an ILayoutFacilitator, whose default LayoutFacilitator supplies 32-point
 * sizes and the leading format string.
 */
using System;
using CoreGraphics;
using Foundation;
using AppKit;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.Foundation.Core.DockTabs;
using System.Linq;
using System.Globalization;

namespace MacUIControls
{
	public static class ConstraintUtilities
	{
		/// <summary>
		/// Only the view bound as Child, pLeft, appears in the two formats. So pLeft is pinned
		/// flush to all four edges of its superview, and the constraints are installed on pParent.
		/// </summary>
		public static void ApplyFillConstraint(this NSView pParent, NSView pLeft, NSView pRight)
		{
			var dictionary = NSDictionary.FromObjectsAndKeys(new NSObject[] { pRight, pLeft }, new NSObject[] { new NSString("Parent"), new NSString("Child") });
			string layoutFormat = "|[Child]|";
			string verticalFormat = "V:|[Child]|";
			NSLayoutConstraint[] horizontalFill = NSLayoutConstraint.FromVisualFormat(layoutFormat, 0, new NSDictionary(), dictionary);
			NSLayoutConstraint[] verticalFill = NSLayoutConstraint.FromVisualFormat(verticalFormat, 0, new NSDictionary(), dictionary);
			pParent.AddConstraints(horizontalFill);
			pParent.AddConstraints(verticalFill);
		}

		public static void ApplyFillConstraint(this NSView pParent, NSView pChild, float pHorizontalPadding, float pVerticalPadding)
		{
			var dictionary = NSDictionary.FromObjectsAndKeys(new NSObject[] { pParent, pChild }, new NSObject[] { new NSString("Parent"), new NSString("Child") });
			// Each axis gets the same gap on both sides: 8 and 4 give |-8-[Child]-8-| and
			// V:|-4-[Child]-4-|.
			string layoutFormat = string.Format("|-{0}-[Child]-{0}-|", pHorizontalPadding);
			string verticalFormat = string.Format("V:|-{0}-[Child]-{0}-|", pVerticalPadding);
			NSLayoutConstraint[] horizontalFill = NSLayoutConstraint.FromVisualFormat(layoutFormat, 0, new NSDictionary(), dictionary);
			NSLayoutConstraint[] verticalFill = NSLayoutConstraint.FromVisualFormat(verticalFormat, 0, new NSDictionary(), dictionary);
			pParent.AddConstraints(horizontalFill);
			pParent.AddConstraints(verticalFill);
		}

		/// <summary>
		/// Insets pChild from pParent by padding on the left, top and right, and by bottomPadding at
		/// the bottom.
		/// </summary>
		public static void ApplyFillConstraint(this NSView pParent, NSView pChild, nfloat padding, nfloat bottomPadding)
		{
			var dictionary = NSDictionary.FromObjectsAndKeys(new NSObject[] { pParent, pChild }, new NSObject[] { new NSString("Parent"), new NSString("Child") });
			string layoutFormat = string.Format("|-{0}-[Child]-{0}-|", padding);
			// With padding 10 and bottomPadding 20, the vertical format is V:|-10-[Child]-20-|.
			string verticalFormat = string.Format("V:|-{0}-[Child]-{1}-|", padding, bottomPadding);
			pParent.AddConstraints(NSLayoutConstraint.FromVisualFormat(layoutFormat, 0, new NSDictionary(), dictionary));
			pParent.AddConstraints(NSLayoutConstraint.FromVisualFormat(verticalFormat, 0, new NSDictionary(), dictionary));
		}

		/// <summary>
		/// Ties the vertical centre of each direct subview to pParent's centre. It returns the
		/// constraints in subview order, so the caller can later remove exactly these. A parent
		/// with no subviews gets an empty array.
		/// </summary>
		public static NSLayoutConstraint[] VerticallyCenterControls(this NSView pParent)
		{
			List<NSLayoutConstraint> constraints = new List<NSLayoutConstraint>();

			foreach (NSView child in pParent.Subviews)
			{
				NSLayoutConstraint cons = NSLayoutConstraint.Create(pParent, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, child, NSLayoutAttribute.CenterY, 1.0f, 0);
				pParent.AddConstraint(cons);
				constraints.Add(cons);
			}
			return constraints.ToArray();
		}

		public static void ApplyHorizontalPaddingConstraint(this NSView pParent, NSView pChild, float pHorizontalPadding)
		{
			var dictionary = NSDictionary.FromObjectsAndKeys(new NSObject[] { pParent, pChild }, new NSObject[] { new NSString("Parent"), new NSString("Child") });
			// This is the horizontal half of the padded fill: left and right gaps of
			// pHorizontalPadding, and nothing vertical.
			string layoutFormat = string.Format("|-{0}-[Child]-{0}-|", pHorizontalPadding);
			NSLayoutConstraint[] horizontalFill = NSLayoutConstraint.FromVisualFormat(layoutFormat, 0, new NSDictionary(), dictionary);
			pParent.AddConstraints(horizontalFill);
		}

		public static void ApplyEqualHeightConstraint(this NSView pParent, NSView pLeft, NSView pRight)
		{
			// pLeft's height equals pRight's. The constraint is held by pParent, which must
			// contain both views.
			var constraint = NSLayoutConstraint.Create(pLeft, NSLayoutAttribute.Height, NSLayoutRelation.Equal, pRight, NSLayoutAttribute.Height, 1.0f, 0.0f);
			pParent.AddConstraint(constraint);
		}

		public static void ApplyHorizontalFillConstraint(this NSView pParent, NSView pChild)
		{
			var dictionary = NSDictionary.FromObjectsAndKeys(new NSObject[] { pParent, pChild }, new NSObject[] { new NSString("Parent"), new NSString("Child") });
			// Pins the child flush to its superview's left and right edges only.
			// ApplyVerticalFillConstraint below does the same for top and bottom.
			string layoutFormat = "|[Child]|";
			NSLayoutConstraint[] horizontalFill = NSLayoutConstraint.FromVisualFormat(layoutFormat, 0, new NSDictionary(), dictionary);
			pParent.AddConstraints(horizontalFill);
		}

		public static void ApplyVerticalFillConstraint(this NSView pParent, NSView pChild)
		{
			var dictionary = NSDictionary.FromObjectsAndKeys(new NSObject[] { pParent, pChild }, new NSObject[] { new NSString("Parent"), new NSString("Child") });
			string layoutFormat = "V:|[Child]|";
			NSLayoutConstraint[] horizontalFill = NSLayoutConstraint.FromVisualFormat(layoutFormat, 0, new NSDictionary(), dictionary);
			pParent.AddConstraints(horizontalFill);
		}

		public static void ApplyHeightConstraint(this NSView pParent, NSView pView, float pHeight)
		{
			// A multiplier of 0 cancels the parent's height, leaving pView.Height = 0 ×
			// parent.Height + pHeight, which is a fixed height. For example, 24 gives 24 points
			// whatever the parent's size. SetComponentWidth and SetComponentHeight use the same
			// form.
			var constraint = NSLayoutConstraint.Create(pView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, pParent, NSLayoutAttribute.Height, 0, pHeight);
			pParent.AddConstraint(constraint);
		}

		public static void ApplyEqualWidthConstraint(this NSView pParent, NSView pLeft, NSView pRight)
		{
			var constraint = NSLayoutConstraint.Create(pLeft, NSLayoutAttribute.Width, NSLayoutRelation.Equal, pRight, NSLayoutAttribute.Width, 1.0f, 0.0f);
			pParent.AddConstraint(constraint);
		}

		public static void SetComponentWidth(this NSView pParent, NSView pChild, int pWidth)
		{
			var constraint = NSLayoutConstraint.Create(pChild, NSLayoutAttribute.Width, NSLayoutRelation.Equal, pParent, NSLayoutAttribute.Width, 0, pWidth);
			pParent.AddConstraint(constraint);
		}

		public static NSLayoutConstraint SetComponentHeight(this NSView pParent, NSView pChild, int pHeight)
		{
			var constraint = NSLayoutConstraint.Create(pChild, NSLayoutAttribute.Height, NSLayoutRelation.Equal, pParent, NSLayoutAttribute.Height, 0, pHeight);
			pParent.AddConstraint(constraint);
			// The constraint is returned so the caller can change its Constant later and resize
			// the child.
			return constraint;
		}

		public static void SetPositionFromLeft(this NSView pParent, NSView pChild, int pPosition)
		{
			// child.Left = parent.Left + pPosition.
			var constraint = NSLayoutConstraint.Create(pChild, NSLayoutAttribute.Left, NSLayoutRelation.Equal, pParent, NSLayoutAttribute.Left, 1, pPosition);
			pParent.AddConstraint(constraint);
		}

		public static void SetPositionFromRight(this NSView pParent, NSView pChild, int pPosition)
		{
			// The offset is negated so that a positive pPosition moves the child inward: 10 gives
			// child.Right = parent.Right − 10.
			var constraint = NSLayoutConstraint.Create(pChild, NSLayoutAttribute.Right, NSLayoutRelation.Equal, pParent, NSLayoutAttribute.Right, 1, -pPosition);
			pParent.AddConstraint(constraint);
		}

		public static void RightJustifyToPosition(this NSView pParent, NSView pChild, int pPosition)
		{
			// Anchors the child's right edge to the parent's left edge, so pPosition is where the
			// child ends. For example, 150 ends the child 150 points from the parent's left.
			var constraint = NSLayoutConstraint.Create(pChild, NSLayoutAttribute.Right, NSLayoutRelation.Equal, pParent, NSLayoutAttribute.Left, 1, pPosition);
			pParent.AddConstraint(constraint);
		}

		public static void SetPositionToRightOfReference(this NSView pParent, NSView pReference, NSView pChild, int pPosition)
		{
			// child.Left = reference.Right − pPosition. A positive pPosition therefore overlaps
			// the reference, and a gap needs a negative value: −8 leaves 8 points between them.
			var constraint = NSLayoutConstraint.Create(pChild, NSLayoutAttribute.Left, NSLayoutRelation.Equal, pReference, NSLayoutAttribute.Right, 1, -pPosition);
			pParent.AddConstraint(constraint);
		}

		public static void SetPositionToLeftOfReference(this NSView pParent, NSView pReference, NSView pChild, int pPosition)
		{
			// child.Left = reference.Left − pPosition. With 20, the child starts 20 points before
			// the reference's left edge.
			var constraint = NSLayoutConstraint.Create(pChild, NSLayoutAttribute.Left, NSLayoutRelation.Equal, pReference, NSLayoutAttribute.Left, 1, -pPosition);
			pParent.AddConstraint(constraint);
		}

		public static void SetPositionFromTop(this NSView pParent, NSView pChild, int pPosition)
		{
			// child.Top = parent.Top + pPosition. Unlike SetPositionFromRight, the offset is not
			// negated.
			var constraint = NSLayoutConstraint.Create(pChild, NSLayoutAttribute.Top, NSLayoutRelation.Equal, pParent, NSLayoutAttribute.Top, 1, pPosition);
			pParent.AddConstraint(constraint);
		}

		public static void SetPositionBelowReference(this NSView pParent, NSView pReference, NSView pChild, int pPosition)
		{
			// child.Top = reference.Bottom + pPosition, which places the child under the reference
			// with a gap of pPosition.
			var constraint = NSLayoutConstraint.Create(pChild, NSLayoutAttribute.Top, NSLayoutRelation.Equal, pReference, NSLayoutAttribute.Bottom, 1, pPosition);
			pParent.AddConstraint(constraint);
		}

		public static void SetPositionFromBottom(this NSView pParent, NSView pChild, int pPosition)
		{
			// child.Bottom = parent.Bottom + pPosition, with the sign used as given.
			var constraint = NSLayoutConstraint.Create(pChild, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, pParent, NSLayoutAttribute.Bottom, 1, pPosition);
			pParent.AddConstraint(constraint);
		}

		/// <summary>
		/// Extends the component rather than the container. It adds pComponent to pContainer and
		/// gives it a fixed height and left and right insets. Its top offset is measured from
		/// pViewAbove's bottom, or from the container's top when pViewAbove is null.
		/// </summary>
		public static void AddComponent(this NSView pComponent, NSView pContainer, NSView pViewAbove, int pTop, int pHeight, int pLeft, int pRight)
		{
			// The subview is added before any constraint because pContainer can only hold
			// constraints on views inside its own tree.
			pContainer.AddSubview(pComponent);
			NSLayoutConstraint leftConstraint = NSLayoutConstraint.Create(pComponent, NSLayoutAttribute.Left, NSLayoutRelation.Equal, pContainer, NSLayoutAttribute.Left, 1, pLeft);
			// pRight is negated so it acts as an inset: 12 puts the right edge 12 points inside
			// the container.
			NSLayoutConstraint rightConstraint = NSLayoutConstraint.Create(pComponent, NSLayoutAttribute.Right, NSLayoutRelation.Equal, pContainer, NSLayoutAttribute.Right, 1, -pRight);
			// A multiplier of 0 makes this a fixed height of pHeight points.
			NSLayoutConstraint heightConstraint = NSLayoutConstraint.Create(pComponent, NSLayoutAttribute.Height, NSLayoutRelation.Equal, pContainer, NSLayoutAttribute.Height, 0, pHeight);
			pContainer.AddConstraint(heightConstraint);
			pContainer.AddConstraints(new NSLayoutConstraint[] { leftConstraint, rightConstraint });
			NSLayoutConstraint topConstraint;
			if (pViewAbove != null)
			{
				// pViewAbove must also be inside pContainer's tree for this constraint to be
				// installable there.
				topConstraint = NSLayoutConstraint.Create(pComponent, NSLayoutAttribute.Top, NSLayoutRelation.Equal, pViewAbove, NSLayoutAttribute.Bottom, 1, pTop);
			}
			else
			{
				topConstraint = NSLayoutConstraint.Create(pComponent, NSLayoutAttribute.Top, NSLayoutRelation.Equal, pContainer, NSLayoutAttribute.Top, 1, pTop);
			}
			pContainer.AddConstraint(topConstraint);
		}

		/// <summary>
		/// Horizontal insets as above, at the given priority (1000 is required).
		/// </summary>
		public static void ApplyHorizontalPaddingConstraint(this NSView pParent, NSView pChild, float pHorizontalPadding, float pPriority)
		{
			var dictionary = NSDictionary.FromObjectsAndKeys(new NSObject[] { pParent, pChild }, new NSObject[] { new NSString("Parent"), new NSString("Child") });
			string layoutFormat = string.Format("|-{0}-[Child]-{0}-|", pHorizontalPadding);
			NSLayoutConstraint[] horizontalFill = NSLayoutConstraint.FromVisualFormat(layoutFormat, 0, new NSDictionary(), dictionary);
			foreach (NSLayoutConstraint constraint in horizontalFill)
			{
				// Priority is set on each constraint before it is added, because Auto Layout does
				// not let an installed constraint switch between required and optional.
				constraint.Priority = pPriority;
			}
			pParent.AddConstraints(horizontalFill);
		}

		/// <summary>
		/// Makes pChild as wide as pParent.
		/// </summary>
		public static void ApplyEqualWidthConstraint(this NSView pParent, NSView pChild)
		{
			// Calls the three-view overload with pChild first and pParent second, which installs
			// pChild.Width = pParent.Width on pParent.
			ApplyEqualWidthConstraint(pParent, pChild, pParent);
		}

		/// <summary>
		/// Puts pChild's bottom edge on pParent's bottom edge.
		/// </summary>
		public static void SetPositionFromBottom(this NSView pParent, NSView pChild)
		{
			SetPositionFromBottom(pParent, pChild, 0);
		}

		/// <summary>
		/// Stacks the views top to bottom in the given order, each pSpacing below the one before.
		/// The first view's own top is left to the caller.
		/// </summary>
		public static void ArrangeControlsVertically(this NSView pParent, int pSpacing, params NSView[] pViews)
		{
			// Because the loop starts at 1, one view or none adds nothing. Three views with
			// spacing 8 add two constraints: view 1 under view 0, and view 2 under view 1.
			for (int i = 1; i < pViews.Length; i++)
			{
				pParent.AddConstraint(NSLayoutConstraint.Create(pViews[i], NSLayoutAttribute.Top, NSLayoutRelation.Equal, pViews[i - 1], NSLayoutAttribute.Bottom, 1, pSpacing));
			}
		}

		/// <summary>
		/// Gives every view the vertical centre of the first one.
		/// </summary>
		public static void CenterAlignControls(this NSView pParent, params NSView[] pViews)
		{
			for (int i = 1; i < pViews.Length; i++)
			{
				// Every view is tied to view 0, not to its neighbour, so the whole group follows
				// view 0.
				pParent.AddConstraint(NSLayoutConstraint.Create(pViews[i], NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, pViews[0], NSLayoutAttribute.CenterY, 1, 0));
			}
		}

		/// <summary>
		/// Takes the views two at a time, a label and its control, and centres each pair on one
		/// line. An odd view at the end is left alone.
		/// </summary>
		public static void CenterAlignControlsInPairs(this NSView pParent, params NSView[] pViews)
		{
			// The i + 1 bound stops before a lone last view. Five views give pairs (0,1) and
			// (2,3), and view 4 is skipped.
			for (int i = 0; i + 1 < pViews.Length; i += 2)
			{
				CenterAlignControls(pParent, pViews[i], pViews[i + 1]);
			}
		}

		/// <summary>
		/// Puts the left edge of every view pOffset from the parent's left edge.
		/// </summary>
		public static void LeftAlignControls(this NSView pParent, int pOffset, params NSView[] pViews)
		{
			foreach (NSView view in pViews)
			{
				// Each view gets its own constraint to the parent, so the views line up without
				// depending on one another.
				pParent.AddConstraint(NSLayoutConstraint.Create(view, NSLayoutAttribute.Left, NSLayoutRelation.Equal, pParent, NSLayoutAttribute.Left, 1, pOffset));
			}
		}

		/// <summary>
		/// Gives every view the left edge of the first one.
		/// </summary>
		public static void LeftAlignControls(this NSView pParent, params NSView[] pViews)
		{
			for (int i = 1; i < pViews.Length; i++)
			{
				// Fewer than two views adds nothing.
				pParent.AddConstraint(NSLayoutConstraint.Create(pViews[i], NSLayoutAttribute.Left, NSLayoutRelation.Equal, pViews[0], NSLayoutAttribute.Left, 1, 0));
			}
		}

		/// <summary>
		/// The left column of a form: the views share the first one's right edge and none starts
		/// nearer than pOffset to the parent's left edge.
		/// </summary>
		public static void RightAlignControlsOnParentsLeft(this NSView pParent, int pOffset, params NSView[] pViews)
		{
			// An empty array runs no iteration, so pViews[0] is never read. The first view gets
			// only the minimum-offset constraint; the others also take its right edge.
			foreach (NSView view in pViews)
			{
				pParent.AddConstraint(NSLayoutConstraint.Create(view, NSLayoutAttribute.Left, NSLayoutRelation.GreaterThanOrEqual, pParent, NSLayoutAttribute.Left, 1, pOffset));
				if (view != pViews[0])
				{
					pParent.AddConstraint(NSLayoutConstraint.Create(view, NSLayoutAttribute.Right, NSLayoutRelation.Equal, pViews[0], NSLayoutAttribute.Right, 1, 0));
				}
			}
		}

		/// <summary>
		/// The widest view, by its intrinsic width, starts pOffset from the parent's left edge and
		/// the others share its right edge.
		/// </summary>
		public static void RightAlignControlsToWidestView(this NSView pParent, int pOffset, params NSView[] pViews)
		{
			if (pViews.Length == 0)
			{
				// Returns early because First() throws on an empty sequence.
				return;
			}
			// OrderByDescending is stable, so among views with equal intrinsic width the earliest
			// wins. Widths 40, 72 and 72 pick the second view.
			NSView widest = pViews.OrderByDescending(view => (double)view.IntrinsicContentSize.Width).First();
			// Only the widest view is placed against the parent. The others follow it through
			// their right edges, so shorter views end flush with it.
			pParent.AddConstraint(NSLayoutConstraint.Create(widest, NSLayoutAttribute.Left, NSLayoutRelation.Equal, pParent, NSLayoutAttribute.Left, 1, pOffset));
			foreach (NSView view in pViews)
			{
				if (view != widest)
				{
					pParent.AddConstraint(NSLayoutConstraint.Create(view, NSLayoutAttribute.Right, NSLayoutRelation.Equal, widest, NSLayoutAttribute.Right, 1, 0));
				}
			}
		}

		/// <summary>
		/// The right column of a form: the views share the first one's left edge and none ends
		/// nearer to the parent's right edge than pOffset (a negative number of points).
		/// </summary>
		public static void LeftAlignControlsOnParentsRight(this NSView pParent, int pOffset, params NSView[] pViews)
		{
			// Shares the first view's left edge, then caps every view's right edge. With pOffset
			// −12, each view ends at least 12 points inside the parent.
			LeftAlignControls(pParent, pViews);
			SetMinimumDistanceToParentsRight(pParent, pOffset, pViews);
		}

		/// <summary>
		/// Keeps the right edge of every view at least -pOffset points inside the parent's right
		/// edge.
		/// </summary>
		public static void SetMinimumDistanceToParentsRight(this NSView pParent, int pOffset, params NSView[] pViews)
		{
			foreach (NSView view in pViews)
			{
				// LessThanOrEqual lets the view stop short of the limit: view.Right ≤ parent.Right
				// + pOffset.
				pParent.AddConstraint(NSLayoutConstraint.Create(view, NSLayoutAttribute.Right, NSLayoutRelation.LessThanOrEqual, pParent, NSLayoutAttribute.Right, 1, pOffset));
			}
		}

		/// <summary>
		/// Lets every view reach the parent's right edge at medium priority, so the views widen
		/// when nothing stronger holds them back.
		/// </summary>
		public static void SetFullWidthMediumPriorityConstraint(this NSView pParent, params NSView[] pViews)
		{
			foreach (NSView view in pViews)
			{
				var constraint = NSLayoutConstraint.Create(view, NSLayoutAttribute.Right, NSLayoutRelation.Equal, pParent, NSLayoutAttribute.Right, 1, 0);
				// Priority 500 is set before the constraint is added and is below required (1000),
				// so a required cap wins. Combined with SetMinimumDistanceToParentsRight at −12,
				// the view stretches to 12 points short of the edge instead of reaching it.
				constraint.Priority = 500;
				pParent.AddConstraint(constraint);
			}
		}

		/// <summary>
		/// Centres every view horizontally in the parent.
		/// </summary>
		public static void HorizontallyCenterControlsToParent(this NSView pParent, params NSView[] pViews)
		{
			foreach (NSView view in pViews)
			{
				// Each view is tied to the parent's centre line on its own, so views of different
				// widths share one centre.
				pParent.AddConstraint(NSLayoutConstraint.Create(view, NSLayoutAttribute.CenterX, NSLayoutRelation.Equal, pParent, NSLayoutAttribute.CenterX, 1, 0));
			}
		}

		/// <summary>
		/// One input line: each view starts 8 points right of the one before and shares its
		/// vertical centre. The first view keeps the place the caller gave it.
		/// </summary>
		public static void SetGenericInputLine(this NSView pParent, params NSView[] pViews)
		{
			for (int i = 1; i < pViews.Length; i++)
			{
				// The 8-point gap is fixed. Each view is chained to its predecessor, so the whole
				// line moves with view 0.
				pParent.AddConstraint(NSLayoutConstraint.Create(pViews[i], NSLayoutAttribute.Left, NSLayoutRelation.Equal, pViews[i - 1], NSLayoutAttribute.Right, 1, 8));
				pParent.AddConstraint(NSLayoutConstraint.Create(pViews[i], NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, pViews[i - 1], NSLayoutAttribute.CenterY, 1, 0));
			}
		}

		/// <summary>
		/// Builds a row or column of constraints into pFacilitator.Constraints without activating
		/// them. The caller adds or activates the list. Parent, Views and Constraints must be set
		/// beforehand, and Views must contain at least one visible view of type T. Otherwise
		/// firstView is null and reading its Frame throws.
		/// </summary>
		public static void LayoutControlsLinearly<T, U>(ILayoutFacilitator<U> pFacilitator) where T : NSView where U : class
		{
			//need to layout linearly either verticall or horizontal
			if (pFacilitator.Orientation == TabOrientation.Horizontal)
			{
				// The row is anchored on the first view that is not hidden.
				T firstView = pFacilitator.Views.FirstOrDefault(v => v is NSView nv && !nv.Hidden) as T;
				// The formats refer to the anchor view as First. BuildLayoutFormat returns a
				// format placing it against the parent's leading edge.
				var dictionary = NSMutableDictionary.FromObjectAndKey(firstView, new NSString("First"));
				// The first view's current frame width sizes it, or 32 points when that width is
				// zero. Frames read here must therefore already hold the intended sizes.
				string layoutFormat = pFacilitator.BuildLayoutFormat(pFacilitator.Orientation, pFacilitator.Padding, pFacilitator.GetValueOrDefault(firstView.Frame.Width), pFacilitator.Height, pFacilitator.LeadingSpace);
				NSLayoutConstraint[] horzConstraints = NSLayoutConstraint.FromVisualFormat(layoutFormat, 0, new NSDictionary(), dictionary);
				pFacilitator.Constraints.AddRange(horzConstraints);

				// The parent's height is tied to the first view's, so the row takes that view's
				// height.
				NSLayoutConstraint firstHeightConstraint = NSLayoutConstraint.Create(pFacilitator.Parent, NSLayoutAttribute.Height, NSLayoutRelation.Equal, firstView, NSLayoutAttribute.Height, 1.0f, 0);
				pFacilitator.Constraints.Add(firstHeightConstraint);

				T previous = null;

				for (int i = 0; i < pFacilitator.Views.Count; i++)
				{
					// Items that are not T become null and fail the pattern test below, so they
					// are skipped like hidden views.
					T current = pFacilitator.Views[i] as T;

					// Each visible view is centred vertically in the parent and given the parent's
					// height. Hidden views get no constraints, and the chain passes over them.
					if (current is NSView view && !view.Hidden)
					{
						//make it vertically centered to parent
						NSLayoutConstraint verticalConstraint = NSLayoutConstraint.Create(pFacilitator.Parent, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, current, NSLayoutAttribute.CenterY, 1.0f, 0);
						pFacilitator.Constraints.Add(verticalConstraint);

						NSLayoutConstraint heightConstraint = NSLayoutConstraint.Create(pFacilitator.Parent, NSLayoutAttribute.Height, NSLayoutRelation.Equal, current, NSLayoutAttribute.Height, 1.0f, 0);
						pFacilitator.Constraints.Add(heightConstraint);

						if (previous != null)
						{
							// previous holds the last visible view, so a hidden view between two
							// others leaves no gap.
							var constraintDictionary = NSDictionary.FromObjectsAndKeys(new NSObject[] { previous, current }, new NSObject[] { new NSString("Previous"), new NSString("Current") });
							// InvariantCulture writes widths such as 24.5 with a decimal point,
							// which the visual format parser expects.
							string horzFormat = string.Format(CultureInfo.InvariantCulture, "[Current(=={0})]", pFacilitator.GetValueOrDefault(current.Frame.Width));
							// Adjacent brackets with no connector between them place Current flush
							// against Previous.
							NSLayoutConstraint[] layoutHorzConst = NSLayoutConstraint.FromVisualFormat("[Previous][Current]", 0, new NSDictionary(), constraintDictionary);
							NSLayoutConstraint[] widthConst = NSLayoutConstraint.FromVisualFormat(horzFormat, 0, new NSDictionary(), constraintDictionary);
							pFacilitator.Constraints.AddRange(layoutHorzConst);
							pFacilitator.Constraints.AddRange(widthConst);
						}
						previous = current;
					}
				}
			}
			else
			{
				// In this branch visibility comes from GetHidden instead of NSView.Hidden. The
				// default implementation returns false, so the first view in the list becomes the
				// anchor.
				T firstView = pFacilitator.Views.FirstOrDefault(view => !pFacilitator.GetHidden(view)) as T;
				var dictionary = NSMutableDictionary.FromObjectAndKey(firstView, new NSString("First"));
				// The first view's frame width, or 32 when it is zero, is what the vertical format
				// uses as the view's height. With the default facilitator, a view 24 wide yields
				// V:|-[First(==24)].
				string layoutFormat = pFacilitator.BuildLayoutFormat(pFacilitator.Orientation, pFacilitator.Padding, pFacilitator.GetValueOrDefault(firstView.Frame.Width, firstView as U), pFacilitator.Height, pFacilitator.LeadingSpace);
				NSLayoutConstraint[] vertContraints = NSLayoutConstraint.FromVisualFormat(layoutFormat, 0, new NSDictionary(), dictionary);
				pFacilitator.Constraints.AddRange(vertContraints);

				// The parent's width is tied to the first view's, so the column takes that view's
				// width.
				NSLayoutConstraint firstWidthConstraint = NSLayoutConstraint.Create(pFacilitator.Parent, NSLayoutAttribute.Width, NSLayoutRelation.Equal, firstView, NSLayoutAttribute.Width, 1.0f, 0);
				pFacilitator.Constraints.Add(firstWidthConstraint);

				T previous = null;

				for (int i = 0; i < pFacilitator.Views.Count; i++)
				{
					T current = pFacilitator.Views[i] as T;

					// Visible views are centred horizontally, given the parent's width, and
					// chained downward.
					if (!pFacilitator.GetHidden(current as U))
					{
						//make it horizontally centered to parent
						NSLayoutConstraint horzConstraint = NSLayoutConstraint.Create(pFacilitator.Parent, NSLayoutAttribute.CenterX, NSLayoutRelation.Equal, current, NSLayoutAttribute.CenterX, 1.0f, 0);
						pFacilitator.Constraints.Add(horzConstraint);

						NSLayoutConstraint widthConstraint = NSLayoutConstraint.Create(pFacilitator.Parent, NSLayoutAttribute.Width, NSLayoutRelation.Equal, current, NSLayoutAttribute.Width, 1.0f, 0);
						pFacilitator.Constraints.Add(widthConstraint);

						if (previous != null)
						{
							// As with the anchor, the frame width or 32 serves as the height, and
							// it is also added to TotalLayoutHeight.
							nfloat height = pFacilitator.GetValueOrDefault(current.Frame.Width, current as U);
							pFacilitator.TotalLayoutHeight += height;
							string vertLayout = string.Format(CultureInfo.InvariantCulture, "V:[Current(=={0})]", height);

							var constraintDictionary = NSDictionary.FromObjectsAndKeys(new NSObject[] { previous, current }, new NSObject[] { new NSString("Previous"), new NSString("Current") });
							// ControlSpacing is the gap between consecutive views. It is not added
							// to TotalLayoutHeight.
							string spacingFormat = string.Format("V:[Previous]-({0})-[Current]", pFacilitator.ControlSpacing);
							NSLayoutConstraint[] vertConstraints = NSLayoutConstraint.FromVisualFormat(spacingFormat, 0, new NSDictionary(), constraintDictionary);
							NSLayoutConstraint[] horzConstraints = NSLayoutConstraint.FromVisualFormat(vertLayout, 0, new NSDictionary(), constraintDictionary);
							pFacilitator.Constraints.AddRange(vertConstraints);
							pFacilitator.Constraints.AddRange(horzConstraints);
						}
						else
						{
							// The first visible view's size is counted too: three visible views of
							// widths 0, 20 and 20 add 32 + 20 + 20 = 72. TotalLayoutHeight is only
							// added to here and never reset.
							pFacilitator.TotalLayoutHeight += pFacilitator.GetValueOrDefault(current.Frame.Width, current as U);
						}
						previous = current;
					}
				}
			}
		}

		/// <summary>
		/// Returns a facilitator with its defaults set. Views and Constraints are still null and
		/// must be assigned.
		/// </summary>
		public static ILayoutFacilitator<T> GetDefaultFacilitator<T>() where T : class
		{
			return new LayoutFacilitator<T>();
		}

		/// <summary>
		/// Holds everything LayoutControlsLinearly reads: the parent, the ordered views, the list
		/// that receives constraints, and the orientation, padding, sizes and spacing. It also
		/// declares three hooks for format building, size defaults and visibility.
		/// </summary>
		public interface ILayoutFacilitator<T> where T : class
		{
			NSView Parent
			{
				get;
				set;
			}

			List<T> Views
			{
				get;
				set;
			}

			List<NSLayoutConstraint> Constraints
			{
				get;
				set;
			}

			TabOrientation Orientation
			{
				get;
				set;
			}

			int Padding
			{
				get;
				set;
			}

			float Width
			{
				get;
				set;
			}

			float Height
			{
				get;
				set;
			}

			int ControlSpacing
			{
				get;
				set;
			}

			bool LeadingSpace
			{
				get;
				set;
			}

			bool TrailingSpace
			{
				get;
				set;
			}

			string BuildLayoutFormat(TabOrientation pOrientation, int pPadding, nfloat pWidth, nfloat pHeight, bool pLeadingSpace);

			nfloat GetValueOrDefault(nfloat pValue, T pT = null);

			nfloat TotalLayoutHeight
			{
				get;
				set;
			}

			bool GetHidden(T pView);
		}

		public class LayoutFacilitator<T> : ILayoutFacilitator<T> where T : class
		{
			public LayoutFacilitator()
				: base()
			{
				// Padding −1 selects the formats in BuildLayoutFormat that have no explicit edge
				// gap. Width and Height start at 32 points, and the leading edge uses standard
				// spacing.
				Orientation = TabOrientation.Horizontal;
				Padding = -1;
				Width = 32;
				Height = 32;
				ControlSpacing = 0;
				LeadingSpace = true;
				TrailingSpace = false;
			}

			public virtual NSView Parent
			{
				get;
				set;
			}

			public virtual List<T> Views
			{
				get;
				set;
			}

			public virtual List<NSLayoutConstraint> Constraints
			{
				get;
				set;
			}

			public virtual TabOrientation Orientation
			{
				get;
				set;
			}

			public virtual int Padding
			{
				get;
				set;
			}

			public virtual float Width
			{
				get;
				set;
			}

			public virtual float Height
			{
				get;
				set;
			}

			public virtual int ControlSpacing
			{
				get;
				set;
			}

			public virtual bool LeadingSpace
			{
				get;
				set;
			}

			public virtual bool TrailingSpace
			{
				get;
				set;
			}

			public virtual nfloat TotalLayoutHeight
			{
				get;
				set;
			}

			public virtual string BuildLayoutFormat(TabOrientation pOrientation, int pPadding, nfloat pWidth, nfloat pHeight, bool pLeadingSpace)
			{
				// A bare dash means standard spacing to the superview edge; an empty string puts
				// First flush against it.
				string leadingSpace = pLeadingSpace ? "-" : string.Empty;
				// A width that BBMath.Equals reports as zero becomes 32.
				float width = BBMath.Equals((float)pWidth, 0.0f) ? 32.0f : (float)pWidth;
				if (pOrientation == TabOrientation.Horizontal)
				{
					// Padding −1 gives an exact size, for example |-[First(==32)]. Any other
					// padding gives an explicit gap and a minimum width: padding 4 and width 40
					// give |-(4)-[First(>=40)].
					return pPadding == -1? string.Format(CultureInfo.InvariantCulture, "|{0}[First(=={1})]", leadingSpace, width):
						string.Format(CultureInfo.InvariantCulture, "|-({1})-[First(>={2})]", leadingSpace, pPadding, width);
				}
				else
				{
					// Vertically the padded form keeps an exact size: padding 4 and width 24 give
					// V:|-(4)-[First(==24)].
					return pPadding == -1? string.Format(CultureInfo.InvariantCulture, "V:|{0}[First(=={1})]", leadingSpace, width):
						string.Format(CultureInfo.InvariantCulture, "V:|-({1})-[First(=={2})]", leadingSpace, pPadding, width);
				}
			}

			public virtual nfloat GetValueOrDefault(nfloat pValue, T pT = null)
			{
				// Replaces a zero measurement with 32 points, so views not yet sized still get
				// one. The default implementation does not use pT.
				if (BBMath.Equals((double)pValue, 0d))
					return 32.0f;
				return pValue;
			}

			public virtual bool GetHidden(T pView)
			{
				// Reports every view as visible. Only the vertical branch of
				// LayoutControlsLinearly calls it.
				return false;
			}
		}
	}
}
