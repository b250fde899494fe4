/*
 * Adds a Mac subclass of the text-underline annotation view model and an appearance properties
 * panel node that uses it. The panel node builds the view model from the application core's
 * annotation property provider and takes the view model's model as the panel's properties model.
 */
using Platform.Common.Dock.Properties;
using Mirilix.Core.Application.Annotations;
using PlatformCommon;

namespace Mac.Common.Dock.Properties
{
    /// <summary>
    /// ViewModel for TextUnderline annotation properties on Mac.
    /// </summary>
    public class AnnotationTextUnderlineViewModelMac : AnnotationTextUnderlineViewModel
    {
        /// <summary>
        /// Only forwards the provider to the base view model.
        /// </summary>
        public AnnotationTextUnderlineViewModelMac(IAnnotationPropertyProvider pPropertyProvider) : base(pPropertyProvider)
        {

        }
    }

    public class AnnotationTextUnderlinePanelNode : AppearancePropertiesPanelNode
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AnnotationTextUnderlinePanelNode()
            : base()
        {
            ViewModel = new AnnotationTextUnderlineViewModelMac(AApplicationBase.Core.AnnotationPropertyProvider);
            // Reads from the ViewModel assigned just above, so these two lines must stay in this
            // order; a model that is not an IPropertiesModel yields null.
            Model = ViewModel.Model as Mirilix.Tabs.Properties.IPropertiesModel;
        }
    }
}
