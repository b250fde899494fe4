/*
 * Builds a properties panel node for highlight annotations by giving it a highlight view model fed
 * from the core's annotation property provider.
 */
using Mirilix.Tabs.Properties;
using PlatformCommon;

namespace Mac.Common.Dock.Properties
{
    public class AnnotationHighlightPanelNode : AppearancePropertiesPanelNode
    {

        #region Constructor or destructor

        public AnnotationHighlightPanelNode()
        {
            this.ViewModel = new AnnotationHighlightViewModelMac(AApplicationBase.Core.AnnotationPropertyProvider);
            // Depends on ViewModel being set first; the as cast makes Model null instead of
            // throwing when the view model's model is not an IPropertiesModel.
            this.Model = this.ViewModel.Model as IPropertiesModel;
        }

        #endregion

    }
}
