using System.Collections.Generic;
using Mirilix.Core.Application.Annotations;
using Mirilix.PDF.Annotations;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar
{
    /// <summary>
    /// The toolbar for the selected markups: their colour, and their fill colour when the primary
    /// markup has one, read and written through the annotation property provider. With no primary
    /// markup it has no controls.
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
                CanEditSource = this,
                CanEditPath = nameof(CanEdit)
            });
            if ((pPrimary.SupportedProperties & AnnotationPropertyEnu.FillColor) != 0)
            {
                _components.Add(new ColorPickerDynamicPropertiesToolbarComponent
                {
                    SourceObject = pPropertyProvider,
                    BindingPath = nameof(IAnnotationPropertyProvider.ColorFill),
                    AllowTransparent = true,
                    CanEditSource = this,
                    CanEditPath = nameof(CanEdit)
                });
            }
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
