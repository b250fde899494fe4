/*
 * Pairs a bold caption label with a value label in one stack, with a custom spacing of 4 after the
 * caption.
 */
using AppKit;
using ElriLio.UIControls;
using ElriLio.UIControls.Decorators;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls
{
	public class LabeledTextControl : DynamicStackView
	{
		public BBStyledTextLabel LabelView { get; }

		public BBStyledTextLabel TextView { get; }

		public LabeledTextControl()
		{
			LabelView = new BBStyledTextLabel();
			// Wraps the existing style to add bold, then applies it in the normal state so the
			// bold font shows at once.
			LabelView.Style = new FontStyleDecorator(LabelView.Style, NSFontTraitMask.Bold);
			LabelView.Style.ApplyState(UIStateEnum.Normal, LabelView);

			AddArrangedSubview(LabelView);
			SetCustomSpacing(4, LabelView);

			TextView = new BBStyledTextLabel();
			AddArrangedSubview(TextView);
		}
	}
}
