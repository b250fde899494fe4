using System;
using Mirilix.Types.Core.Enums;
using ValviDor.Model.Core.Interfaces;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.Printing
{
	/// <summary>
	/// Lays a page on the paper as the print settings say. The page is turned by the chosen
	/// rotation first (a quarter turn swaps its width and height), then scaled: to fit the paper,
	/// to fit it but never above full size, to fill it (the page may run over one pair of edges),
	/// or by the custom percent. It is then centred on the paper, or moved by the custom offset.
	/// A custom value that is not valid counts as its last valid value.
	/// </summary>
	public class PrintPageAdjuster : IPrintPageAdjuster
	{
		private readonly IAppUnitConverter _converter;

		public PrintPageAdjuster(IAppUnitConverter pConverter)
		{
			_converter = pConverter;
		}

		public PrintPageMetrics GetAdjustedPrintPageMetrics(IPrintConfigurationViewModel pConfig, float pInputWidth, float pInputHeight, float pPageWidth, float pPageHeight)
		{
			int rotation = pConfig.SelectedPrintRotation is int ? (int)pConfig.SelectedPrintRotation : 0;
			bool quarterTurn = rotation % 180 != 0;
			float width = quarterTurn ? pInputHeight : pInputWidth;
			float height = quarterTurn ? pInputWidth : pInputHeight;

			float fit = Math.Min(pPageWidth / width, pPageHeight / height);
			float scale;
			switch (pConfig.PrintScaleType)
			{
				case PrintScaleTypes.ReduceToPaper:
					scale = Math.Min(1f, fit);
					break;
				case PrintScaleTypes.FillPaper:
					scale = Math.Max(pPageWidth / width, pPageHeight / height);
					break;
				case PrintScaleTypes.Custom:
					scale = ValueOf(pConfig.Scale) / 100f;
					break;
				default:
					scale = fit;
					break;
			}

			var metrics = new PrintPageMetrics { Scale = scale, Rotation = rotation };
			if (pConfig.PrintAlignmentType == PrintAlignmentTypes.Custom)
			{
				metrics.XTranslation = _converter.ConvertUnitsToPoints(ValueOf(pConfig.X));
				metrics.YTranslation = _converter.ConvertUnitsToPoints(ValueOf(pConfig.Y));
			}
			else
			{
				metrics.XTranslation = (pPageWidth - width * scale) / 2f;
				metrics.YTranslation = (pPageHeight - height * scale) / 2f;
			}
			return metrics;
		}

		private static float ValueOf(IValidatedText pText)
		{
			var number = pText as ValidatedFloatText;
			if (number != null)
				return number.Value;
			float value;
			return float.TryParse(pText.Text, out value) ? value : 0f;
		}
	}
}
