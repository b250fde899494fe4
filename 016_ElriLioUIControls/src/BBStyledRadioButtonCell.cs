/*
 * Radio button cell that, while custom styling is active and the button is off, replaces the round
 * image with a circular CALayer colored from CurrentState; otherwise it removes that layer and
 * lets the system draw. DrawImage first shrinks the image frame by 1 point per side, and the
 * layer's corner radius is half its width, so a square frame gives a circle. DrawTitle swaps in
 * TitleAttributes when they are set.
 */
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;

namespace ElriLio.UIControls
{
	[Register("BBStyledRadioButtonCell")]
	public class BBStyledRadioButtonCell : NSButtonCell
	{
		private CALayer _borderLayer;
        const float IMAGE_INFLATION_DELTA = -1f;

		#region Constructors

		public BBStyledRadioButtonCell()
		{
			Bordered = false;
			CreateAndConfigureBorderLayer();
		}
		#endregion

		#region Public Properties
		public UIState CurrentState { get; set; }
        public NSMutableDictionary TitleAttributes { get; set; }
		#endregion

        #region Private Methods

        private void CreateAndConfigureBorderLayer()
		{
			_borderLayer = new CALayer();
			_borderLayer.MasksToBounds = true;
			_borderLayer.BorderWidth = 1;
		}

		public override void DrawImage(NSImage image, CGRect frame, NSView controlView)
		{
			frame = AdjustRadioButtonImagePosition(frame);

			if (ShouldUseBorderLayer())
			{
				// CurrentState must supply both ForegroundColor and BackgroundColor here; unlike
				// the checkbox cell, nothing checks these colors for null.
				_borderLayer.BorderColor = CurrentState.ForegroundColor().CGColor;
				_borderLayer.BackgroundColor = CurrentState.BackgroundColor().CGColor;
				_borderLayer.Frame = frame;
				// Example: an 18x18 image frame becomes 16x16 after the adjustment, giving a
				// corner radius of 8.
				_borderLayer.CornerRadius = (_borderLayer.Frame.Size.Width / 2);
				controlView.Layer?.AddSublayer(_borderLayer);
			}
			else
			{
				_borderLayer?.RemoveFromSuperLayer();
				base.DrawImage(image, frame, controlView);
			} 
		}

        private CGRect AdjustRadioButtonImagePosition(CGRect pButtonImageFrame)
        {
            // Copies the rect and insets it by 1 point on each side; the adjusted frame is also
            // what base.DrawImage receives.
            return CGRect.Inflate(new CGRect(pButtonImageFrame.Location.X, pButtonImageFrame.Location.Y, pButtonImageFrame.Width, pButtonImageFrame.Height), IMAGE_INFLATION_DELTA, IMAGE_INFLATION_DELTA);
        }

		private bool ShouldUseBorderLayer()
		{
			return CurrentState != null && State == NSCellStateValue.Off && !DefaultStyleSingleton.DefaultStyles.UseSystemDefaultStyles;
		}


		public override CGRect DrawTitle(NSAttributedString title, CGRect frame, NSView controlView)
		{
			if (TitleAttributes != null) {
				title = new NSAttributedString (Title, TitleAttributes);
			}

			return base.DrawTitle(title, frame, controlView);
		}

		#endregion

	}
}
