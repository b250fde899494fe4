/*
 * A details column titled with the label resource string; its cells show each annotation's Label,
 * drawn through the base column's Draw method.
 */
using Mirilix.Apple.Resources;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Apple.PDF;

namespace PlatformCommon.ToolChest
{
	public class ToolChestLabelColumn:ToolChestColumn
	{
        public ToolChestLabelColumn(int pIndex, int pMinWidth, bool pSizeable, int pFontSize)
            : base(pIndex, Resources.StrLabel, pMinWidth, pSizeable, pFontSize)
        {

        }

        public override string GetText(AnnotationMarkup pAnnotation)
        {
            return pAnnotation.Label;
        }
	}
}
