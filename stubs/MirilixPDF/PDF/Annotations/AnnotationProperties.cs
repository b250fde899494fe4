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

		// The sets the kinds report, named after the properties the program's Properties view model for a kind lists
		// (the names it gives SupportProperty): Color and Opacity; LineWidth and Style; Highlight is the blend mode; Size and
		// Invert are the cloud's; LineStart, LineEnd and their scales; Font, FontSize, TextColor and FontStyle the rich text's.
		internal const AnnotationPropertyEnu Colour = AnnotationPropertyEnu.Color | AnnotationPropertyEnu.Opacity;
		internal const AnnotationPropertyEnu Stroke = Colour | AnnotationPropertyEnu.LineWidth | AnnotationPropertyEnu.LineStyle | AnnotationPropertyEnu.Line_Style;
		internal const AnnotationPropertyEnu Ends = AnnotationPropertyEnu.LineStart | AnnotationPropertyEnu.Line_Start | AnnotationPropertyEnu.Line_Start_Scale
			| AnnotationPropertyEnu.LineEnd | AnnotationPropertyEnu.Line_End | AnnotationPropertyEnu.Line_End_Scale;
		internal const AnnotationPropertyEnu Text = AnnotationPropertyEnu.RichText | AnnotationPropertyEnu.Font_Size | AnnotationPropertyEnu.FontColor | AnnotationPropertyEnu.RichTextStyle;
		/// <summary>A line, an arrow, a polyline: Color, FillColor, Highlight, Opacity, LineWidth, Style and the line's ends.</summary>
		internal const AnnotationPropertyEnu Line = Stroke | AnnotationPropertyEnu.FillColor | AnnotationPropertyEnu.BlendMode | Ends;
		/// <summary>A rectangle, an ellipse, an arc, a polygon: Color, FillColor, Highlight, Opacity, FillOpacity, LineWidth, Style, Size, Invert.</summary>
		internal const AnnotationPropertyEnu Shape = Stroke | AnnotationPropertyEnu.FillColor | AnnotationPropertyEnu.BlendMode | AnnotationPropertyEnu.FillOpacity
			| AnnotationPropertyEnu.CloudStyle | AnnotationPropertyEnu.CloudSize | AnnotationPropertyEnu.InvertCloud;
		/// <summary>A measurement's caption and its text.</summary>
		internal const AnnotationPropertyEnu Caption = AnnotationPropertyEnu.ShowCaption | Text;
		/// <summary>A text box: Color, FillColor, Opacity, FillOpacity, LineWidth, Style, Shape, its text, AutoFontSize, LineSpace, Margin.</summary>
		internal const AnnotationPropertyEnu TextBox = Stroke | AnnotationPropertyEnu.FillColor | AnnotationPropertyEnu.FillOpacity | AnnotationPropertyEnu.Shape | Text
			| AnnotationPropertyEnu.AutoSizeFont | AnnotationPropertyEnu.LineSpace | AnnotationPropertyEnu.Margin;
	}
}
