/*
 * Builds the polyline annotation's view model, which installs an AnnotationPolylineModel and names
 * ten properties through SupportProperty. It shares the line-end settings of the length and
 * dimension lists but has no FillOpacity, caption, font or text color entries, so nothing
 * text-related is listed.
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
    public class AnnotationPolylineViewModel : AppearancePropertiesViewModel, IAnnotationPolylineViewModel
    {
        public AnnotationPolylineViewModel(IAnnotationPropertyProvider pPropertyProvider) :
            base(pPropertyProvider)
        {
            Model = new AnnotationPolylineModel();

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
    }
}
