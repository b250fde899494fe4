/*
 * Draws a button whose outline is rounded on one side only and square on the other, as used for
 * one half of a pair of joined buttons. The constructor picks the side, and Init stores the
 * matching path builder in CreatePath. DrawRect calls that builder with the full bounds on every
 * draw, fills and strokes the path, then draws the label from the left padding.
 * IntrinsicContentSize gives auto layout the text size plus padding on each side.
 */
using System;
using CoreGraphics;
using AppKit;
using ElriLio.UIControls;
using MacUIControls;
using Mac.Common.UI.View.Studio;

namespace Mac.Common
{
	public class BBStyledHalfButton : ACustomButton
	{
		protected const float CornerRadius = 3.0f;
		protected const float LineWidth = 1.0f;

		protected const float PaddingHorizontal = 10.0f;
		protected const float PaddingVertical = 5.0f;
		/// <summary>
		/// Read only by Init, so changing it after construction does not change the outline.
		/// </summary>
		HalfButtonRoundedSide _roundedSide;

		public BBStyledHalfButton(HalfButtonRoundedSide roundedSide, IStyle style = null) : base(style)
		{
			_roundedSide = roundedSide;
			Init();
		}

		#region Properties

		/// <summary>
		/// DrawRect invokes this with no null check, so assigning null makes drawing throw.
		/// Assigning another builder replaces the outline.
		/// </summary>
		public Func<CGRect, CGPath> CreatePath
		{
			get;
			set;
		}

		public override CGSize IntrinsicContentSize
		{
			get
			{
				var size = Text.Size;
				// Padding is added on both sides; for example, text of 60 x 14 gives 80 x 24.
				return new CGSize((float)size.Width + PaddingHorizontal * 2, (float)size.Height + PaddingVertical * 2);
			}
		}

		#endregion

		#region CTor
		void Init()
		{
			// Any value other than Left selects the right-rounded outline.
			if(_roundedSide == HalfButtonRoundedSide.Left)
			{
				CreatePath = CreatePathRoundedLeft;
			}
			else
			{
				CreatePath = CreatePathRoundedRight;
			}
			// Turning off the autoresizing mask makes the button's size come from constraints and
			// IntrinsicContentSize.
			TranslatesAutoresizingMaskIntoConstraints = false;
		}
		#endregion

		#region ACustomButton Override Methods

		public override void DrawRect(CGRect dirtyRect)
		{
			var context = NSGraphicsContext.CurrentContext.CGContext;
			// The path is built from the whole bounds, so a partial redraw keeps the outline's
			// shape.
			var path = CreatePath(Bounds);
			context.AddPath(path);
			context.SetFillColor(BackgroundColor.CGColor);
			context.SetStrokeColor(ForegroundColor.CGColor);
			context.SetLineWidth(LineWidth);
			context.DrawPath(CGPathDrawingMode.FillStroke);
			var textSize = Text.Size;
			// The text starts at the left padding and is not centred horizontally.
			var x = (int)(Bounds.GetMinX() + PaddingHorizontal);
			// The extra 2 points shift the text down slightly, and the int cast truncates; for
			// example, height 24 and text 14 gives (24 - 14 - 2) / 2 = 4.
			var y = (int)((Bounds.Height - textSize.Height - 2 * 1) / 2);
			var textRect = new CGRect(new CGPoint(x, y), textSize);
			Text.DrawInRect(textRect);
		}

		#endregion

		#region Util Methods

		CGPath CreatePathRoundedLeft(CGRect size)
		{
			var radiusCorner = CornerRadius;
			var lineWidth = LineWidth;

			// The path is inset by half the line width because the stroke is centred on the path
			// and would otherwise be clipped at the bounds. For example, width 80 gives a far edge
			// at 79.5.
			var x = lineWidth / 2;
			var y = lineWidth / 2;

			var width = (float)(size.Width - (lineWidth / 2));
			var height = (float)(size.Height - (lineWidth / 2));

			var path = new CGPath();
			// Starts at (width, y) with square corners on the width side, arcs around centres
			// (x+r, height-r) and (x+r, y+r) on the x side, and closes back to the start.
			path.MoveToPoint(width, y);
			path.AddLineToPoint(width, height);
			path.AddLineToPoint(x + radiusCorner, height);
			path.AddArc(x + radiusCorner, height - radiusCorner, radiusCorner, (float)Math.PI / 2, (float)Math.PI, false);
			path.AddLineToPoint(x, y + radiusCorner);
			path.AddArc(x + radiusCorner, y + radiusCorner, radiusCorner, (float)Math.PI, (float)(Math.PI * (3.0 / 2.0)), false);
			path.CloseSubpath();
			return path;
		}

		CGPath CreatePathRoundedRight(CGRect size)
		{
			var radiusCorner = CornerRadius;
			var lineWidth = LineWidth;

			var x = lineWidth / 2;
			var y = lineWidth / 2;

			var width = (float)(size.Width - (lineWidth / 2));
			var height = (float)(size.Height - (lineWidth / 2));

			var path = new CGPath();
			// Mirrors the left builder: square corners on the x side, and arcs around (width-r,
			// y+r) and (width-r, height-r). The arc from 2π to π/2 with clockwise false sweeps a
			// quarter turn.
			path.MoveToPoint(x, y);
			path.AddLineToPoint(width - radiusCorner, y);
			path.AddArc(width - radiusCorner, y + radiusCorner, radiusCorner, (float)(Math.PI * (3.0 / 2.0)), (float)(Math.PI * 2), false);
			path.AddLineToPoint(width, height - radiusCorner);
			path.AddArc(width - radiusCorner, height - radiusCorner, radiusCorner, (float)(Math.PI * 2), (float)Math.PI / 2, false);
			path.AddLineToPoint(x, height);
			path.CloseSubpath();
			return path;
		}
		#endregion
	}
}
