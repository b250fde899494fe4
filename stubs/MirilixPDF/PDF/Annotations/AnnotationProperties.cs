// Stand-in for the PDF engine: AnnotationProperties and AnnotationSupportedProperties, named sets of an annotation's supported properties.
namespace Mirilix.PDF.Annotations
{
	/// <summary>The code shows no value for these: SupportsInteriorColor is taken as the fill colour property, since a
	/// PDF annotation's interior colour is its fill; callers only test it against an annotation's SupportedProperties.</summary>
	public static partial class AnnotationProperties
	{
		public const AnnotationPropertyEnu SupportsInteriorColor = AnnotationPropertyEnu.FillColor;
	}

	/// <summary>The supported properties callers test by name: the annotation property of the same name.</summary>
	public static partial class AnnotationSupportedProperties
	{
		public const AnnotationPropertyEnu LayoutLocation = AnnotationPropertyEnu.LayoutLocation;
		public const AnnotationPropertyEnu LayoutSize = AnnotationPropertyEnu.LayoutSize;
	}
}
