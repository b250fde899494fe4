/*
 * Declares what an annotation property panel needs. It gets the active document context and the
 * selected annotations. It reads or writes each property, grouped into appearance, text, layout
 * and general. Nothing here holds state: an implementation backs every property with the
 * annotations behind ActiveAnnotations. UpdateAnnotation picks the property to change by an
 * AnnotationPropertyEnu value and takes the new value boxed as object, together with a refresh
 * flag.
 */
using System.Collections.Generic;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Fonts.Cache.FontItem;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.PDF.PDFGraphics.Line;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Core.Application.Annotations
{
	/// <summary>
	/// Reads and sets the properties of the active annotation(s). A getter gives the active
	/// annotation's value (null or the default when there is none); a setter changes every active
	/// annotation in one batch.
	/// </summary>
	public interface IAnnotationPropertyProvider
	{
		IDocumentContextCore ActiveDocumentContext { get; }
		/// <summary>
		/// ActiveAnnotations is the whole selection a setter changes; ActiveAnnotation is the
		/// single annotation a getter reads from.
		/// </summary>
		List<Annotation> ActiveAnnotations { get; }
		Annotation ActiveAnnotation { get; }

		void DoViewRefresh();
		bool ReplySelected();
		/// <summary>
		/// Changes one property named by an enum value instead of through its setter. pValue
		/// arrives as object, so its type is not checked at compile time.
		/// </summary>
		void UpdateAnnotation(bool pRefresh, AnnotationPropertyEnu pProperty, object pValue);

		#region Appearance
		bool Visible { get; set; }
		/// <summary>
		/// Nullable types let a getter answer null when there is no active annotation; non-nullable
		/// ones such as Visible, LineStartScale or FontSize can only fall back to a default.
		/// </summary>
		BBColor? Color { get; set; }
		BBColor? ColorFill { get; set; }
		BBColor? LineEndFillColor { get; set; }
		bool BlendMode { get; set; }
		float? Opacity { get; set; }
		float? OpacityFill { get; set; }
		float? LineWidth { get; set; }
		ALineStyle LineStyle { get; set; }
		ALineStyle HyperlinkStyle { get; set; }
		float? LineStyleCloudSize { get; set; }
		bool InvertCloud { get; set; }
		Annotation.LineEndEnum LineStart { get; set; }
		Annotation.LineEndEnum LineEnd { get; set; }
		float LineStartScale { get; set; }
		float LineEndScale { get; set; }
		AnnotationFreeText.FreeTextShapeEnu TextShape { get; set; }
		AnnotationUnderline.UnderlineModeEnum UnderlineStyle { get; set; }
		string Icon { get; set; }
		ValviDor.Model.Core.Enums.Annotations.NoteIconEnum NoteIcon { get; set; }
		MeasureCountStyleEnum CountStyle { get; set; }
		float CountScale { get; set; }
		bool ShowCaption { get; set; }
		uint MeasurementTypes { get; set; }
		bool ShowCaptionLeaderLine { get; set; }
		bool ShowAllMeasurements { get; set; }
		bool ShowCentroid { get; set; }
		#endregion

		#region Text
		AFontItem FontItem { get; set; }
		int FontSize { get; set; }
		BBColor? ColorFont { get; set; }
		bool AutoSizeFont { get; set; }
		float LineSpace { get; set; }
		float Margin { get; set; }
		Annotation.JustificationEnu FontAlignment { get; set; }
		PDFRichText.VJustificationEnu FontVAlignment { get; set; }
		bool Bold { get; set; }
		bool Italic { get; set; }
		bool FontUnderline { get; set; }
		bool FontStrikeThrough { get; set; }
		bool FontSuperscript { get; set; }
		bool FontSubscript { get; set; }
		#endregion

		#region Layout
		/// <summary>
		/// Location and size are nullable like the appearance values, but the end points X1/Y1 and
		/// X2/Y2 and LayoutLength are plain floats and have no null for "none".
		/// </summary>
		float? LayoutLocationX { get; set; }
		float? LayoutLocationY { get; set; }
		float LayoutLocationX1 { get; set; }
		float LayoutLocationY1 { get; set; }
		float LayoutLocationX2 { get; set; }
		float LayoutLocationY2 { get; set; }
		float? LayoutSizeWidth { get; set; }
		float? LayoutSizeHeight { get; set; }
		float LayoutLength { get; set; }
		float? Rotation { get; set; }
		#endregion

		#region General
		string Author { get; set; }
		string Subject { get; set; }
		string Label { get; set; }
		ValviDor.Model.Core.Interfaces.DocumentModels.Layers.ILayerModel Layer { get; set; }
		string Comments { get; set; }
		bool Lock { get; set; }
		#endregion
	}
}
