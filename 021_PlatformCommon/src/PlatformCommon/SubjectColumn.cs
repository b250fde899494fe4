using Mirilix.Framework.Views;

#if IOS

using UIKit;
using UIImage = Mirilix.Apple.Resources.ImageResource;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Views;

#endif

namespace PlatformCommon
{
    public class SubjectColumn : TextBasedColumn
    {
        public SubjectColumn(string pName, string pSerializationKey, int pWidth, bool pVisible)
            : base(pName, pSerializationKey, pWidth, pVisible)
        {
        }

        protected override string EditString => "Edit Subject";

        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            return pAnnotation.GetSubject() ?? string.Empty;
        }

        protected override void EditValue(IAnnotationNode pAnnotation, object pNewValue)
        {
            var aNewLabel = pNewValue as string;
            pAnnotation.EditSubject(aNewLabel);
        }

        public override bool CanEditColumn(IAnnotationNode pAnnotation)
        {
            return pAnnotation.CanEditSubject();
        }
    }
}
