using Mirilix.Framework.Views;

#if IOS

using UIKit;
using UIImage = Mirilix.Apple.Resources.ImageResource;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Views;

#endif

namespace PlatformCommon
{
    public class PageIndexColumn : AMarkupColumn
    {
        public PageIndexColumn(string pName, string pSerializationKey, int pWidth, bool pVisible)
            : base(pName, pSerializationKey, pWidth, pVisible, MarkupListColumnType.Number)
        {
        }

        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            return pAnnotation.GetPageIndexString();
        }

        public override int Compare(IAnnotationNode pAnn1, IAnnotationNode pAnn2)
        {
            return pAnn1.Annotation.Page.Index.CompareTo(pAnn2.Annotation.Page.Index);
        }

        public override bool CanEditColumn(IAnnotationNode pAnnotation)
        {
            return false;
        }
    }
}
