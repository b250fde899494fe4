using Mirilix.Framework.Views;

#if IOS
using UIImage = Mirilix.Apple.Resources.ImageResource;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Views;
#endif

namespace PlatformCommon
{
    public class SpaceColumn : AMarkupColumn
    {
        public SpaceColumn(string pName, string pSerializationKey,int pWidth, bool pVisible)
            : base(pName, pSerializationKey, pWidth, pVisible, MarkupListColumnType.Text)
        {
        }

        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            return pAnnotation.GetSpaceString();
        }

        public override bool CanEditColumn(IAnnotationNode pAnnotation)
        {
            return false;
        }
    }
}
