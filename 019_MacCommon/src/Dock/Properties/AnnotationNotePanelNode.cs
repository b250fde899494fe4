/*
 * Builds a properties panel node for note annotations by giving it a note view model fed from the
 * core's annotation property provider.
 */
using Mirilix.Tabs.Properties;
using PlatformCommon;

namespace Mac.Common.Dock.Properties
{
    public class AnnotationNotePanelNode : AppearancePropertiesPanelNode
    {

        #region Constructor or destructor

        public AnnotationNotePanelNode()
        {
            this.ViewModel = new AnnotationNoteViewModelMac(AApplicationBase.Core.AnnotationPropertyProvider);
            // Runs after the ViewModel assignment because it reads that view model's Model, and
            // the as cast gives null if the model is not an IPropertiesModel.
            this.Model = this.ViewModel.Model as IPropertiesModel;
        }

        #endregion

    }
}
