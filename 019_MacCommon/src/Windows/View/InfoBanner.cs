/*
 * Banner view that shows centred, bold, white text. SetHeight fixes the banner's height through a
 * constraint on the parent and places the label roughly in the vertical middle. The old
 * constraints are removed before new ones are added, so calling it again replaces the previous
 * height.
 */
using AppKit;
using Mirilix.Core.Application;
using ElriLio.UIControls;
using SelleTro.Logging;
using CoreGraphics;
using Foundation;
using MacUIControls;
using ConstraintUtilities = MacUIControls.ConstraintUtilities;

namespace Mac.Common.Windows.View
{
	public class InfoBanner : NSView
	{
		/// <summary>
		/// Also used in the vertical centring arithmetic in SetHeight.
		/// </summary>
		private const int FONT_SIZE = 20;

		private BBLabel _label;
		private NSLayoutConstraint _bannerHeight;
		private NSLayoutConstraint _labelPosition;

		public InfoBanner(string text)
		{
			TranslatesAutoresizingMaskIntoConstraints = false;
			WantsLayer = true;

			_label = new BBLabel(text);
			_label.Font = NSFont.BoldSystemFontOfSize(FONT_SIZE);
			_label.TextColor = NSColor.White;
			_label.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview(_label);

			ConstraintUtilities.HorizontallyCenterControlsToParent(this, _label);
		}

		public void SetHeight(NSView pParent, int pHeight)
		{
			if (_bannerHeight != null)
			{
				pParent.RemoveConstraint(_bannerHeight);
			}
			// A multiplier of 0 ignores the parent's height, so the banner gets a fixed height of
			// pHeight. The constraint is installed on the parent because it refers to the parent.
			_bannerHeight = NSLayoutConstraint.Create(this, NSLayoutAttribute.Height, NSLayoutRelation.Equal, pParent, NSLayoutAttribute.Height, 0, pHeight);
			pParent.AddConstraint(_bannerHeight);

			if (_labelPosition != null)
			{
				RemoveConstraint(_labelPosition);
			}
			// The offset is (height − font size) / 2 − 2, using integer division. For example, a
			// height of 40 gives 8, and 41 also gives 8.
			_labelPosition = NSLayoutConstraint.Create(_label, NSLayoutAttribute.Top, NSLayoutRelation.Equal, this, NSLayoutAttribute.Top, 1, (pHeight - FONT_SIZE) / 2 - 2);
			AddConstraint(_labelPosition);
		}

		public void SetText(string pText)
		{
            _label.StringValue = pText;
		}
	}
}
