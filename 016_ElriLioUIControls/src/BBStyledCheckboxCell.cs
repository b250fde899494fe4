/*
 * Draws a checkbox whose unchecked box is replaced by a rounded CALayer colored from CurrentState
 * while custom styling is active, and falls back to the system image otherwise. DrawImage makes
 * this choice on every draw, adding the layer to the control view's layer or removing it again.
 * DrawTitle re-renders the title with TitleAttributes when they are set.
 */
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;

namespace ElriLio.UIControls
{
	[Register("BBStyledCheckboxCell")]
	public class BBStyledCheckboxCell : NSButtonCell
	{
		private CALayer _borderLayer;

		#region Constructors

		public BBStyledCheckboxCell()
		{
			Bordered = false;
			CreateAndConfigureBorderLayer();
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			_borderLayer?.Dispose();
			base.Dispose(disposing);
		}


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
			_borderLayer.CornerRadius = 3;
		}

		public override void DrawImage(NSImage image, CGRect frame, NSView controlView)
		{
			if (ShouldUseBorderLayer())
			{
				CGColor foregroundColor = CurrentState?.ForegroundColor()?.CGColor;
				CGColor backgroundColor = CurrentState?.BackgroundColor()?.CGColor;

				// A null color leaves the layer's previous color in place, so a state without that
				// color keeps whatever was last applied.
				if (foregroundColor != null)
				{
					_borderLayer.BorderColor = foregroundColor;
				}

				if (backgroundColor != null)
				{
					_borderLayer.BackgroundColor = backgroundColor;
				}

				// Inset by 2 points on each side, so a 16x16 image frame gives a 12x12 box.
				_borderLayer.Frame = CGRect.Inflate(frame, -2, -2);
				controlView.Layer?.AddSublayer(_borderLayer);
			}
			else
			{
				_borderLayer?.RemoveFromSuperLayer();
				base.DrawImage(image, frame, controlView);
			}
		}


		public override CGRect DrawTitle(NSAttributedString title, CGRect frame, NSView controlView)
		{
			if (TitleAttributes != null) {
				// The text comes from the cell's own Title, not from the passed string, and only
				// the attributes are replaced.
				title = new NSAttributedString (Title, TitleAttributes);
			}

			return base.DrawTitle(title, frame, controlView);
		}

		private bool ShouldUseBorderLayer()
		{
			// Only the Off state gets the custom box; On and Mixed states go through
			// base.DrawImage.
			return CurrentState != null && State == NSCellStateValue.Off && !DefaultStyleSingleton.DefaultStyles.UseSystemDefaultStyles;
		}

		#endregion
    }
}
