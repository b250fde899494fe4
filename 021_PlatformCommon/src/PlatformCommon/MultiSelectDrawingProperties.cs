/*
 * Combines the supported properties of several appearance view models into one view model, backed
 * by an empty model subclass. ResetViewModels can be called again to replace the selection and
 * rebuild the combined set.
 */
using System.Collections.Generic;
using ACoreApp = Mirilix.Core.Application;
using ACoreGraphics = Mirilix.Core.Graphics;
using Platform.Common.Dock.Properties;

namespace PlatformCommon
{
    /// <summary>
    /// Appearance properties view model for a multiple selection:
    /// 
    /// - Stores a list of viewmodels
    /// - Supports every property that any of the stored viewmodels supports
    /// </summary>
    public class MultiSelectViewModel : AppearancePropertiesViewModel
    {
        public List<AppearancePropertiesViewModel> ViewModels { get; private set; }

        #region Constructors

        public MultiSelectViewModel(
            ACoreApp.Annotations.IAnnotationPropertyProvider pPropertyProvider,
            List<AppearancePropertiesViewModel> pViewModels)
            : base(pPropertyProvider)
        {
            Model = new MultiSelectModel();
            ResetViewModels(pViewModels);
        }

        #endregion

        public void ResetViewModels(List<AppearancePropertiesViewModel> pViewModels)
        {
            // Clearing first makes each reset rebuild the set from scratch, so properties of view
            // models dropped from the selection disappear.
            SupportedProperties.Clear();
            // Stores the caller's list itself, so later changes to it show through ViewModels but
            // do not update SupportedProperties until the next reset.
            ViewModels = pViewModels;


            foreach (var viewModel in ViewModels)
            {
                foreach (var supportedProp in viewModel.SupportedProperties)
                {
                    // A property supported by several view models is added only once.
                    if (!IsPropertySupported(supportedProp))
                    {
                        SupportProperty(supportedProp);
                    }
                }
            }
        }
    }

    public class MultiSelectModel : AppearancePropertiesModel
    {
        public MultiSelectModel()
        {
        }
    }
}
