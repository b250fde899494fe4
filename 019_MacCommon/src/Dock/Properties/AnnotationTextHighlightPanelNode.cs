/*
 * Builds a properties panel node for text highlight annotations by giving it a text highlight view
 * model fed from the core's annotation property provider.
 */
using Mirilix.Tabs.Properties;
using PlatformCommon;

namespace Mac.Common.Dock.Properties
{
    public class AnnotationTextHighlightPanelNode : AppearancePropertiesPanelNode
    {

        #region Constructor or destructor

        public AnnotationTextHighlightPanelNode()
        {
            this.ViewModel = new AnnotationTextHighlightViewModelMac(AApplicationBase.Core.AnnotationPropertyProvider);
            // Must come after ViewModel is set, since it takes that view model's Model, and the as
            // cast gives null rather than an exception when the model is not an IPropertiesModel.
            this.Model = this.ViewModel.Model as IPropertiesModel;
        }

        #endregion

    }
}
