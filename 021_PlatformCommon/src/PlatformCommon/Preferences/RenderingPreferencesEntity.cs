/*
 * Builds the Rendering preferences page: the entity creates the view model immediately, the view
 * model creates the model, and the model creates a single private box that holds the render
 * options. Three render settings and the maximum print DPI are drop-down lists; the rest are flags
 * and one percentage.
 */
using Mirilix.View.Panels;
using SelleTro.Attributes;
using Mirilix.PDF.User.Preferences;

namespace PlatformCommon.Preferences
{
    public class RenderingPreferencesViewModel : PreferencesPanelViewModel<IRenderingPreferencesModel>, IRenderingPreferencesViewModel
    {
        public RenderingPreferencesViewModel()
            : base()
        {
            Model = new RenderingPreferencesModel();
        }
    }

    public class RenderingPreferencesModel : IRenderingPreferencesModel
    {
        public RenderingPreferencesModel()
        {
            Box = new RenderingPreferencesBoxModel();
        }

        public IRenderingPreferencesBoxModel Box { get; set; }

        /// <summary>
        /// Private and nested, so it is reachable only through the Box property's interface. The
        /// constructor sets just the "Render Options" title, so the drop-down lists start null, the
        /// flags start false and PageDimPercent starts at zero.
        /// </summary>
        class RenderingPreferencesBoxModel : IRenderingPreferencesBoxModel
        {
            public RenderingPreferencesBoxModel()
                : base()
            {
                Title = "Render Options";
            }

            [PropertyLabel("Rendering Engine")]
            public Mirilix.Tabs.Properties.IDropDownList RenderingEngine { get; set; }

            [PropertyLabel("Rendering Style")]
            public Mirilix.Tabs.Properties.IDropDownList RenderingStyle { get; set; }

            [PropertyLabel("Rendering Rate")]
            public Mirilix.Tabs.Properties.IDropDownList RenderingRate { get; set; }

            [PropertyLabel("Blend Modes")]
            public bool BlendModes { get; set; }

            [PropertyLabel("Enhance Thin Lines")]
            public bool EnhanceThinLines { get; set; }

            [PropertyLabel("Fill Anti-Aliasing")]
            public bool FillAntiAliasing { get; set; }

            [PropertyLabel("CMYK Color Calibration")]
            public bool CMYKColorCalibration { get; set; }

            [PropertyLabel("Use Line Weights")]
            public bool UseLineWeights { get; set; }

            /// <summary>
            /// A float stored exactly as given; this class applies no range check.
            /// </summary>
            [PropertyLabel("Page Dim Percent")]
            public float PageDimPercent { get; set; }

            [PropertyLabel("Maximum Print DPI")]
            public Mirilix.Tabs.Properties.IDropDownList MaximumPrintDPI { get; set; }

            #region IBoxPanel

            [Ignore]
            public string Title { get; set; }

            #endregion // IBoxPanel
        }
    }

    public class RenderingPreferencesEntity : IPreferenceEntity
    {
        /// <summary>
        /// KEY is also the value the constructor gives to Name.
        /// </summary>
        public const string KEY = "Rendering";

        public RenderingPreferencesEntity()
        {
            Name = KEY;
            // Created immediately, unlike the Import/Export entity, which builds its view model on
            // first read.
            ViewModel = new RenderingPreferencesViewModel();
        }

        #region IPreferencesEntity

        /// <inheritdoc/>
        public string Name { get; private set; }

        /// <inheritdoc/>
        public IPreferencesPanelViewModel ViewModel { get; private set; }

        #endregion //IPreferencesEntity

    }
}
