/*
 * One-point separator line, horizontal or vertical, drawn by a custom NSBox and colored from its
 * style's foreground color. Frame is reduced once at init, and BorderRect at every read, to a
 * 1-point strip through the middle of the given rect. A view created from a native handle or a
 * coder gets its orientation from whether its frame is taller than wide. A color theme change
 * reapplies the Normal state.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using System;

namespace ElriLio.UIControls
{
	[Register("BBStyledSeparator")]
	public class BBStyledSeparator : NSBox, IStyledView
	{
		public BBStyledSeparator(Orientation pSeparatorOrientation = Orientation.Horizontal)
		{
			Init(DefaultStyleSingleton.DefaultStyles.DefaultSeparatorStyle, pSeparatorOrientation);
		}

		public BBStyledSeparator(IStyle pSeparatorStyle)
		{
			Init(pSeparatorStyle, Orientation.Horizontal);
		}

		public BBStyledSeparator(IntPtr pIntPtr) : base(pIntPtr)
		{
			Init(DefaultStyleSingleton.DefaultStyles.DefaultSeparatorStyle, GetOrientationFromBaseFrame());
		}

		[Export("initWithCoder:")]
		public BBStyledSeparator(NSCoder pCoder) : base(pCoder)
		{
			Init(DefaultStyleSingleton.DefaultStyles.DefaultSeparatorStyle, GetOrientationFromBaseFrame());
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				DefaultColors.Singleton.ColorThemeChanged -= HandleColorChanged;
			}
			base.Dispose(disposing);
		}

		private void Init(IStyle pSeparatorFieldStyle, Orientation pSeparatorOrientation)
		{
			SeparatorOrientation = pSeparatorOrientation;
			// Set on base because the BoxType override below ignores assignments.
			base.BoxType = NSBoxType.NSBoxCustom;
			BorderType = NSBorderType.LineBorder;
			TranslatesAutoresizingMaskIntoConstraints = false;
			// SeparatorOrientation must already be set, since GetFrameRectForOrientation reads it.
			Frame = GetFrameRectForOrientation(Frame);

            DefaultColors.Singleton.ColorThemeChanged += HandleColorChanged;

            Style = pSeparatorFieldStyle;
			Style.ApplyState(UIStateEnum.Normal, this);
		}

		#region Public properties

		/// <summary>
		/// Always reports Custom and drops any assignment, so nothing can switch the box away from
		/// the custom type.
		/// </summary>
		public override NSBoxType BoxType
		{
			get { return NSBoxType.NSBoxCustom; }
			set { return; }
		}

		public Orientation SeparatorOrientation { get; private set; }

		public IStyle Style { get; set; }

        public NSView View
        {
            get { return this; }
        }

		#endregion

		public override CGRect BorderRect
		{
			get { return GetFrameRectForOrientation(base.BorderRect); }
        }

        private CGRect GetFrameRectForOrientation(CGRect pBaseRect)
        {
            var orientation = SeparatorOrientation;

            if (orientation == Orientation.Vertical)
            {
                // Example: the vertical case turns (0, 0, 10, 40) into (5, 0, 1, 40); Floor keeps
                // the line on a whole point.
                return new CGRect(new CGPoint(Math.Floor(pBaseRect.GetMidX()), pBaseRect.Y), new CGSize(1, pBaseRect.Height));
            }
            else
            {
                // Example: (0, 0, 100, 9) has a midY of 4.5, floored to 4, which gives (0, 4, 100,
                // 1).
                var midY = Math.Floor(pBaseRect.GetMidY());
                return new CGRect(new CGPoint(pBaseRect.X, midY), new CGSize(pBaseRect.Width, 1));
            }
        }

        public void SetState(UIState pState)
		{
			BorderColor = pState.ForegroundColor();
			// Marks the box for redraw so the new color appears.
			NeedsDisplay = true;
		}

        private void HandleColorChanged(object sender, EventArgs e)
        {
            Style.ApplyState(UIStateEnum.Normal, this);
        }

		private Orientation GetOrientationFromBaseFrame()
		{
			// A square frame counts as horizontal.
			if (Frame.Height > Frame.Width)
			{
				return Orientation.Vertical;
			}
			else
			{
				return Orientation.Horizontal;
			}
		}
	}
}
