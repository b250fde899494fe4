/*
 * View contract for measurement settings. Scale, units, precision, depth and label values are
 * exchanged as strings, and options as booleans. Tool methods clear, refresh and reselect the
 * measurement tools, and SetPrecisionItems fills the precision choices.
 */
using Mirilix.PDF.Measurement;

namespace PlatformCommon
{
	public interface IMeasurementsView
	{
		//Property UI accessors.
		bool StoreScaleInPage 		{ get; set; }
		bool SnapOrthogonal 		{ get; set; }
		bool MakeAnnotation 		{ get; set; }
		string BaseScale 			{ get; set; }
		string TargetScale 			{ get; set; }
		string BaseUnits 			{ get; set; }
		string TargetUnits 			{ get; set; }
		string Precision 			{ get; set; }
		string Depth 				{ get; set; }
		string DepthUnits 			{ get; set; }
		string YScale 				{ get; set; }
		/// <summary>
		/// YScale has a hidden flag instead of an Enabled flag.
		/// </summary>
		bool YScaleHidden { get; set; }
		string AnnotationScale 		{ get; set; }
		string Subject 				{ get; set; }
		string Label 				{ get; set; }

		/// <summary>
		/// Not every value above has an Enabled flag here (AnnotationScale, Subject and Label have
		/// none), while ClearViewports, Recalculate and Calibrate have a flag but no value.
		/// </summary>
		bool StoreScaleInPageEnabled { get; set; }
		bool MakeAnnotationEnabled { get; set; }
		bool ClearViewportsEnabled { get; set; }
		bool BaseScaleEnabled { get; set; }
		bool TargetScaleEnabled { get; set; }
		bool BaseUnitsEnabled { get; set; }
		bool TargetUnitsEnabled { get; set; }
		bool PrecisionEnabled { get; set; }
		bool RecalculateEnabled { get; set; }
		bool CalibrateEnabled { get; set; }
		bool DepthEnabled { get; set; }
		bool DepthUnitsEnabled { get; set; }

		void ClearToolSelection();
		/// <summary>
		/// Takes separate flags for the measurement tools and for the count tool.
		/// </summary>
		void RefreshMeasurementTools(bool pEnabled, bool pCountEnabled);
		void RefreshMeasurementToolsSelection();
		void SetPrecisionItems(APrecision[] pItems);
	}
}
