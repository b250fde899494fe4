using System.Collections.Generic;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Framework;
using Mirilix.Core.Utilities.GUI;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using ValviDor.ViewModel.Core.Layers;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar
{
    /// <summary>
    /// The toolbar for the selected markups: their colour, and their subject and layer in a flyout,
    /// read and written through the annotation property provider. With no primary markup it has no
    /// controls.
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
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType imageType;
            if (TryGetImageType(pPrimary, out imageType))
            {
                // read through this toolbar, which says whether the markups may be changed
                PropertyProvider = pPropertyProvider;
                _components.Add(new SubjectLayerFlyoutDynamicPropertiesToolbarComponent
                {
                    SourceObject = this,
                    SubjectPath = nameof(PropertyProvider) + "." + nameof(IAnnotationPropertyProvider.Subject),
                    LayerPath = nameof(PropertyProvider) + "." + nameof(IAnnotationPropertyProvider.Layer),
                    LayersDataSourceObject = new LayersDataSource(DocumentLayer.ListLayers(pPrimary.Document)),
                    ImageType = imageType,
                    CanEditPath = nameof(CanEdit),
                    CreateNewLayerCommand = new RelayCommand(pArgs => CreateNewLayer(pPrimary.Document))
                });
            }
        }

        /// <summary>
        /// The flyout's 'create new layer': the layer named in its dialog is added to the document
        /// and the markups are put on it.
        /// </summary>
        private void CreateNewLayer(Document pDocument)
        {
            var dialog = new CreateNewLayerDialogViewModel(string.Empty);
            dialog.DialogService.ShowModal(dialog, pClosed =>
            {
                if (pClosed.Result == BBDialogResult.OK && !string.IsNullOrWhiteSpace(dialog.LayerName))
                {
                    PropertyProvider.Layer = new DocumentLayer(pDocument, new LayerModel(dialog.LayerName, pDocument, null).Layer.OCGroup);
                }
            });
        }

        /// <summary>
        /// The picture of the subject and layer flyout's button for the markup's kind; a kind
        /// without one gets no flyout.
        /// </summary>
        private static bool TryGetImageType(Annotation pPrimary, out SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType pImageType)
        {
            switch (pPrimary)
            {
                case AnnotationSquare _:
                    pImageType = SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.rectangle;
                    return true;
                case AnnotationCircle _:
                    pImageType = SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.ellipse;
                    return true;
                default:
                    pImageType = default(SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType);
                    return false;
            }
        }

        /// <summary>
        /// Whether the selection may be changed (comments allowed, nothing locked).
        /// </summary>
        public bool CanEdit { get; private set; }

        /// <summary>
        /// The provider the subject and layer flyout reads and writes the markups' values through.
        /// </summary>
        public IAnnotationPropertyProvider PropertyProvider { get; private set; }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components
        {
            get { return _components; }
        }
    }
}
