/*
 * Builds a properties panel node for arrow annotations by giving it an arrow view model fed from
 * the core's annotation property provider.
 */
using Mirilix.Tabs.Properties;
using PlatformCommon;

namespace Mac.Common.Dock.Properties
{
    public class AnnotationArrowPanelNode : AppearancePropertiesPanelNode
    {

        #region Constructor or destructor

        public AnnotationArrowPanelNode()
        {
            this.ViewModel = new AnnotationArrowViewModelMac(AApplicationBase.Core.AnnotationPropertyProvider);
            // Must follow the ViewModel assignment because it reads ViewModel.Model, and the as
            // cast leaves Model null when that model is not an IPropertiesModel.
            this.Model = this.ViewModel.Model as IPropertiesModel;
        }

        #endregion

    }
}
