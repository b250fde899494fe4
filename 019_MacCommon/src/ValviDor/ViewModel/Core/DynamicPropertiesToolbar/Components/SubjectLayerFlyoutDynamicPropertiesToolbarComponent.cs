/*
 * Settings for the subject and layer flyout: binding paths for the subject and the layer, the
 * layers data source, a command for creating a new layer, the tool chest flag and the picture on
 * the flyout's button.
 */
using System.Windows.Input;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.DataSources;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The flyout with a markup's subject and layer; its button shows the markup's kind.
    /// </summary>
    public class SubjectLayerFlyoutDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        /// <summary>
        /// The kind of markup the flyout's button pictures.
        /// </summary>
        public enum FlyoutImageType
        {
            /// <summary>
            /// Members are numbered by position from zero, so inserting or reordering members
            /// changes the number of every member after that point.
            /// </summary>
            Highlighter,
            HighlighterLineWeight,
            PenCadLine,
            angle,
            arc,
            area,
            arrow,
            callout,
            cloud,
            cloudPlus,
            count,
            diameter,
            dimension,
            ellipse,
            ellipseSketchToScale,
            group,
            highlight,
            hyperlink,
            image,
            ink,
            length,
            line,
            note,
            perimeter,
            pinnedAttachment,
            polygon,
            polygonSketchToScale,
            polylength,
            polyline,
            polylineSketchToScale,
            radius,
            rectangle,
            rectangleSketchToScale,
            snapshot,
            textBox,
            textHighlight,
            typewriter,
            volume
        }

        public bool CanAddToToolChest { get; set; }

        public ICommand CreateNewLayerCommand { get; set; }

        public FlyoutImageType ImageType { get; set; }

        public string LayerPath { get; set; }

        /// <summary>
        /// This property is named LayersDataSourceObject here but LayersDataSource on the type and
        /// description flyout, so code that fills both must use each name.
        /// </summary>
        public LayersDataSource LayersDataSourceObject { get; set; }

        public string SubjectPath { get; set; }
    }
}
