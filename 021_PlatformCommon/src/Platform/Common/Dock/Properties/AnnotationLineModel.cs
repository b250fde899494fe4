/*
 * Wires up the property panel for line annotations. AnnotationLineModel holds the values and
 * inherits all of them from the appearance model. LineStartEndSubPanel lays out a shape list and a
 * size list side by side. The view model creates its own model and declares which named properties
 * it supports.
 */
using Mirilix.Core.Application.Annotations;
using Mirilix.View.Panels;
using Mirilix.Tabs.Properties;
using PlatformCommon;
using Mirilix.Core.Graphics;
using SelleTro.Attributes;

namespace Platform.Common.Dock.Properties
{
    public class AnnotationLineModel : AppearancePropertiesModel, IAnnotationLineModel
    {
        public AnnotationLineModel() :
            base()
        {
        }
    }

    [Layout(Orientation = SelleTro.Attributes.LayoutAttribute.LayoutOrientation.Horizontal)]
    public class LineStartEndSubPanel : ILineStartEndSubPanel
    {
        public LineStartEndSubPanel() { }

        public IDropDownList Choices { get; set; }

        public IDropDownList Size { get; set; }
    }

    public class AnnotationLineViewModel : AppearancePropertiesViewModel, IAnnotationLineViewModel
    {
        #region Constructors
        public AnnotationLineViewModel(IAnnotationPropertyProvider pPropertyProvider) :
            base(pPropertyProvider)
        {
            // The model is created here rather than passed in. The names registered below are the
            // properties this view model reports as supported, and line start and end each get a
            // separate scale entry.
            Model = new AnnotationLineModel();
            SupportProperty("Color");
            SupportProperty("FillColor");
            SupportProperty("Highlight");
            SupportProperty("Opacity");
            SupportProperty("LineWidth");
            SupportProperty("Style");
            SupportProperty("LineStart");
            SupportProperty("LineStartScale");
            SupportProperty("LineEnd");
            SupportProperty("LineEndScale");
        }
        #endregion // Constructors

    }
}
