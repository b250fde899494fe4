using Mirilix.Core.Application.Annotations;
using Platform.Common.Dock.Properties;

namespace Mac.Common.Dock.Properties
{
    /// <summary>
    /// Mac subclass of the highlighter pen view model with no changes of its own.
    /// </summary>
    public class AnnotationHighlightViewModelMac : AnnotationHighlightViewModel
    {
        public AnnotationHighlightViewModelMac(IAnnotationPropertyProvider pPropertyProvider)
            : base(pPropertyProvider)
        {
        }
    }
}
