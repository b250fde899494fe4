/*
 * A Mac line-annotation view model that adds nothing to its base and only passes the property
 * provider through.
 */
using Mirilix.Core.Application.Annotations;
using Platform.Common.Dock.Properties;

namespace Mac.Common.Dock.Properties
{
    public class AnnotationLineViewModelMac : AnnotationLineViewModel
    {
        public AnnotationLineViewModelMac(IAnnotationPropertyProvider pPropertyProvider)
            : base(pPropertyProvider)
        {
        }
    }
}
