using System.ComponentModel;

namespace ValviDor.Model.Core.Interfaces
{
	/// <summary>
	/// One named set of compare-documents settings: how the pages are rendered and compared, how
	/// the differences are marked up, and where the result is saved.
	/// </summary>
	public interface IComparisonSettingsModel : INotifyPropertyChanged
	{
		string Name { get; set; }

		float GridSize { get; set; }
		int Sensitivity { get; set; }
		int DensityThreshold { get; set; }
		bool CompareAutoAlign { get; set; }
		float CompareOffsetX { get; set; }
		float CompareOffsetY { get; set; }
		int ProxDetect { get; set; }
		int Dpi { get; set; }
		bool RenderMarkups { get; set; }
		float MarginIgnore { get; set; }

		int MarkupColorInt { get; set; }
		int MarkupFillColorInt { get; set; }
		int MarkupOpacity { get; set; }
		float MarkupWidth { get; set; }
		bool MarkupCloud { get; set; }
		bool MarkupLock { get; set; }
		string MarkupSubject { get; set; }
		int MarkupApplyInt { get; set; }

		bool UseCustomSavePath { get; set; }
		string CustomSavePath { get; set; }
		string FileSuffix { get; set; }
	}
}
