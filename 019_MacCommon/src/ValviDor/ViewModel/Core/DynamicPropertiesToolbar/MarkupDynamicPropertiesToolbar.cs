using System.Collections.Generic;
using Mirilix.Core.Application.Annotations;
using Mirilix.PDF.Annotations;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar
{
    /// <summary>
    /// The toolbar for the selected markups: their colour, read and written through the annotation
    /// property provider. With no primary markup it has no controls.
    /// </summary>
    public class MarkupDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        private readonly List<BaseDynamicPropertiesToolbarComponent> _components = new List<BaseDynamicPropertiesToolbarComponent>();

        public MarkupDynamicPropertiesToolbar(IAnnotationPropertyProvider pPropertyProvider, Annotation pPrimary, bool pCanEdit)
        {
            CanEdit = pCanEdit;
            if (pPrimary == null)
            {
                return;
            }
            _components.Add(new ColorPickerDynamicPropertiesToolbarComponent
            {
                SourceObject = pPropertyProvider,
                BindingPath = nameof(IAnnotationPropertyProvider.Color),
                // a text box's border may have no colour
                AllowTransparent = true,
                CanEditSource = this,
                CanEditPath = nameof(CanEdit)
            });
        }

        /// <summary>
        /// Whether the selection may be changed (comments allowed, nothing locked).
        /// </summary>
        public bool CanEdit { get; private set; }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components
        {
            get { return _components; }
        }
    }
}
