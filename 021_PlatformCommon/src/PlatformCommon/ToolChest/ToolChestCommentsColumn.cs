/*
 * A details column titled with the comments resource string; its cells show each annotation's
 * Contents, drawn by the base column's Draw.
 */
using Mirilix.Apple.Resources;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Rendering;

namespace PlatformCommon.ToolChest
{
	public class ToolChestCommentsColumn:ToolChestColumn
	{
        public ToolChestCommentsColumn(int pIndex, int pMinWidth, bool pSizeable, int pFontSize)
            : base(pIndex, Resources.StrComments, pMinWidth,pSizeable, pFontSize)
        {

        }

        public override string GetText(AnnotationMarkup pAnnotation)
        {
            return pAnnotation.Contents;
        }
    }
}
