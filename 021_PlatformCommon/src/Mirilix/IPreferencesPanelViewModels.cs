/*
 * Declares empty interfaces, one for each preferences panel, all extending
 * IPreferencesPanelViewModel. They add no members, so their only effect is to give each panel's
 * view model a type of its own that other code can tell apart from the rest, while every panel
 * still shares the base interface.
 */
namespace Mirilix
{
	namespace PDF.User.Preferences
	{
		/// <summary>
		/// View models of the preferences panels; each only gives its panel its own view model type.
		/// </summary>
		public interface IDocumentPreferencesViewModel : IPreferencesPanelViewModel
		{
		}

		public interface IFormsPreferencesViewModel : IPreferencesPanelViewModel
		{
		}

		public interface IGeneralPreferencesViewModel : IPreferencesPanelViewModel
		{
		}

		public interface IGridSnapPreferencesViewModel : IPreferencesPanelViewModel
		{
		}

		public interface IImportExportPreferencesViewModel : IPreferencesPanelViewModel
		{
		}

		public interface IMarkupPreferencesViewModel : IPreferencesPanelViewModel
		{
		}

		public interface INavigationPreferencesViewModel : IPreferencesPanelViewModel
		{
		}

		public interface IRenderingPreferencesViewModel : IPreferencesPanelViewModel
		{
		}

		public interface IStartupPreferencesViewModel : IPreferencesPanelViewModel
		{
		}

		public interface IStudioPreferencesViewModel : IPreferencesPanelViewModel
		{
		}
	}
}
