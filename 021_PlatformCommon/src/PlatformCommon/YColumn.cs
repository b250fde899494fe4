using Mirilix.PDF;
using Mirilix.Framework.Views;

#if IOS

using UIKit;
using UIImage = Mirilix.Apple.Resources.ImageResource;
using Mirilix.Apple.Resources;
using Mirilix.PDF.Annotations;

#endif

namespace PlatformCommon
{
    public class YColumn : AMarkupColumn
    {
        public YColumn(string pName, string pSerializationKey, int pWidth, bool pVisible)
            : base(pName, pSerializationKey, pWidth, pVisible, MarkupListColumnType.Text)
        {
        }

        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            return pAnnotation.GetY();
        }

        public override int Compare(IAnnotationNode pAnn1, IAnnotationNode pAnn2)
        {
            var anAnn1Loc = pAnn1.Annotation.LayoutLocation;
            return anAnn1Loc.Y.CompareTo(pAnn2.Annotation.LayoutLocation.Y);
        }

        public override bool CanEditColumn(IAnnotationNode pAnnotation)
        {
            return false;
        }
    }
}
