/*
 * Markups tab preferences model holding one box.
 */
using Mirilix.View.Panels;

namespace Mirilix
{
	namespace PDF.User.Preferences
	{
		public interface IMarkupsTabPreferencesModel: IPreferenceModel, IModel
		{
            IMarkupsTabPreferencesBoxModel Box { get; set; }
		}
	}
}
