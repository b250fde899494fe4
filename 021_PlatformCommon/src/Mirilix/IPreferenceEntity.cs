/*
 * A named preferences entry paired with its read-only panel view model.
 */
namespace Mirilix
{
	namespace PDF.User.Preferences
	{
        public interface IPreferenceEntity
		{
            string Name { get; }

            IPreferencesPanelViewModel ViewModel { get; }
        }
	}
}
