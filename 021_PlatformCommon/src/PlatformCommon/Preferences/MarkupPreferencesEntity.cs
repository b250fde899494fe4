/*
 * Sets up the Markup preferences page: the entity creates its view model immediately, the view
 * model's constructor creates the model, and the model's constructor creates the one box that
 * holds the ReuseMarkupTools flag.
 */
using Mirilix.View.Panels;
using SelleTro.Attributes;
using Mirilix.PDF.User.Preferences;

namespace PlatformCommon.Preferences
{
	public class MarkupPreferencesViewModel : PreferencesPanelViewModel<IMarkupPreferencesModel>, IMarkupPreferencesViewModel
	{
		public MarkupPreferencesViewModel()
			: base()
		{
			Model = new MarkupPreferencesModel();
		}

	}

	public class MarkupPreferencesModel : IMarkupPreferencesModel
	{
		public MarkupPreferencesModel()
		{
			Box = new MarkupPreferencesBoxModel();
		}

		public IMarkupPreferencesBoxModel Box { get; set; }
	}


	/// <summary>
	/// A public type, so it can be built outside the model. ReuseMarkupTools starts false, and
	/// Title is the fixed "Markup" heading.
	/// </summary>
	public class MarkupPreferencesBoxModel : IMarkupPreferencesBoxModel
	{
		public MarkupPreferencesBoxModel()
			: base()
		{
			Title = "Markup";
		}

		[PropertyLabel("Reuse Markup Tools")]
		public bool ReuseMarkupTools { get; set; }

		#region IBoxPanel

		[Ignore]
		public string Title { get; set; }

		#endregion // IBoxPanel
	}

	public class MarkupPreferencesEntity : IPreferenceEntity
	{
		/// <summary>
		/// Also used as the entity's Name.
		/// </summary>
		public const string KEY = "Markup";

		public MarkupPreferencesEntity()
		{
			Name = KEY;
			ViewModel = new MarkupPreferencesViewModel();
		}

		#region IPreferencesEntity

		/// <inheritdoc/>
		public string Name { get; private set; }

		/// <inheritdoc/>
		public IPreferencesPanelViewModel ViewModel { get; private set; }

		#endregion //IPreferencesEntity

	}
}
