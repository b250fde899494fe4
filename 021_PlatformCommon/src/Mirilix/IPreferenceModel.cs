namespace Mirilix
{
	namespace PDF.User.Preferences
	{
		/// <summary>
		/// Marker of a preferences panel model; the preferences dialog only builds a panel for an
		/// entity whose model is one.
		/// </summary>
		public interface IPreferenceModel
		{
		}
	}
}
