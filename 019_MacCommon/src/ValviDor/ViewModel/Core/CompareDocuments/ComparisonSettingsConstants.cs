using ValviDor.Model.Core.Interfaces;

namespace ValviDor.ViewModel.Core.CompareDocuments
{
	/// <summary>
	/// The built-in compare-documents presets and the defaults a saved preset falls back to.
	/// </summary>
	public static class ComparisonSettingsConstants
	{
		public static class DefaultValue
		{
			public static class Printed
			{
				public const string NAME = "Printed";
			}

			public static class PrintedDifferent
			{
				public const string NAME = "Printed Different";
			}

			public static class Scan
			{
				public const string NAME = "Scan";
			}

			/// <summary>
			/// Red (0xRRGGBB), for the outline and the fill of the difference markups.
			/// </summary>
			public const int MARKUP_COLOR = 0xFF0000;
			public const int MARKUP_FILL_COLOR = 0xFF0000;
			public const string MARKUP_SUBJECT = "Compare";
			public const string FILE_SUFFIX = "_compare";
		}

		public static IComparisonSettingsModel CreatePrinted(string pCustomSavePath)
		{
			return Create(DefaultValue.Printed.NAME, pCustomSavePath);
		}

		public static IComparisonSettingsModel CreatePrintedDifferent(string pCustomSavePath)
		{
			return Create(DefaultValue.PrintedDifferent.NAME, pCustomSavePath);
		}

		public static IComparisonSettingsModel CreateScanned(string pCustomSavePath)
		{
			return Create(DefaultValue.Scan.NAME, pCustomSavePath);
		}

		/// <summary>
		/// A preset with the values a saved preset takes for the entries it lacks.
		/// </summary>
		private static IComparisonSettingsModel Create(string pName, string pCustomSavePath)
		{
			return new ComparisonSettingsModel
			{
				Name = pName,
				GridSize = 0.25f,
				Sensitivity = 64,
				DensityThreshold = 2,
				CompareAutoAlign = false,
				CompareOffsetX = 0f,
				CompareOffsetY = 0f,
				ProxDetect = 1,
				Dpi = 72,
				RenderMarkups = false,
				MarginIgnore = 4.5f,
				MarkupColorInt = DefaultValue.MARKUP_COLOR,
				MarkupFillColorInt = DefaultValue.MARKUP_FILL_COLOR,
				MarkupOpacity = 40,
				MarkupWidth = 1f,
				MarkupCloud = true,
				MarkupLock = true,
				MarkupSubject = DefaultValue.MARKUP_SUBJECT,
				MarkupApplyInt = 1,
				UseCustomSavePath = true,
				CustomSavePath = pCustomSavePath,
				FileSuffix = DefaultValue.FILE_SUFFIX
			};
		}
	}
}
