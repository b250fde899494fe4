/*
 * Builds the Navigation preferences page, whose mouse-wheel box is seeded from APreferences.Keg.
 * The view model's constructor creates the model and box, then copies the stored sensitivity and
 * wheel-reversal values into the box. Separately, the view model exposes Sensitivity and
 * ReverseMouseWheelWhenZooming properties that read and write Keg directly, while the box keeps
 * its own fields and updates them through RaiseAndSetIfChanged. An options box is also defined,
 * using plain auto-properties.
 */
using Mirilix.View.Panels;
using SelleTro.Attributes;
using Mirilix.PDF;
using Mirilix.PDF.User.Preferences;
using VeldaTix;

namespace PlatformCommon.Preferences
{
    public class NavigationPreferencesViewModel : PreferencesPanelViewModel<INavigationPreferencesModel>, INavigationPreferencesViewModel
    {
        public NavigationPreferencesViewModel()
            : base()
        {
            // The model and its mouse-wheel box must be created first, because the two copies
            // below reach that box through ThisModel.
            Model = new NavigationPreferencesModel();
            // this needs to be set here because the tab constructor reads this value
            ThisModel.MouseWheel.Sensitivity = APreferences.Keg.MouseWheelSensitivity;
            ThisModel.MouseWheel.ReverseMouseWheelWhenZooming = APreferences.Keg.MouseWheelInvert;
        }

		// these properties were created because the algorithm for setting the sensitivity of the mouse wheel is different on Win vs Mac
		public int Sensitivity
		{
			// No clamping happens on this path: whatever is assigned goes straight to Keg.
			get { return APreferences.Keg.MouseWheelSensitivity; }
			set { APreferences.Keg.MouseWheelSensitivity = value; }
		}

		public bool ReverseMouseWheelWhenZooming
		{
			get { return APreferences.Keg.MouseWheelInvert; }
			set { APreferences.Keg.MouseWheelInvert = value; }
		}
	}

    public class NavigationPreferencesModel : INavigationPreferencesModel
    {
        public NavigationPreferencesModel()
        {
            MouseWheel = new NavigationPreferencesMouseWheelBoxModel();
        }

        public INavigationPreferencesMouseWheelBoxModel MouseWheel { get; set; }
    }


    public class NavigationPreferencesMouseWheelBoxModel : VeldaTix.ReactorObject, INavigationPreferencesMouseWheelBoxModel
    {
        public NavigationPreferencesMouseWheelBoxModel()
            : base()
        {
            Title = "Mouse Wheel";
        }

		private int _severity;
		private bool _reverseWheel;

        [PropertyLabel("Sensitivity:")]
        [Increment(MaxValue = 20, MinValue = 0, Increment = 1)]
        public int Sensitivity
        {
            get { return _severity; }
            set
            {
                // The value is clamped to the range 1 to 20 before it is stored: 0 becomes 1, 25
                // becomes 20, and 7 is stored unchanged.
                int v = value;
                if (v < 1) v = 1;
                else if (v > 20) v = 20;
                this.RaiseAndSetIfChanged(ref _severity, v, "Sensitivity");
            }
        }

        [PropertyLabel("Reverse Mouse Wheel when Zooming")]
        public bool ReverseMouseWheelWhenZooming
        {
            get { return _reverseWheel; }
            set
            {
                this.RaiseAndSetIfChanged(ref _reverseWheel, value, "ReverseMouseWheelWhenZooming");
            }
        }

        #region IBoxPanel
        [Ignore]
        public string Title { get; set; }
        #endregion
    }

	/// <summary>
	/// Holds display options as plain auto-properties without RaiseAndSetIfChanged; the constructor
	/// sets only the "Options" title.
	/// </summary>
	public class NavigationPreferencesOptionsBoxModel : INavigationPreferencesOptionsBoxModel
	{
		public NavigationPreferencesOptionsBoxModel()
			: base()
		{
			Title = "Options";
		}

		[PropertyLabel("Synchronize Views")]
		public bool SynchronizeViews { get; set; }

		[PropertyLabel("Mode")]
		public Mirilix.Tabs.Properties.IDropDownList Mode { get; set; }

		[PropertyLabel("Enable Horizontal Scrollbar")]
		public bool EnableHorizontalScrollbar { get; set; }

		[PropertyLabel("Single Page Mode")]
		public bool ShowVerticalScrollbarOnLeft { get; set; }

		[PropertyLabel("Show Full Screen Crosshair")]
		public bool ShowFullScreenCrosshair { get; set; }

		[PropertyLabel("Lock Panning In Fit Width")]
		public bool LockPanningInFitWidth { get; set; }

		#region IBoxPanel

		[Ignore]
		public string Title { get; set; }

		#endregion // IBoxPanel
	}

    /// <summary>
    /// Constructing the entity builds the view model immediately, and that constructor reads Keg to
    /// seed the mouse-wheel box.
    /// </summary>
    public class NavigationPreferencesEntity : IPreferenceEntity
    {
        public const string KEY = "Navigation";

        public NavigationPreferencesEntity()
        {
            Name = KEY;
            ViewModel = new NavigationPreferencesViewModel();
        }

        #region IPreferencesEntity

        /// <inheritdoc/>
        public string Name { get; private set; }

        /// <inheritdoc/>
        public IPreferencesPanelViewModel ViewModel { get; private set; }

        #endregion //IPreferencesEntity

    }
}
