/*
 * Pairs an empty text-highlight model with a view model that installs it and supports only two
 * properties, Color and Opacity, the shortest list among these view models.
 */
using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.DIContainer;
using Mirilix.PDF.Annotations;
using static Mirilix.PDF.APreferences;
using ValviDor.ViewModel.Core;
using Mirilix.Tabs.Properties;
using Mirilix.Types;
using VeldaTix;

namespace Platform.Common.Dock.Properties
{
    public class AnnotationTextHighlightModel: AppearancePropertiesModel, IAnnotationTextHighlightModel
    {
        public AnnotationTextHighlightModel() :base()
        {
        }
    }
    public class AnnotationTextHighlightViewModel : AppearancePropertiesViewModel, IAnnotationTextHighlightViewModel
    {
        public AnnotationTextHighlightViewModel(IAnnotationPropertyProvider pPropertyProvider) :
            base(pPropertyProvider)
        {
            // Unlike the highlight view model, this one leaves out Highlight and LineWidth.
            Model = new AnnotationTextHighlightModel();

            SupportProperty("Color");
            SupportProperty("Opacity");
        }
    }

}
