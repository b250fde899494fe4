using Mirilix.Core.Utilities.Text;
using Mirilix.Framework.Views;

#if IOS

using UIKit;
using UIImage = Mirilix.Apple.Resources.ImageResource;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Views;

#endif

namespace PlatformCommon
{
    public class PageColumn : AMarkupColumn
    {
        private readonly AlphanumericComparer _comparer;

        public PageColumn(string pName, string pSerializationKey, int pWidth, bool pVisible)
            : base(pName, pSerializationKey, pWidth, pVisible, MarkupListColumnType.Text)
        {
            _comparer = new AlphanumericComparer();
        }

        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            return pAnnotation.GetPageString();
        }

        public override int Compare(IAnnotationNode pAnn1, IAnnotationNode pAnn2)
        {
            return _comparer.Compare(pAnn1 == null ? null : pAnn1.GetPageString(),
                pAnn2 == null ? null : pAnn2.GetPageString());
        }

        public override bool CanEditColumn(IAnnotationNode pAnnotation)
        {
            return false;
        }
    }
}
