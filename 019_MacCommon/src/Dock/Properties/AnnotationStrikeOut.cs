/*
 * Adds a Mac subclass of the strike-out annotation view model and a properties panel node that
 * shows it. The node creates the view model from the core's annotation property provider, then
 * exposes the view model's model as its properties model.
 */
using Platform.Common.Dock.Properties;
using Mirilix.Core.Application.Annotations;
using PlatformCommon;

namespace Mac.Common.Dock.Properties
{
    /// <summary>
    /// ViewModel for StrikeOut annotation properties on Mac.
    /// </summary>
    public class AnnotationStrikeOutViewModelMac : AnnotationStrikeOutViewModel
    {
        /// <summary>
        /// Passes the provider to the base view model unchanged.
        /// </summary>
        public AnnotationStrikeOutViewModelMac(IAnnotationPropertyProvider pPropertyProvider) : base(pPropertyProvider)
        {

        }
    }

    public class AnnotationStrikeOutPanelNode : AppearancePropertiesPanelNode
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AnnotationStrikeOutPanelNode()
            : base()
        {
            ViewModel = new AnnotationStrikeOutViewModelMac(AApplicationBase.Core.AnnotationPropertyProvider);
            // This depends on ViewModel having just been assigned; the as cast gives null, not an
            // exception, when the model is not an IPropertiesModel.
            Model = ViewModel.Model as Mirilix.Tabs.Properties.IPropertiesModel;
        }
    }
}
