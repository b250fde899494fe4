/*
 * Builds a properties panel node for pen annotations by giving it a pen view model fed from the
 * core's annotation property provider.
 */
using Mirilix.Tabs.Properties;
using PlatformCommon;

namespace Mac.Common.Dock.Properties
{
    public class AnnotationPenPanelNode : AppearancePropertiesPanelNode
    {

        #region Constructor or destructor

        public AnnotationPenPanelNode()
        {
            this.ViewModel = new AnnotationPenViewModelMac(AApplicationBase.Core.AnnotationPropertyProvider);
            // The order matters because ViewModel.Model is read here, and the as cast leaves Model
            // null for any model that is not an IPropertiesModel.
            this.Model = this.ViewModel.Model as IPropertiesModel;
        }

        #endregion

    }
}
