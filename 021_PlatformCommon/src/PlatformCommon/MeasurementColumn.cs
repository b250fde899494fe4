using Mirilix.PDF.PDFGraphics.Rendering;

using Mirilix.PDF.Annotations;

using Mirilix.PDF;
using Mirilix.Framework.Views;

#if IOS

using UIKit;
using UIImage = Mirilix.Apple.Resources.ImageResource;
using Mirilix.Apple.Resources;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Views;
using Mirilix.PDF.Interfaces;
using Mirilix.Core.Utilities.Graphics;
#endif

namespace PlatformCommon
{
    public class MeasurementColumn : AMeasurementColumn
    {
        public MeasurementColumn(string pName, string pSerializationKey, int pWidth, bool pVisible)
            : base(pName, pSerializationKey, pWidth, pVisible, MarkupListColumnType.Measure)
        {
        }

        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            return GetSummaryString(pAnnotation, true, false);
        }

        public override string GetSummaryString(IAnnotationNode pAnnotationNode, bool pFormat = true, bool pIncludeUnits = true)
        {
            string targetUnits = null;
            float scaledValue = 0;
            int precision;
            pAnnotationNode.GetMeasure(out targetUnits, out scaledValue, out precision);
            return FormatMeasurement(scaledValue, precision, targetUnits, pIncludeUnits);
        }

        public override string GetUnitsValue(IAnnotationNode pAnnotation)
        {
            string targetUnits = null;
            float scaledValue = 0;
            int precision;
            pAnnotation.GetMeasure(out targetUnits, out scaledValue, out precision);
            return targetUnits != null ? targetUnits : string.Empty;
        }

        public override bool CanEditColumn(IAnnotationNode pAnnotation)
        {
            return false;
        }

        public override void GetMeasure(out string pTargetUnits, out float pScaledValue, out int pPrecision,
            IAnnotationNode pAnnotation)

        {
            pAnnotation.GetMeasure(out pTargetUnits, out pScaledValue, out pPrecision);
        }
    }
}
