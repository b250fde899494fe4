/*
 * The Mac BRX stamp annotation view model, which adds nothing of its own and hands the property
 * provider to its base class.
 */
using Mirilix.Core.Application.Annotations;
using Platform.Common.Dock;
using Platform.Common.Dock.Properties;

namespace Mac.Common.Dock.Properties
{
    public class AnnotationBRXStampViewModelMac : AnnotationBRXStampViewModel
    {
        public AnnotationBRXStampViewModelMac(IAnnotationPropertyProvider pPropertyProvider)
            : base(pPropertyProvider)
        {
        }
    }
}
