/*
 * Shows two single-line labels side by side, the left one left-aligned and the right one
 * right-aligned, each truncating in the middle, placed by visual-format constraints that
 * SetConstraints builds. The constructor adds both labels and subscribes to frame-changed
 * notifications sent by this view. FrameChanged rebuilds the constraints on the first notification
 * and whenever the width crosses WIDTH_CONSTRAINT_THRESHOLD. Subclasses reshape the layout through
 * the virtual width and padding strings. Dispose removes the notification observer.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using ElriLio.UIControls;

namespace Mac.Common
{
	public class DoubleLabelCell : NSView
	{
		public BBStyledTextLabel LeftView { get; protected set; }
		public BBStyledTextLabel RightView { get; protected set; }

		public const int WIDTH_CONSTRAINT_THRESHOLD = 150;
		protected NSLayoutConstraint[] _widthConstraints = null;
		protected NSLayoutConstraint _heightConstraint = null;
		private NSObject _frameChangeObserver;

		public DoubleLabelCell () : this (string.Empty, string.Empty)
		{
		}

		public DoubleLabelCell (string pFirstLabel, string pSecondLabel)
		{
			LeftView = new BBStyledTextLabel (pFirstLabel);
			LeftView.TranslatesAutoresizingMaskIntoConstraints = false;
			LeftView.Cell.UsesSingleLineMode = true;
			LeftView.Cell.LineBreakMode = NSLineBreakMode.TruncatingMiddle;
			AddSubview (LeftView);

			RightView = new BBStyledTextLabel (pSecondLabel);
			RightView.TranslatesAutoresizingMaskIntoConstraints = false;
			RightView.Cell.UsesSingleLineMode = true;
			RightView.Cell.LineBreakMode = NSLineBreakMode.TruncatingMiddle;
			RightView.Cell.Alignment = NSTextAlignment.Right;
			AddSubview (RightView);
			
			// The notification is filtered to this view as sender, and the returned token is kept
			// so Dispose can remove exactly this observer.
			_frameChangeObserver = Foundation.NSNotificationCenter.DefaultCenter.AddObserver (NSView.FrameChangedNotification, FrameChanged, this);
		}
		
		protected override void Dispose (bool disposing)
		{
			NSNotificationCenter.DefaultCenter.RemoveObserver(_frameChangeObserver);
			base.Dispose (disposing);
		}

		protected virtual string LeftWidth {get{return "(>=50)";}}
		protected virtual string RightWidth {get{return "(<=100)";}}
		protected virtual string PaddingLeft {get{return "-4-";}}
		protected virtual string PaddingRight {get{return "-4-";}}

		/// <summary>
		/// A value of -1 means no frame has been seen yet, so the first FrameChanged always builds
		/// constraints.
		/// </summary>
		protected float _previousFrameWidth = -1;
		
		/// <summary>
		/// Removes the constraints from the previous call before adding new ones, so repeated calls
		/// replace the layout instead of stacking conflicting constraints. With the default strings
		/// the format is "|-4-[LeftView(&gt;=50)]-8-[RightView(&lt;=100)]-4-|".
		/// </summary>
		public virtual void SetConstraints()
		{
			if (_widthConstraints != null)
			{
				RemoveConstraints (_widthConstraints);
			}
			if (_heightConstraint != null)
			{
				RemoveConstraint(_heightConstraint);
			}

			var nsDict = NSMutableDictionary.FromObjectsAndKeys (new NSObject[] { LeftView, RightView }, new NSString[] { new NSString ("LeftView"), new NSString ("RightView") });

			_widthConstraints = NSLayoutConstraint.FromVisualFormat (string.Format("|{0}[LeftView{1}]-8-[RightView{2}]{3}|", 
				PaddingLeft, LeftWidth, RightWidth, PaddingRight), 0, null, nsDict);
			AddConstraints (_widthConstraints);

			// Only the left label is tied to the cell's full height here; the right label gets no
			// vertical constraint.
			_heightConstraint = NSLayoutConstraint.Create (LeftView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, 1, 0);
			AddConstraint (_heightConstraint);
		}

		public void FrameChanged (NSNotification pNotification)
		{
			bool lOutsideResizeThreshold;
			if (_previousFrameWidth >= 0)
			{
				// Rebuilds only when the width crosses 150 in either direction: going from 140 to
				// 160 rebuilds, while going from 160 to 200 does not.
				if (_previousFrameWidth < WIDTH_CONSTRAINT_THRESHOLD && Frame.Width >= WIDTH_CONSTRAINT_THRESHOLD ||
				    _previousFrameWidth >= WIDTH_CONSTRAINT_THRESHOLD && Frame.Width < WIDTH_CONSTRAINT_THRESHOLD)
				{
					lOutsideResizeThreshold = true;
				}
				else
				{
					lOutsideResizeThreshold = false;
				}
			}
			else
			{
				lOutsideResizeThreshold = true;
			}

			_previousFrameWidth = (float)Frame.Width;
			
			if (lOutsideResizeThreshold)
			{
				SetConstraints();
			}
		}
	}
}
