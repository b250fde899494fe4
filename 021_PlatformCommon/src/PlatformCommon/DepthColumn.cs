/*
 * Provides a numeric, editable markup-list column for annotation depth; the annotation node
 * supplies the text, unit and editability.
 */
using System;
using Mirilix.Framework.Views;

using ACoreGraphics = Mirilix.Core.Graphics;
using Mirilix.Apple.Resources;

namespace PlatformCommon
{
    public class DepthColumn : AMarkupColumn
    {
        /// <summary>
        /// Passes the localized header, the Depth key, a width of 70 and the Number column type to
        /// the base column.
        /// </summary>
        public DepthColumn()
            : base(Resources.StrDepth, "Depth", 70, true, MarkupListColumnType.Number)
        {

        }

        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            return pAnnotation.GetDepthString();
        }

        public override string GetUnitsValue(IAnnotationNode pAnnotation)
        {
            return pAnnotation.GetDepthUnit();
        }

        protected override void EditValue(IAnnotationNode pAnnotation, Object pNewValue)
        {
            // The edited value must arrive as a boxed Double, or the unboxing cast throws. It is
            // narrowed to Single, so precision beyond float is lost.
            Double depth = (Double)pNewValue;
            pAnnotation.Annotation.Depth = (Single)depth;
            pAnnotation.Annotation.ReformatMeasure(false);
        }

        public override Boolean CanEditColumn(IAnnotationNode pAnnotation)
        {
            return pAnnotation.CanEditDepth();
        }
    }
}
