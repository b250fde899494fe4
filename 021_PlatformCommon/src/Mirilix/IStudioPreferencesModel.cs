using Mirilix.View.Panels;

namespace Mirilix
{
	namespace PDF.User.Preferences
	{
		/// <summary>
		/// Model of the Studio preferences panel.
		/// </summary>
		public interface IStudioPreferencesModel : IPreferenceModel, IModel
		{
		}
	}
}
