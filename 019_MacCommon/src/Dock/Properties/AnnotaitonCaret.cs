/*
 * Adds a Mac subclass of the caret annotation view model and a properties panel node for it. The
 * node builds the view model from the core's annotation property provider and shows that view
 * model's model as its own properties model.
 */
using Platform.Common.Dock.Properties;
using Mirilix.Core.Application.Annotations;
using PlatformCommon;

namespace Mac.Common.Dock.Properties
{
    /// <summary>
    /// ViewModel for Caret annotation properties on Mac.
    /// </summary>
    public class AnnotationCaretViewModelMac : AnnotationCaretViewModel
    {
        /// <summary>
        /// Adds nothing to the base view model and hands the provider straight through.
        /// </summary>
        public AnnotationCaretViewModelMac(IAnnotationPropertyProvider pPropertyProvider) : base(pPropertyProvider)
        {

        }
    }
    public class AnnotationCaretPanelNode : AppearancePropertiesPanelNode
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AnnotationCaretPanelNode()
            : base()
        {
            ViewModel = new AnnotationCaretViewModelMac(AApplicationBase.Core.AnnotationPropertyProvider);
            // ViewModel must be set first because Model is read from it; the as cast leaves Model
            // null if the model does not implement IPropertiesModel.
            Model = ViewModel.Model as Mirilix.Tabs.Properties.IPropertiesModel;
        }
    }
}
