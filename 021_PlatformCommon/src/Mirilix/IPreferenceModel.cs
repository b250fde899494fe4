using Mirilix.View.Panels;

namespace Mirilix
{
	namespace PDF.User.Preferences
	{
		/// <summary>
		/// Marker of a preferences panel model; the preferences dialog only builds a panel for an
		/// entity whose model is one. It is the Model of its panel's view model.
		/// </summary>
		public interface IPreferenceModel : IModel
		{
		}
	}
}
