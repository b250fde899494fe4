/*
 * Asks for a layer name in one text field and passes the entered text to the callback given at
 * construction when OK is pressed. Only the leading label takes space, sized to its measured text.
 */
using System;
using AppKit;
using CoreGraphics;
using MacUIControls;
using Mirilix.Apple.Resources;
using System.Collections.Generic;

namespace Mac.Common
{
	public class AddBlankLayerDialog : TextInputDialog
	{
		Action<string> _completion;

		public AddBlankLayerDialog (Action<string> pCompletion) : base (Resources.StrAddLayer)
		{
			LeadingLabel.StringValue = Resources.StrLayerColon;
			TrailingLabel.StringValue = string.Empty;
			DefaultButtonCell = OKButton.Cell;

			_completion = pCompletion;
		}

		protected override int LeadingLabelWidth
		{ 
			get 
			{
				var columnTexts = new List<string> { Resources.StrLayerColon };
				return TextRenderingUtilities.MeasureMaximumTextWidth(columnTexts) + 10;    // 10 pixels extra padding, because it's easier than doing max(width, textWidth + 10)
			}
		}

		protected override int TrailingLabelWidth
		{ 
			get { return 0; } 
		}

		public async override void OkPressed ()
		{
			// The callback runs before the base OK handling and may receive an empty string.
			_completion(InputTextField.StringValue);
			base.OkPressed();
		}

		protected override bool HasCancelButton
		{
			get { return true; }
		}
	}
}
