/*
 * Arranges document views in a tree of nested split panes using Auto Layout. A container in Single
 * orientation fills itself with one ViewManager's view. A split container holds two child
 * containers with a 4-point separator between them, constrained by a visual-format string. Split
 * moves the current view into a new first child and puts the given view in a second child.
 * Dragging the separator only moves a preview line on a transparent overlay until mouse-up
 * rebuilds the constraints. RemoveChild collapses a split by pulling the surviving child's view or
 * children up into this container.
 */
using System;
using CoreGraphics;
using Foundation;
using AppKit;
using System.Collections.Generic;
using MacUIControls;
using Mirilix.Apple.Resources;
using Mirilix.MacCommon.Properties;
using ValviDor.ViewModel;
using Mac.Common.Windows.View;

namespace Mac.Common
{
	public class SplitContainer : BBViewLayerBacked, IViewContainer
	{
		
		/// <summary>
		/// SeparatorPercent starts at 0.5, so a container placed first in a split takes half of its
		/// parent.
		/// </summary>
		public SplitContainer(SplitOrientation pOrientation) : base()
		{
			TranslatesAutoresizingMaskIntoConstraints = false;
			Orientation = pOrientation;
			Children = new List<SplitContainer>();

			SeparatorPercent = .5f;
		}

		public SplitOrientation Orientation { get; private set; }
		public List<SplitContainer> Children { get; private set; }
		public SplitContainer Parent { get; private set; }
		public ViewManager ViewManager { get; private set; }

		/// <summary>
		/// Fraction of the parent's width or height given to this container; LayoutChildren reads
		/// only Children[0]'s value, and dragging keeps Children[1]'s value at the complement.
		/// </summary>
		public nfloat SeparatorPercent { get; set; }

		Separator SeparatorLine { get; set; }
		SeparatorDraggingView TransparentDraggingView { get; set; }

		/// <summary>
		/// True only for a container that is one side of its parent's split; a root container
		/// reports false even after it is split itself.
		/// </summary>
		public bool IsSplit { get {
				return Parent != null && Parent.Orientation != SplitOrientation.Single;
			} }

		/// <summary>
		/// Only adds the view and links it back to this container; its size comes from the next
		/// LayoutChildren pass.
		/// </summary>
		public void SetViewManager(ViewManager pViewManager)
		{
			ViewManager = pViewManager;
			ViewManager.View.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview(ViewManager.View);
			ViewManager.SetViewParent(this);
		}

		/// <summary>
		/// Drops every constraint on this container and rebuilds them, then recurses into each
		/// child so the whole subtree is re-laid out.
		/// </summary>
		public void LayoutChildren()
		{
			RemoveConstraints(Constraints);

			var sb = new System.Text.StringBuilder();
			NSLayoutAttribute dimension = NSLayoutAttribute.Height;
			if (TransparentDraggingView != null)
			{
				// The overlay is pinned to all edges, so the preview line can be drawn anywhere
				// across the container.
				ConstraintUtilities.ApplyFillConstraint(this, TransparentDraggingView, this);
			}

			switch (Orientation)
			{
				case SplitOrientation.Single:
					ConstraintUtilities.ApplyFillConstraint(this, ViewManager.View, this);
					break;
				case SplitOrientation.Horizontal:
					ConstraintUtilities.ApplyVerticalFillConstraint(this, Children[0]);
					ConstraintUtilities.ApplyVerticalFillConstraint(this, Children[1]);
					ConstraintUtilities.ApplyVerticalFillConstraint(this, SeparatorLine);
					// Horizontal places the children side by side, so the format string has no
					// "V:" prefix and the size ratio applies to width.
					sb.Append("|");
					dimension = NSLayoutAttribute.Width;
					break;
				case SplitOrientation.Vertical:
					ConstraintUtilities.ApplyHorizontalFillConstraint(this, Children[0]);
					ConstraintUtilities.ApplyHorizontalFillConstraint(this, Children[1]);
					ConstraintUtilities.ApplyHorizontalFillConstraint(this, SeparatorLine);
					sb.Append("V:|");
					dimension = NSLayoutAttribute.Height;
					break;
			}

			var x = 0;
			NSMutableDictionary dict = new NSMutableDictionary();
			foreach (var child in Children)
			{
				var name = "View" + x;
				x++;
				dict.Add(new NSString(name), child);
				sb.Append("[" + name + "]");
				// x has already been incremented, so the separator goes only after the first
				// child; two children give "V:|[View0][Separator(==4)][View1]|" for a vertical
				// split.
				if (x < 2)
				{
					dict.Add(new NSString("Separator"), SeparatorLine);
					sb.Append("[Separator(==4)]");
				}
						
				child.LayoutChildren();
			}
			
			if(Orientation != SplitOrientation.Single)
			{
				// First child size = parent size × percent − 2; at width 800 and 0.5 the first
				// pane gets 398, the separator 4 and the second 398. The very low priority lets
				// the required visual-format constraints win whenever they conflict.
				var constraint = NSLayoutConstraint.Create(Children[0], dimension, NSLayoutRelation.Equal, this, dimension, Children[0].SeparatorPercent, -2);
				constraint.Priority = .01f;
				AddConstraint(constraint);
			}
			// The closing bar is appended in every case, but the string is only parsed when the
			// container is split.
			sb.Append("|");

			if (Orientation != SplitOrientation.Single)
			{
				var vAnchoring = NSLayoutConstraint.FromVisualFormat(sb.ToString(), NSLayoutFormatOptions.None, null, dict);

				AddConstraints(vAnchoring);
			}
		}

		/// <summary>
		/// Detaching from the parent makes the parent collapse into the remaining sibling.
		/// </summary>
		public void Unsplit()
		{
			if (Orientation != SplitOrientation.Single)
			{
			}

			//and finally remove ourselves from our parent
			if (Parent != null)
			{
				Parent.RemoveChild(this);
				Parent = null;
			}
		}

		/// <summary>
		/// Expects exactly two children, so after the removal Children[0] is the survivor. A
		/// survivor holding a ViewManager turns this container into a Single leaf. Otherwise this
		/// container takes over the survivor's orientation and its children, and re-parents them.
		/// </summary>
		public void RemoveChild(SplitContainer pContainer)
		{
			Children.Remove(pContainer);

			var revSplit = Children[0];
			Children.Clear();
			var viewMan = revSplit.ViewManager;
			if(viewMan != null)
			{
				viewMan.View.RemoveFromSuperview();
				SetViewManager(viewMan);
				Orientation = SplitOrientation.Single;

				//and the line
				SeparatorLine.RemoveFromSuperview();
			}
			else
			{
				Orientation = revSplit.Orientation;
				SeparatorLine.Orientation = Orientation;

				Children = revSplit.Children;
				foreach (var child in Children)
				{
					child.RemoveFromSuperview();
					child.Parent = this;
					AddSubview(child);
				}
			}
			
			revSplit.RemoveFromSuperview();
			pContainer.RemoveFromSuperview();

			// Also detaches whatever the removed container still held, such as its view or
			// separator.
			foreach (var subview in pContainer.Subviews)
			{
				subview.RemoveFromSuperview();
			}

			LayoutChildren();
		}

		/// <summary>
		/// Only a Single container can be split; calls on an already split container do nothing.
		/// The existing view becomes Children[0] and the new container becomes Children[1]. The
		/// overlay is added last so it sits on top.
		/// </summary>
		public void Split(SplitOrientation pOrientation, ViewManager pViewManager)
		{
			switch (Orientation)
			{
				case SplitOrientation.Single:
					Orientation = pOrientation;

					//setup the separator
					SetupSeparator(Orientation);
					MoveViewManagerToContainer();

					var childA = new SplitContainer(SplitOrientation.Single);
					Children.Add(childA);
					AddSubview(childA);
					childA.SetViewManager(pViewManager);
					childA.Parent = this;

					TransparentDraggingView = new SeparatorDraggingView();
					AddSubview(TransparentDraggingView);

					LayoutChildren();
					break;
				case SplitOrientation.Horizontal:
					break;
				case SplitOrientation.Vertical:
					break;
			}
		}

		/// <summary>
		/// Wires the separator's drag and mouse-up callbacks to this container's handlers.
		/// </summary>
		void SetupSeparator(SplitOrientation pOrientation)
		{
			SeparatorLine = new Separator(pOrientation);
			AddSubview(SeparatorLine);
			SeparatorLine.DraggedAction = SeparatorDragged;
			SeparatorLine.MouseUpAction = SeparatorFinishedDragging;
		}

		/// <summary>
		/// Percent −1 hides the preview line, and LayoutChildren then applies the final
		/// SeparatorPercent to the real panes.
		/// </summary>
		void SeparatorFinishedDragging()
		{
			TransparentDraggingView.Percent = -1;
			TransparentDraggingView.NeedsDisplay = true;

			LayoutChildren();
		}

		/// <summary>
		/// Turns the mouse delta into a fraction of the container's size. For example, width 800
		/// and DeltaX 40 give 0.05, so the first child goes from 0.5 to 0.55 and the second to
		/// 0.45. Panes are not resized until the drag ends.
		/// </summary>
		void SeparatorDragged(NSEvent pEvent)
		{
			nfloat delta = 0;
			nfloat max = 1;
			switch (Orientation)
			{
				case SplitOrientation.Horizontal:
					TransparentDraggingView.Orientation = SplitOrientation.Horizontal;
					delta = pEvent.DeltaX;
					max = Frame.Width;
					break;
				case SplitOrientation.Vertical:
					TransparentDraggingView.Orientation = SplitOrientation.Vertical;
					delta = pEvent.DeltaY;
					max = Frame.Height;
					break;
			}


			nfloat deltaPercent = delta / max;
			var childA = Children[0];
			var childB = Children[1];

			childA.SeparatorPercent += deltaPercent;
			childB.SeparatorPercent = 1 - childA.SeparatorPercent;

			//check our constraints
			const float minDragPercent = 0.15f;
			const float maxDragPercent = 0.15f;
			// Keeps each side at least 0.15; a first child dragged to 0.1 is reset to 0.15 and the
			// second child to 0.85.
			if (childA.SeparatorPercent < minDragPercent)
			{
				childA.SeparatorPercent = minDragPercent;
				childB.SeparatorPercent = 1 - minDragPercent;
			}
			if (childB.SeparatorPercent < maxDragPercent)
			{
				childB.SeparatorPercent = maxDragPercent;
				childA.SeparatorPercent = 1 - maxDragPercent;
			}

			TransparentDraggingView.Percent = childA.SeparatorPercent;
			TransparentDraggingView.NeedsDisplay = true;
		}

		/// <summary>
		/// Needs a non-null ViewManager. It becomes Children[0], and clearing this container's own
		/// ViewManager marks it as a branch, which RemoveChild relies on to tell leaves from
		/// branches.
		/// </summary>
		void MoveViewManagerToContainer()
		{
			ViewManager.View.RemoveFromSuperview();
			var newContainer = new SplitContainer(SplitOrientation.Single);
			newContainer.Parent = this;
			AddSubview(newContainer);
			Children.Add(newContainer);

			newContainer.SetViewManager(ViewManager);
			ViewManager = null;
		}

		/// <summary>
		/// Overlay that strokes a 4-point preview line at Percent of the width or height; −1 means
		/// nothing is drawn.
		/// </summary>
		class SeparatorDraggingView : BBViewLayerBacked
		{
			public SeparatorDraggingView() : base()
			{
				TranslatesAutoresizingMaskIntoConstraints = false;
				Percent = -1;
			}

			public nfloat Percent { get; set; }
			public SplitOrientation Orientation { get; set; }

			public override void DrawRect(CGRect dirtyRect)
			{
				if(Percent != -1)
				{
					CGContext context = NSGraphicsContext.CurrentContext.GraphicsPort;
					context.SetLineWidth(4);
					switch (Orientation)
					{
						case SplitOrientation.Horizontal:
							context.MoveTo(Frame.Width * Percent, 0);
							context.AddLineToPoint(Frame.Width * Percent, Frame.Height);
							break;
						case SplitOrientation.Vertical:
							context.MoveTo(0, Frame.Height * Percent);
							context.AddLineToPoint(Frame.Width, Frame.Height * Percent);
							break;
					}

					context.StrokePath();
				}
			}

			/// <summary>
			/// Returning null lets every click pass through the overlay to the separator and panes
			/// underneath.
			/// </summary>
			public override NSView HitTest(CGPoint aPoint)
			{
				return null;
			}

			/// <summary>
			/// With a flipped y axis, a vertical preview at Frame.Height × Percent is measured from
			/// the top, matching the top-first order of the "V:" format.
			/// </summary>
			public override bool IsFlipped { get { return true; } }
		}

		class Separator : BBViewLayerBacked
		{
			public Separator(SplitOrientation pOrientation) : base()
			{
				BackgroundColor = Constants.LIGHTEST_GREY;
				TranslatesAutoresizingMaskIntoConstraints = false;
				Orientation = pOrientation;
			}

			public Action<NSEvent> DraggedAction { get; set; }
			public SplitOrientation Orientation { get; set; }
			public Action MouseUpAction { get; set; }

			public override void MouseDragged(NSEvent theEvent)
			{
				base.MouseDragged(theEvent);
				//if we have an action, call it
				if(DraggedAction != null)
				{
					DraggedAction(theEvent);
				}
			}

			public override void MouseUp(NSEvent theEvent)
			{
				base.MouseUp(theEvent);
				//if we have an action, call it
				if (MouseUpAction != null)
				{
					MouseUpAction();
				}
			}

			/// <summary>
			/// A vertical split stacks its panes top and bottom, so its separator shows the up-down
			/// resize cursor.
			/// </summary>
			public override void ResetCursorRects()
			{
				base.ResetCursorRects();

				switch (Orientation)
				{
					case SplitOrientation.Vertical:
						AddCursorRect(Bounds, NSCursor.ResizeUpDownCursor);
						break;
					case SplitOrientation.Horizontal:
						AddCursorRect(Bounds, NSCursor.ResizeLeftRightCursor);
						break;
				}
			}
		}
	}
}
