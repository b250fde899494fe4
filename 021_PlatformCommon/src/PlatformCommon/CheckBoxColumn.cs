using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Framework.Views;
using Mirilix.Apple.PDF;

namespace PlatformCommon
{
    /// <summary>
    /// Abstract class to represent a Column that contains a value dependent on a checkbox
    /// </summary>
    public abstract class CheckBoxColumn : AMarkupColumn
    {
        /// <summary>
        /// Base for columns drawn as a checkbox. Subclasses say which annotation flag is shown and
        /// which image marks it.
        /// </summary>
        abstract public bool IsChecked(AnnotationMarkup pAnnotation);
        abstract public IBBImage CheckImage { get; }

        private CheckBoxDrawer m_oCheckboxDrawer;

        /// <summary>
        /// Create a column to display a check box based on a boolean value derived by the annotation
        /// </summary>
        /// <param name="pName">Name of the column</param>
        /// <param name="pWidth">Width of the column in the table view</param>
        /// <param name="pVisible">Visibility of the column in the table view</param>
        public CheckBoxColumn(string pName, string pSerializationKey, int pWidth, bool pVisible)
            : base(pName, pSerializationKey, pWidth, pVisible, MarkupListColumnType.CheckBox)
        {
            // One drawer is created per column and reused for every row and header.
            m_oCheckboxDrawer = new CheckBoxDrawer();
        }

        /// <summary>
        /// Checkbox columns do not draw as text
        /// </summary>
        public override bool DrawsText
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Drawing method for a checkbox column
        /// </summary>
        public override void Draw(APDFGraphics pGraphics, IAnnotationNode pAnnotation, BBRectangleF pRect, bool pDrawImage)
        {
            if (pAnnotation.ShouldDraw)
            {
                DrawColumnImage(pGraphics, pRect, pAnnotation, pDrawImage);

                pGraphics.PushGS(GSCloneEnum.Default);

                // Example: with Width 50 and no image, the box is shifted by (50 - 12) / 2 = 19
                // points to centre a 12-point box.
                var drawingRect = GetDrawingRect(new BBRectangleF(0, 0, Width, 0), pDrawImage);

                // 12 is taken as the checkbox size when centring. It matches ColorColumn's
                // COLOR_SIZE.
                pGraphics.TranslateTransform((drawingRect.Width - 12) / 2, 0);

                m_oCheckboxDrawer.DrawCheckBox(pGraphics, IsChecked(pAnnotation.Annotation), GetDrawingRect(pRect, pDrawImage), CheckImage);
                pGraphics.PopGS();
            }
        }

        /// <summary>
        /// Drawing method for the header
        /// </summary>
        /// <param name="pRect">Rectangle where to draw</param>
        /// <param name="pNumber">Number to draw</param>
        public override void DrawHeader(APDFGraphics pGraphics, IAnnotationNode pAnnotation, BBRectangleF pRect, string pNumber)
        {
            pGraphics.PushGS(GSCloneEnum.Default);

            pGraphics.TranslateTransform(0, (pRect.Height - 12) / 2);
            m_oCheckboxDrawer.DrawCheckBox(pGraphics, IsChecked(pAnnotation.Annotation), pRect, CheckImage);

            pGraphics.PopGS();
            // The header text starts 22 points in, leaving room for the 12-point box beside it.
            var checkWidth = 22;
            DrawHeaderText(pGraphics, new BBRectangleF(checkWidth, pRect.Y, pRect.Width - checkWidth, pRect.Height), pNumber);
        }

        /// <summary>
        /// Returns whether the underlying checkbox value for the column can be edited for a given annotation
        /// </summary>
        /// <param name="pAnnotation">the annotation to check</param>
        /// <returns>true if it can be edited, false if otherwise</returns>
        public override bool CanEditColumn(IAnnotationNode pAnnotation)
        {
            return pAnnotation.CanEditCheckmark();
        }

        /// <summary>
        /// Returns true because the checkbox column is always centered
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
