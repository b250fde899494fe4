/*
 * Lays out two white labels side by side with Auto Layout and rebuilds the horizontal constraints
 * when the view's width crosses 150 points. The constructor subscribes FrameChanged to the view's
 * own frame notifications. The first notification, and each later crossing of the threshold, calls
 * SetConstraints, which replaces the old constraints with new ones. Subclasses can change the
 * second label's width rule and right spacing through the virtual properties.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using MacUIControls;

namespace Mac.Common
{
	[Obsolete("use DoubleLabelCell")]
	public class LabelCell : NSView
    {
		/// <summary>
		/// Held as a string because it is spliced straight into the visual format text.
		/// </summary>
		public const string ID_WIDTH = "86";
		public const int WIDTH_CONSTRAINT_THRESHOLD = 150;
		protected NSLayoutConstraint[] _widthConstraints;
		protected NSLayoutConstraint _heightConstraint;

		public BBLabel NameView { get; protected set; }

		public BBLabel IDView { get; protected set; }

		public LabelCell() : this(string.Empty, string.Empty)
		{
		}

		/// <summary>
		/// -1 means no frame notification has been seen yet, so the first notification always
		/// builds constraints.
		/// </summary>
		protected float _previousFrameWidth = -1;

		public LabelCell(string pFirstLabel, string pSecondLabel)
		{
			NameView = new BBLabel(pFirstLabel)
			{
				TranslatesAutoresizingMaskIntoConstraints = false,
				TextColor = NSColor.White,
			};

			AddSubview(NameView);

			IDView = new BBLabel(pSecondLabel)
			{
				TranslatesAutoresizingMaskIntoConstraints = false,
				TextColor = NSColor.White,
			};

			AddSubview(IDView);

			NSNotificationCenter.DefaultCenter.AddObserver(NSView.FrameChangedNotification, FrameChanged, this);
		}

		protected virtual string IDWidthConstraint
		{
			get
			{
				// A frame wider than 150 fixes the ID label at exactly 86 points; otherwise the
				// label may shrink below 86.
				return Frame.Width > WIDTH_CONSTRAINT_THRESHOLD ? "(==" + ID_WIDTH + ")" : "(<=" + ID_WIDTH + ")";
			}
		}

		protected virtual int IdRightSpacing
		{
			get { return 4; }
		}

		public virtual void SetConstraints()
		{
			// The previous constraints are removed first so repeated calls do not pile up
			// conflicting rules.
			if (_widthConstraints != null)
			{
				RemoveConstraints(_widthConstraints);
			}
			if (_heightConstraint != null)
			{
				RemoveConstraint(_heightConstraint);
			}

			var map = NSMutableDictionary.FromObjectsAndKeys(
				objects: new NSView[] { NameView, IDView },
				keys: new NSString[] { new NSString("Name"), new NSString("ID") });

			// With a 200-point frame and the default spacing, the format becomes
			// |[Name(>=50)]-8-[ID(==86)]-4-|.
			_widthConstraints = NSLayoutConstraint.FromVisualFormat(
				string.Format("|[Name(>=50)]-8-[ID{0}]-{1}-|", IDWidthConstraint, IdRightSpacing),
				NSLayoutFormatOptions.None,
				null,
				map);

			AddConstraints(_widthConstraints);

			// Only the name label's bottom is pinned to the view's bottom; no vertical constraint
			// is set here for the ID label.
			_heightConstraint = NSLayoutConstraint.Create(NameView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, this, NSLayoutAttribute.Bottom, 1, 0);
			AddConstraint(_heightConstraint);
		}

		public void FrameChanged(NSNotification pNotification)
		{
			// Rebuilds only when the width moves across 150, e.g. from 140 to 160 or from 160 to
			// 140, but not from 160 to 180.
			bool changedFromBelowToAboveThreshold = (_previousFrameWidth < WIDTH_CONSTRAINT_THRESHOLD) && (Frame.Width >= WIDTH_CONSTRAINT_THRESHOLD);
			bool changedFromAboveToBelowThreshold = (_previousFrameWidth >= WIDTH_CONSTRAINT_THRESHOLD) && (Frame.Width < WIDTH_CONSTRAINT_THRESHOLD);
			bool isFirstFrameChange = _previousFrameWidth < 0;

			bool shouldSetConstraints = isFirstFrameChange || changedFromBelowToAboveThreshold || changedFromAboveToBelowThreshold;
			_previousFrameWidth = (float)Frame.Width;

			if (shouldSetConstraints)
			{
				SetConstraints();
			}
		}
	}
}
