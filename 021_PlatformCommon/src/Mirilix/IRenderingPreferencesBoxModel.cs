/*
 * Rendering preferences box. Engine, style, rate and maximum print DPI are drop-down lists. Five
 * flags switch blend modes, thin-line enhancement, fill anti-aliasing, CMYK color calibration and
 * line weights. PageDimPercent is a float.
 */
using System;
using Mirilix.PDF.User.Preferences;
using Mirilix.Tabs.Properties;
using Mirilix.View;
using Mirilix.View.Panels;

namespace Mirilix
{
    namespace PDF.User.Preferences
    {
        public interface IRenderingPreferencesBoxModel : IBoxPanel, IModel
        {
            IDropDownList RenderingEngine { get; set; }
            IDropDownList RenderingStyle { get; set; }
            IDropDownList RenderingRate { get; set; }

            Boolean BlendModes { get; set; }
            Boolean EnhanceThinLines { get; set; }
            Boolean FillAntiAliasing { get; set; }
            Boolean CMYKColorCalibration { get; set; }
            Boolean UseLineWeights { get; set; }
            Single PageDimPercent { get; set; }

            IDropDownList MaximumPrintDPI { get; set; }
        }
    }
}
