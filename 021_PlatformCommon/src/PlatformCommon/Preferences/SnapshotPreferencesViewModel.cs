/*
 * Builds the Snapshot preferences page and seeds its box from APreferences.Keg. The view model's
 * constructor creates the model and box, gives the box an empty resolution list, and copies the
 * two stored snapshot flags into it through the view model's own Keg-backed properties. In this
 * file, nothing copies later box changes back to Keg; only the view model's properties write
 * there.
 */
using Mirilix.PDF.User.Preferences;
using Mirilix.View.Panels;
using SelleTro.Attributes;
using Mirilix.PDF;
using VeldaTix;
using Mirilix.Apple.Resources;

namespace PlatformCommon.Preferences
{
	public class SnapshotPreferencesViewModel : PreferencesPanelViewModel<ISnapshotPreferencesModel>, ISnapshotPreferencesViewModel
	{
		public SnapshotPreferencesViewModel()
			: base()
		{
			Model = new SnapshotPreferencesModel();
			// this needs to be set here because the tab constructor reads this value
			ThisModel.Box.Resolution = Mirilix.Framework.Redline.Factory.PreferencesFactory.Utility.GetEmptyList();
			// The right-hand names are the view model's own properties, so each value read here
			// comes from Keg.
			ThisModel.Box.TakeVectorSnapshots = TakeVectorSnapshots;
			ThisModel.Box.IncludeMarkupsInSnapshots = IncludeMarkupsInSnapshots;
		}

		public bool TakeVectorSnapshots
		{
			get { return APreferences.Keg.SnapshotTakeVector; }
			set { APreferences.Keg.SnapshotTakeVector = value; }
		}
		
		public bool IncludeMarkupsInSnapshots
		{
			get { return APreferences.Keg.SnapshotIncludeMarkups; }
			set { APreferences.Keg.SnapshotIncludeMarkups = value; }
		}
	}

	public class SnapshotPreferencesBoxModel : ReactorObject, ISnapshotPreferencesBoxModel
	{
		public SnapshotPreferencesBoxModel() : base()
		{
			// The title comes from a resource string, not from a literal as in the other boxes.
			Title = Resources.StrFeatureSnapshot;
		}

		/// <summary>
		/// Marked Ignore like Title, so unlike the two flags it carries no PropertyLabel.
		/// </summary>
		[Ignore]
		public Mirilix.Tabs.Properties.IDropDownList Resolution { get; set; }

		private bool _takeVectorSnapshots;

		[PropertyLabel("Take Vector Snapshots")]
		public bool TakeVectorSnapshots
		{
			get { return _takeVectorSnapshots; }
			set
			{
				this.RaiseAndSetIfChanged(ref _takeVectorSnapshots, value, "TakeVectorSnapshots");
			}
		}

		private bool _includeMarkupsInSnapshots;

		[PropertyLabel("Include Markups in Snapshots")]
		public bool IncludeMarkupsInSnapshots
		{
			get { return _includeMarkupsInSnapshots; }
			set
			{
				this.RaiseAndSetIfChanged(ref _includeMarkupsInSnapshots, value, "IncludeMarkupsInSnapshots");
			}
		}

		#region IBoxPanel

		[Ignore]
		public string Title { get; set; }

		#endregion // IBoxPanel
	}

	public class SnapshotPreferencesModel : ISnapshotPreferencesModel
	{
		public SnapshotPreferencesModel()
		{
			Box = new SnapshotPreferencesBoxModel();
		}

		public ISnapshotPreferencesBoxModel Box { get; set; }
	}
}
