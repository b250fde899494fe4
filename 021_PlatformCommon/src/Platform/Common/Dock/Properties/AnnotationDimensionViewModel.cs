/*
 * Builds the dimension annotation's empty model subclass and a view model that installs it and
 * names its supported properties through SupportProperty. This list differs from the length one
 * only in using ShowCaption rather than EditAndShowCaption; both add ScriptStyle on top of line
 * ends, scales and font settings, and neither includes FillOpacity.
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
using System.Resources;

namespace Platform.Common.Dock.Properties
{
    public class AnnotationDimensionModel : AppearancePropertiesModel, IAnnotationDimensionModel
    {
        public AnnotationDimensionModel() : base()
        {
        }
    }
    
	public class AnnotationDimensionViewModel : AppearancePropertiesViewModel, IAnnotationDimensionViewModel
	{
        public AnnotationDimensionViewModel(IAnnotationPropertyProvider pPropertyProvider) : 
            base(pPropertyProvider)
        {
            Model = new AnnotationDimensionModel();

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
            // This is the only list here to use ShowCaption; every other caption-bearing view
            // model in this folder passes EditAndShowCaption.
            SupportProperty("ShowCaption");
            SupportProperty("Font");
            SupportProperty("FontSize");
            SupportProperty("TextColor");
            SupportProperty("FontStyle");
            SupportProperty("ScriptStyle");    
        }
	}
}
