using Mirilix.Framework.Views;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Rendering;
using CoreGraphics;
using AppKit;
using Foundation;
using Mirilix.PDF.PDFGraphics;

namespace PlatformCommon
{
	/// <summary>
	/// A column which represents the color tool to be displayed in a markup list 
	/// </summary>
	public class ColorColumn : AMarkupColumn
	{
        /// <summary>
        /// Side of the square colour chip in points. It is also used to centre the chip.
        /// </summary>
        public const int COLOR_SIZE = 12;

        /// <summary>
		/// Create a column to display a color chip
		/// </summary>
		/// <param name="pName">Name of the column</param>
		/// <param name="pWidth">Width of the column in the table view</param>
		/// <param name="pVisible">Visibility of the column in the table view</param>
        public ColorColumn (string pName, string pSerializationKey, int pWidth, bool pVisible) :
		base (pName, pSerializationKey, pWidth, pVisible, MarkupListColumnType.Color)
        {
        }

        /// <summary>
        /// Color columns do not draw as text
        /// </summary>
        public override bool DrawsText
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the hex value of the RBG of the stroke color of the annotation
        /// </summary>
        /// <param name="pAnnotation">holds the color of an annotation</param>
        /// <returns>the string representation of the RGB hex</returns>
        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            BBColor color = pAnnotation.Annotation.FilterColor;
            // Example: an RGB of 255, 128, 0 gives "#FF8000". Alpha is ignored, so colours that
            // differ only in alpha sort and filter the same.
            return "#"+color.R.ToString("X2")+color.G.ToString("X2")+color.B.ToString("X2");
        }

        /// <summary>
        /// Drawing method for the color column
        /// </summary>
        public override void Draw(APDFGraphics pGraphics, IAnnotationNode pAnnotation, BBRectangleF pRect, bool pDrawImage)
        {
            if (pAnnotation.ShouldDraw)
            {
                DrawColumnImage(pGraphics, pRect, pAnnotation, pDrawImage);
                pGraphics.PushGS(GSCloneEnum.Default);
                var drawingRect = GetDrawingRect(new BBRectangleF(0, 0, Width, 0), pDrawImage);
                // Centres the chip within the column width. Example: width 50 with no image gives
                // (50 - 12) / 2 = 19 points.
                pGraphics.TranslateTransform((drawingRect.Width - COLOR_SIZE) / 2, 0);
                DrawColorRect(pGraphics, pAnnotation.Annotation, GetDrawingRect(pRect, pDrawImage));
                pGraphics.PopGS();
            }
        }

        /// <summary>
        /// Drawing method for the header of the column
        /// </summary>
        /// <param name="pNumber">Number to draw</param>
        public override void DrawHeader(APDFGraphics pGraphics, IAnnotationNode pAnnotation, BBRectangleF pRect, string pNumber)
        {
            pGraphics.PushGS(GSCloneEnum.Default);

            pGraphics.TranslateTransform(0, (pRect.Height - COLOR_SIZE) / 2);
            DrawColorRect(pGraphics, pAnnotation.Annotation, pRect);
            pGraphics.PopGS();
            var colorWidth = 22;
            DrawHeaderText(pGraphics, new BBRectangleF(colorWidth, pRect.Y, pRect.Width - colorWidth, pRect.Height), pNumber);
        }

        /// <summary>
        /// Draws the color rect
        /// </summary>
        /// <param name="pGraphics">The graphics object</param>
        /// <param name="pAnnotation">The annotation to pull the color from</param>
        /// <param name="pRect">The place to draw the color</param>
        private void DrawColorRect(APDFGraphics pGraphics, AnnotationMarkup pAnnotation, BBRectangleF pRect)
        {
            BBColor color;
            // When the session state history colour is set, the chip shows Color. Otherwise it
            // shows FilterColor, the same value used for the text, sort and filter.
            if (pAnnotation.HasSessionStateHistoryColor)
            {
                color = pAnnotation.Color;
            }
            else
            {
                color = pAnnotation.FilterColor;
            }
            
            pGraphics.FillColor = color;
            // The chip is always COLOR_SIZE square at the rect's origin, whatever the rect's size.
            BBRectangleF rect = new BBRectangleF(pRect.X, pRect.Y, COLOR_SIZE, COLOR_SIZE);
            pGraphics.FillRectangle(rect);
        }

        /// <summary>
        /// Set the value of the format annotation
        /// </summary>
        protected override void EditValue(IAnnotationNode pAnnotation, object pNewValue)
        {
            // Unboxing throws if the new value is not a BBColor.
            BBColor newColor = (BBColor)pNewValue;

            // Both updates go through the shared property provider, not through pAnnotation, so
            // they apply to whatever that provider targets. The state and history colour is set
            // before the stroke colour.
            AApplicationBase.Core.AnnotationPropertyProvider.UpdateAnnotation(true, AnnotationPropertyEnu.StateColorAndHistoryColor, newColor);
            AApplicationBase.Core.AnnotationPropertyProvider.UpdateAnnotation(true, AnnotationPropertyEnu.StrokeColor, newColor);
        }

        /// <summary>
        /// Color columns are always centered
        /// </summary>
        public override bool CenterHeader
        {
            get
            {
                return true;
            }
        }
    }
}
