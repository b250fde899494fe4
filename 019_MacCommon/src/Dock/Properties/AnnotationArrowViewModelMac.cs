using Mirilix.Core.Application.Annotations;
using Platform.Common.Dock.Properties;

namespace Mac.Common.Dock.Properties
{
    /// <summary>
    /// Mac subclass of the arrow view model with no changes of its own.
    /// </summary>
    public class AnnotationArrowViewModelMac : AnnotationArrowViewModel
    {
        public AnnotationArrowViewModelMac(IAnnotationPropertyProvider pPropertyProvider)
            : base(pPropertyProvider)
        {
        }
    }
}
