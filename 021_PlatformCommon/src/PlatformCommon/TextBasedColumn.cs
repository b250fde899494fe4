using Mirilix.Framework.Views;

#if IOS

using UIKit;
using UIImage = Mirilix.Apple.Resources.ImageResource;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Views;

#endif

namespace PlatformCommon
{
    public abstract class TextBasedColumn : AMarkupColumn
    {
        public TextBasedColumn(string pName, string pSerializationKey, int pWidth, bool pVisible)
            : base(pName, pSerializationKey, pWidth, pVisible, MarkupListColumnType.Text)
        {
        }

        public override void EditColumnValue(IAnnotationNode pAnnotation, object pNewValue)
        {
            if (!GetStringValue(pAnnotation).Equals(pNewValue))
                base.EditColumnValue(pAnnotation, pNewValue);
        }
    }
}
