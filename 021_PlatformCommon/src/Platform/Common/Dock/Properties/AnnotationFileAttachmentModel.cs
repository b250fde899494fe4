/*
 * Pairs an empty appearance model with a view model for file attachment annotations. The view
 * model's constructor installs a new model and registers Color and Opacity as supported properties
 * with the base provider.
 */
using Mirilix.Core.Application.Annotations;
using Mirilix.Tabs.Properties;

namespace Platform.Common.Dock.Properties
{
    public class AnnotationFileAttachmentModel : AppearancePropertiesModel, IAnnotationFileAttachmentModel
    {
    }

    public class AnnotationFileAttachmentViewModel : AppearancePropertiesViewModel, IAnnotationFileAttachmentViewModel
    {
        public AnnotationFileAttachmentViewModel(IAnnotationPropertyProvider pPropertyProvider) : base(pPropertyProvider)
        {
            Model = new AnnotationFileAttachmentModel();
            // Property names are passed as plain strings, so they must match the names the base
            // provider knows.
            SupportProperty("Color");
            SupportProperty("Opacity");
        }
    }
}
