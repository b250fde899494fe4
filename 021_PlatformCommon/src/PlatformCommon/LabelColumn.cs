using Mirilix.PDF;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Views;

#if IOS

using UIKit;
using UIImage = Mirilix.Apple.Resources.ImageResource;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Views;

#endif

namespace PlatformCommon
{
    public class LabelColumn : TextBasedColumn
    {
        public LabelColumn(string pName, string pSerializationKey, int pWidth, bool pVisible)
            : base(pName, pSerializationKey, pWidth, pVisible)
        {
        }

        protected override string EditString => Resources.StrEditLabel;

        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            return pAnnotation.GetLabel();
        }

        protected override void EditValue(IAnnotationNode pAnnotation, object pNewValue)
        {
            string aNewLabel = pNewValue as string;
            pAnnotation.Annotation.Label = aNewLabel;
        }

        public override bool CanEditColumn(IAnnotationNode pAnnotation)
        {
            return pAnnotation.CanEditLabel();
        }
    }
}
