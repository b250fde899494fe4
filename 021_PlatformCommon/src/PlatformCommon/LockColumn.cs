using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using static Mirilix.PDF.Adapter.Adapters;
using Mirilix.Framework.Views;
using Mirilix.Apple.Resources;
using Mirilix.Apple.PDF;

#if IOS

using UIKit;
using UIImage = Mirilix.Apple.Resources.ImageResource;
using Mirilix.Apple.Resources;
using Mirilix.Apple.PDF;

#endif

namespace PlatformCommon
{
    public class LockColumn : CheckBoxColumn
    {
        public LockColumn(string pName, string pSerializationKey, int pWidth, bool pVisible)
            : base(pName, pSerializationKey, pWidth, pVisible)
        {

        }

        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            return pAnnotation.GetLockString();
        }

        public override bool IsChecked(AnnotationMarkup pAnnotation)
        {
            return pAnnotation.Locked || pAnnotation.ReadOnly;
        }

        public override IBBImage CheckImage
        {
            get { return PlatformAdapter.GraphicsAdapter.FromFile(@"Images/Check Mark No Padding.png"); }
        }

        protected override string EditString => Resources.StrLock;

        protected override void EditValue(IAnnotationNode pAnnotation, object pNewValue)
        {
            pAnnotation.Annotation.Locked = (bool)pNewValue;
            if (pAnnotation.Annotation.IsGroupedParent)
            {
                foreach (AnnotationMarkup annot in pAnnotation.Annotation.GroupChildren)
                {
                    annot.Edit();
                    annot.Locked = (bool)pNewValue;
                    annot.Rebuild();
                }

            }

        }
    }
}
