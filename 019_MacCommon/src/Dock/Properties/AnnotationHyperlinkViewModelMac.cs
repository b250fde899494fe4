/*
 * Mac hyperlink annotation view model that adds nothing of its own and only passes the property
 * provider to its base constructor.
 */
using Mirilix.Core.Application.Annotations;
using Platform.Common.Dock.Properties;

namespace Mac.Common.Dock.Properties
{
    public class AnnotationHyperlinkViewModelMac : AnnotationHyperlinkViewModel
    {
        public AnnotationHyperlinkViewModelMac(IAnnotationPropertyProvider pPropertyProvider)
            : base(pPropertyProvider)
        {
        }
    }
}
