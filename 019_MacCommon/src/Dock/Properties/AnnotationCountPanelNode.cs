/*
 * Builds a properties panel node for count annotations by giving it a count view model fed from
 * the core's annotation property provider.
 */
using Mirilix.Tabs.Properties;
using PlatformCommon;

namespace Mac.Common.Dock.Properties
{
    public class AnnotationCountPanelNode : AppearancePropertiesPanelNode
    {

        #region Constructor or destructor

        public AnnotationCountPanelNode()
        {
            this.ViewModel = new AnnotationCountViewModelMac(AApplicationBase.Core.AnnotationPropertyProvider);
            // Reads the model from the view model created just above, so the order matters, and
            // the as cast yields null for a model that is not an IPropertiesModel.
            this.Model = this.ViewModel.Model as IPropertiesModel;
        }

        #endregion

    }
}
