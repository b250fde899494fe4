using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.Framework.Views;

#if IOS

using UIKit;
using UIImage = Mirilix.Apple.Resources.ImageResource;
using Mirilix.Apple.Resources;

#endif

namespace PlatformCommon
{
    public class HeightColumn : AMarkupColumn
    {
        public HeightColumn(string pName, string pSerializationKey,int pWidth, bool pVisible)
            : base(pName, pSerializationKey, pWidth, pVisible, MarkupListColumnType.Measure)
        {
        }

        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            return pAnnotation.GetHeight();
        }

        public override string GetUnitsValue(IAnnotationNode pAnnotation)
        {
            return APreferences.UnitsEnuToStringAbbreviated(APreferences.Keg.ApplicationUnits);
        }

        public override int Compare(IAnnotationNode pAnn1, IAnnotationNode pAnn2)
        {
            float aAnn1Height = IsPropertySupported(pAnn1, AnnotationPropertyEnu.Layout) ? pAnn1.Annotation.LayoutSize.Height : 0f;
            float aAnn2Height = IsPropertySupported(pAnn2, AnnotationPropertyEnu.Layout) ? pAnn2.Annotation.LayoutSize.Height : 0f;
            return aAnn1Height.CompareTo(aAnn2Height);
        }

        public override bool CanEditColumn(IAnnotationNode pAnnotation)
        {
            return false;
        }
    }
}
