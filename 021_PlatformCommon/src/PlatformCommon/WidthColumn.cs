using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.Framework.Views;
#if IOS

using UIKit;
using UIImage = Mirilix.Apple.Resources.ImageResource;
using Mirilix.Apple.Resources;
using Mirilix.PDF.Annotations;
#endif

namespace PlatformCommon
{
    public class WidthColumn : AMarkupColumn
    {
        public WidthColumn(string pName, string pSerializationKey, int pWidth, bool pVisible)
            : base(pName, pSerializationKey, pWidth, pVisible, MarkupListColumnType.Measure)
        {

        }

        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            return pAnnotation.GetWidthString();
        }
        
        public override string GetUnitsValue(IAnnotationNode pAnnotation)
        {
            return APreferences.UnitsEnuToStringAbbreviated(APreferences.Keg.ApplicationUnits);
        }

        public override int Compare(IAnnotationNode pAnn1, IAnnotationNode pAnn2)
        {
            float aAnn1Width = IsPropertySupported(pAnn1, AnnotationPropertyEnu.Layout) ? pAnn1.Annotation.LayoutSize.Width : 0f;
            float aAnn2Width = IsPropertySupported(pAnn2, AnnotationPropertyEnu.Layout) ? pAnn2.Annotation.LayoutSize.Width : 0f;
            return aAnn1Width.CompareTo(aAnn2Width);
        }

        public override bool CanEditColumn(IAnnotationNode pAnnotation)
        {
            return false;
        }
    }
}
