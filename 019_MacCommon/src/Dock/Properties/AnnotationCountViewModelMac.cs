using Mirilix.Core.Application.Annotations;
using Platform.Common.Dock.Properties;

namespace Mac.Common.Dock.Properties
{
    /// <summary>
    /// Mac subclass of the count measurement view model with no changes of its own.
    /// </summary>
    public class AnnotationCountViewModelMac : AnnotationCountViewModel
    {
        public AnnotationCountViewModelMac(IAnnotationPropertyProvider pPropertyProvider)
            : base(pPropertyProvider)
        {
        }
    }
}
