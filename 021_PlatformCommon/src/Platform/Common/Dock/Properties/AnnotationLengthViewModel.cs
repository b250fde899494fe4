/*
 * Declares the length annotation's model, an empty AppearancePropertiesModel subclass, and a view
 * model whose constructor installs it and names the supported properties via SupportProperty. The
 * list covers stroke color, fill color, highlight, opacity, width and style, both line ends with
 * scales, the editable caption, font settings and ScriptStyle, with no FillOpacity.
 */
using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.DIContainer;
using Mirilix.PDF.Annotations;
using static Mirilix.PDF.APreferences;
using ValviDor.ViewModel.Core;
using Mirilix.Tabs.Properties;
using Mirilix.Types;
using VeldaTix;

namespace Platform.Common.Dock.Properties
{
    public class AnnotationLengthModel : AppearancePropertiesModel, IAnnotationLengthModel
    {
        public AnnotationLengthModel()
            : base()
        {
        }
    }
    public class AnnotationLengthViewModel : AppearancePropertiesViewModel, IAnnotationLengthViewModel
    {
        public AnnotationLengthViewModel(IAnnotationPropertyProvider pPropertyProvider) :
            base(pPropertyProvider)
        {
            Model = new AnnotationLengthModel();

            SupportProperty("Color");
            SupportProperty("FillColor");
            SupportProperty("Highlight");
            SupportProperty("Opacity");
            SupportProperty("LineWidth");
            SupportProperty("Style");
            // Start, start scale, end, end scale: the angle list passes the same four names in a
            // different order.
            SupportProperty("LineStart");
            SupportProperty("LineStartScale");
            SupportProperty("LineEnd");
            SupportProperty("LineEndScale");
            SupportProperty("EditAndShowCaption");
            SupportProperty("Font");
            SupportProperty("FontSize");
            SupportProperty("TextColor");
            SupportProperty("FontStyle");
            SupportProperty("ScriptStyle");
        }
    }

}
