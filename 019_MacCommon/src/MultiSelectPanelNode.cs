/*
 * Shows one appearance-properties panel for several selected annotations. Their view models are
 * wrapped in a single MultiSelectViewModel. SetViewModels swaps in a new set of view models and
 * annotations and then rebuilds the bindings. HasSameViewmodels compares annotation types against
 * the stored list.
 */
using Mirilix.Framework;
using Mirilix.PDF.Annotations;
using System.Collections.Generic;
using System.Linq;
using Mac.Common.Application;
using Mac.Common.Dock.Properties;
using Platform.Common.Dock.Properties;
using Mirilix.Tabs.Properties;
using PlatformCommon;

namespace Mac.Common
{
    public class MultiSelectPanelNode : AppearancePropertiesPanelNode
    {
        public MultiSelectPanelNode(List<AppearancePropertiesViewModel> pViewModels)
        {
            ViewModel = new MultiSelectViewModel(AApplicationBase.Core.AnnotationPropertyProvider, pViewModels);
            // The annotations are passed as null here, so HasSameViewmodels returns false until
            // SetViewModels is called again with a list.
            SetViewModels(pViewModels, null);
        }

        public List<Annotation> Annotations { get; private set; }

        public void SetViewModels(List<AppearancePropertiesViewModel> pViewModels, List<Annotation> pAnnotations)
        {
            Annotations = pAnnotations;
            var multiVM = ViewModel as MultiSelectViewModel;
            multiVM.ResetViewModels(pViewModels);
            // Model is read after the reset so that SetupBindings binds to the model built from
            // the new view models.
            Model = ViewModel.Model as IPropertiesModel;
            SetupBindings();
        }

        public bool HasSameViewmodels(List<Annotation> pAnnotations)
        {
            if (Annotations == null) return false;

            var typesA = Annotations.Select(ann => ann.TYPE);
            var typesB = pAnnotations.Select(ann => ann.TYPE);
            // Compares the types as sets, so order and repeats are ignored. For example, types {A,
            // A, B} and {B, A} count as the same, while {A} and {A, B} do not.
            return !typesA.Except(typesB).Any() && !typesB.Except(typesA).Any();
        }
    }
}
