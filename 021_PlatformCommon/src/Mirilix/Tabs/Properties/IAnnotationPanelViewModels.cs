/*
 * Declares one empty interface per annotation kind, each extending IAppearancePropertiesViewModel.
 * Every panel view model is therefore usable through the shared interface yet distinguishable by
 * its own type.
 */
namespace Mirilix.Tabs.Properties
{
	/// <summary>
	/// View models of the per-type appearance panels; each only gives its kind of markup its own
	/// view model type.
	/// </summary>
	public interface IAnnotationAngleViewModel : IAppearancePropertiesViewModel
	{
	}

	/// <summary>
	/// Arc, Arrow, Highlight, Polygon and Polyline have view-model interfaces without a matching
	/// panel-model interface. A new kind needs a declaration in each file where a distinct type is
	/// wanted, because the two sets are kept by hand.
	/// </summary>
	public interface IAnnotationArcViewModel : IAppearancePropertiesViewModel
	{
	}

	public interface IAnnotationAreaMeasureViewModel : IAppearancePropertiesViewModel
	{
	}

	public interface IAnnotationArrowViewModel : IAppearancePropertiesViewModel
	{
	}

	public interface IAnnotationBRXStampViewModel : IAppearancePropertiesViewModel
	{
	}

	public interface IAnnotationCaretViewModel : IAppearancePropertiesViewModel
	{
	}

	public interface IAnnotationCircleViewModel : IAppearancePropertiesViewModel
	{
	}

	public interface IAnnotationCountViewModel : IAppearancePropertiesViewModel
	{
	}

	public interface IAnnotationDiameterViewModel : IAppearancePropertiesViewModel
	{
	}

	public interface IAnnotationDimensionViewModel : IAppearancePropertiesViewModel
	{
	}

	public interface IAnnotationFileAttachmentViewModel : IAppearancePropertiesViewModel
	{
	}

	/// <summary>
	/// IAnnotationHighlightViewModel and IAnnotationTextHighlightViewModel are unrelated types, so
	/// a type test for one never matches the other.
	/// </summary>
	public interface IAnnotationHighlightViewModel : IAppearancePropertiesViewModel
	{
	}

	public interface IAnnotationHyperlinkViewModel : IAppearancePropertiesViewModel
	{
	}

	public interface IAnnotationLengthViewModel : IAppearancePropertiesViewModel
	{
	}

	public interface IAnnotationLineViewModel : IAppearancePropertiesViewModel
	{
	}

	public interface IAnnotationPerimeterMeasureViewModel : IAppearancePropertiesViewModel
	{
	}

	public interface IAnnotationPolygonViewModel : IAppearancePropertiesViewModel
	{
	}

	public interface IAnnotationPolylineViewModel : IAppearancePropertiesViewModel
	{
	}

	public interface IAnnotationRadiusViewModel : IAppearancePropertiesViewModel
	{
	}

	public interface IAnnotationRectangleViewModel : IAppearancePropertiesViewModel
	{
	}

	public interface IAnnotationStrikeOutViewModel : IAppearancePropertiesViewModel
	{
	}

	public interface IAnnotationTextHighlightViewModel : IAppearancePropertiesViewModel
	{
	}

	public interface IAnnotationTextUnderlineViewModel : IAppearancePropertiesViewModel
	{
	}

	public interface IAnnotationVolumeViewModel : IAppearancePropertiesViewModel
	{
	}
}
