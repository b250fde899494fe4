/*
 * Declares marker interfaces that all extend IAppearancePropertiesModel and add no members, so any
 * of them can stand wherever the shared appearance model is expected while still being a type of
 * its own.
 */
namespace Mirilix.Tabs.Properties
{
	/// <summary>
	/// Model of the appearance panel of a single annotation; the per-type models below only give
	/// each kind of markup its own model type.
	/// </summary>
	public interface IAnnotationModel : IAppearancePropertiesModel
	{
	}

	/// <summary>
	/// These per-kind interfaces only let code tell annotation kinds apart by type. Arc, Arrow,
	/// Highlight, Polygon and Polyline have view-model interfaces in the panel view models but no
	/// model interface here, and the generic IAnnotationModel has no per-kind view-model peer.
	/// </summary>
	public interface IAnnotationAngleModel : IAppearancePropertiesModel
	{
	}

	public interface IAnnotationAreaMeasureModel : IAppearancePropertiesModel
	{
	}

	public interface IAnnotationBRXStampModel : IAppearancePropertiesModel
	{
	}

	public interface IAnnotationCaretModel : IAppearancePropertiesModel
	{
	}

	public interface IAnnotationCircleModel : IAppearancePropertiesModel
	{
	}

	public interface IAnnotationCountModel : IAppearancePropertiesModel
	{
	}

	public interface IAnnotationDiameterModel : IAppearancePropertiesModel
	{
	}

	public interface IAnnotationDimensionModel : IAppearancePropertiesModel
	{
	}

	public interface IAnnotationFileAttachmentModel : IAppearancePropertiesModel
	{
	}

	public interface IAnnotationHyperlinkModel : IAppearancePropertiesModel
	{
	}

	public interface IAnnotationLengthModel : IAppearancePropertiesModel
	{
	}

	public interface IAnnotationLineModel : IAppearancePropertiesModel
	{
	}

	public interface IAnnotationPerimeterMeasureModel : IAppearancePropertiesModel
	{
	}

	public interface IAnnotationRadiusModel : IAppearancePropertiesModel
	{
	}

	public interface IAnnotationRectangleModel : IAppearancePropertiesModel
	{
	}

	public interface IAnnotationStrikeOutModel : IAppearancePropertiesModel
	{
	}

	public interface IAnnotationTextHighlightModel : IAppearancePropertiesModel
	{
	}

	public interface IAnnotationTextUnderlineModel : IAppearancePropertiesModel
	{
	}

	public interface IAnnotationVolumeModel : IAppearancePropertiesModel
	{
	}
}
