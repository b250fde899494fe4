using Mirilix.Framework.Views;

#if IOS

using UIKit;
using UIImage = Mirilix.Apple.Resources.ImageResource;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Views;

#endif

namespace PlatformCommon
{
    public class SequenceColumn : AMarkupColumn
    {
        public SequenceColumn(string pName, string pSerializationKey, int pWidth, bool pVisible)
            : base(pName, pSerializationKey, pWidth, pVisible, MarkupListColumnType.Text)
        {
        }

        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            return pAnnotation.GetSequenceString();
        }

        public override bool CanEditColumn(IAnnotationNode pAnnotation)
        {
            return false;
        }
    }
}
