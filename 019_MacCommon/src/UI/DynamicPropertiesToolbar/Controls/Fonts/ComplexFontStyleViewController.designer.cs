#pragma warning disable 1591

using Foundation;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Fonts
{
	partial class ComplexFontStyleViewController
	{
		[Outlet]
		ElriLio.UIControls.BBStyledTextLabel _alignmentLabel { get; set; }

		[Outlet]
		Mac.Common.InvertibleIconButton _boldButton { get; set; }

		[Outlet]
		Mac.Common.InvertibleIconButton _bottomAlignmentButton { get; set; }

		[Outlet]
		Mac.Common.InvertibleIconButton _centerHorizontalAlignmentButton { get; set; }

		[Outlet]
		Mac.Common.InvertibleIconButton _centerVerticalAlignmentButton { get; set; }

		[Outlet]
		ElriLio.UIControls.BBStyledTextLabel _fontStyleLabel { get; set; }

		[Outlet]
		Mac.Common.InvertibleIconButton _italicButton { get; set; }

		[Outlet]
		Mac.Common.InvertibleIconButton _leftAlignmentButton { get; set; }

		[Outlet]
		AppKit.NSStackView _lineSpaceStackView { get; set; }

		[Outlet]
		ElriLio.UIControls.BBStyledTextField _lineSpaceField { get; set; }

		[Outlet]
		ElriLio.UIControls.BBStyledTextLabel _lineSpaceLabel { get; set; }

		[Outlet]
		ElriLio.UIControls.BBStyledStepper _lineSpaceStepper { get; set; }

		[Outlet]
		AppKit.NSStackView _marginStackView { get; set; }

		[Outlet]
		ElriLio.UIControls.BBStyledTextField _marginField { get; set; }

		[Outlet]
		ElriLio.UIControls.BBStyledTextLabel _marginLabel { get; set; }

		[Outlet]
		ElriLio.UIControls.BBStyledStepper _marginStepper { get; set; }

		[Outlet]
		Mac.Common.InvertibleIconButton _rightAlignmentButton { get; set; }

		[Outlet]
		Mac.Common.InvertibleIconButton _strikethroughButton { get; set; }

		[Outlet]
		Mac.Common.InvertibleIconButton _subscriptButton { get; set; }

		[Outlet]
		Mac.Common.InvertibleIconButton _superscriptButton { get; set; }

		[Outlet]
		Mac.Common.InvertibleIconButton _topAlignmentButton { get; set; }

		[Outlet]
		Mac.Common.InvertibleIconButton _underlineButton { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (_alignmentLabel != null) {
				_alignmentLabel.Dispose ();
				_alignmentLabel = null;
			}

			if (_boldButton != null) {
				_boldButton.Dispose ();
				_boldButton = null;
			}

			if (_bottomAlignmentButton != null) {
				_bottomAlignmentButton.Dispose ();
				_bottomAlignmentButton = null;
			}

			if (_centerHorizontalAlignmentButton != null) {
				_centerHorizontalAlignmentButton.Dispose ();
				_centerHorizontalAlignmentButton = null;
			}

			if (_centerVerticalAlignmentButton != null) {
				_centerVerticalAlignmentButton.Dispose ();
				_centerVerticalAlignmentButton = null;
			}

			if (_fontStyleLabel != null) {
				_fontStyleLabel.Dispose ();
				_fontStyleLabel = null;
			}

			if (_italicButton != null) {
				_italicButton.Dispose ();
				_italicButton = null;
			}

			if (_leftAlignmentButton != null) {
				_leftAlignmentButton.Dispose ();
				_leftAlignmentButton = null;
			}

			if (_lineSpaceStackView != null) {
				_lineSpaceStackView.Dispose ();
				_lineSpaceStackView = null;
			}

			if (_lineSpaceField != null) {
				_lineSpaceField.Dispose ();
				_lineSpaceField = null;
			}

			if (_lineSpaceLabel != null) {
				_lineSpaceLabel.Dispose ();
				_lineSpaceLabel = null;
			}

			if (_lineSpaceStepper != null) {
				_lineSpaceStepper.Dispose ();
				_lineSpaceStepper = null;
			}

			if (_marginStackView != null) {
				_marginStackView.Dispose ();
				_marginStackView = null;
			}

			if (_marginField != null) {
				_marginField.Dispose ();
				_marginField = null;
			}

			if (_marginLabel != null) {
				_marginLabel.Dispose ();
				_marginLabel = null;
			}

			if (_marginStepper != null) {
				_marginStepper.Dispose ();
				_marginStepper = null;
			}

			if (_rightAlignmentButton != null) {
				_rightAlignmentButton.Dispose ();
				_rightAlignmentButton = null;
			}

			if (_strikethroughButton != null) {
				_strikethroughButton.Dispose ();
				_strikethroughButton = null;
			}

			if (_subscriptButton != null) {
				_subscriptButton.Dispose ();
				_subscriptButton = null;
			}

			if (_superscriptButton != null) {
				_superscriptButton.Dispose ();
				_superscriptButton = null;
			}

			if (_topAlignmentButton != null) {
				_topAlignmentButton.Dispose ();
				_topAlignmentButton = null;
			}

			if (_underlineButton != null) {
				_underlineButton.Dispose ();
				_underlineButton = null;
			}
		}
	}
}
#pragma warning restore 1591
