/*
 * Builds the Markups Tab preferences page as an entity, a view model, a model and one box, each
 * created by its owner's constructor. Unlike the sibling view models, this one implements no
 * page-specific view-model interface beyond its generic base.
 */
using Mirilix.View.Panels;
using SelleTro.Attributes;
using Mirilix.PDF.User.Preferences;

namespace PlatformCommon.Preferences
{
	public class MarkupsTabPreferencesViewModel : PreferencesPanelViewModel<IMarkupsTabPreferencesModel>
	{
		public MarkupsTabPreferencesViewModel()
			: base()
		{
			Model = new MarkupsTabPreferencesModel();
		}
	}

	public class MarkupsTabPreferencesModel : IMarkupsTabPreferencesModel
	{
		public MarkupsTabPreferencesModel()
		{
			Box = new MarkupsTabPreferencesBoxModel();
		}

		public IMarkupsTabPreferencesBoxModel Box { get; set; }
	}


	public class MarkupsTabPreferencesBoxModel : IMarkupsTabPreferencesBoxModel
	{
		public MarkupsTabPreferencesBoxModel()
			: base()
		{
			Title = "Markups Tab";
		}

		/// <summary>
		/// Starts at zero, since the constructor sets only Title, and no range is enforced here.
		/// </summary>
		[PropertyLabel("Filtered Annotation Dim Percent")]
		public float FilteredAnnotationDimPercent { get; set; }

		[PropertyLabel("Exclude Filtered Markups On Export")]
		public bool ExcludeFilteredMarkupsOnExport { get; set; }

		#region IBoxPanel

		[Ignore]
		public string Title { get; set; }

		#endregion // IBoxPanel
	}

	/// <summary>
	/// Creates its view model immediately, so the model and box exist as soon as this entity does.
	/// </summary>
	public class MarkupsTabPreferencesEntity : IPreferenceEntity
	{
		public const string KEY = "Markups Tab";

		public MarkupsTabPreferencesEntity()
		{
			Name = KEY;
			ViewModel = new MarkupsTabPreferencesViewModel();
		}

		#region IPreferencesEntity

		/// <inheritdoc/>
		public string Name { get; private set; }

		/// <inheritdoc/>
		public IPreferencesPanelViewModel ViewModel { get; private set; }

		#endregion //IPreferencesEntity

	}
}
