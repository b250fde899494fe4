using Mirilix.Core.Application.Annotations;
using Platform.Common.Dock.Properties;

namespace Mac.Common.Dock.Properties
{
    /// <summary>
    /// Mac subclass of the text highlight view model with no changes of its own.
    /// </summary>
    public class AnnotationTextHighlightViewModelMac : AnnotationTextHighlightViewModel
    {
        public AnnotationTextHighlightViewModelMac(IAnnotationPropertyProvider pPropertyProvider)
            : base(pPropertyProvider)
        {
        }
    }
}
