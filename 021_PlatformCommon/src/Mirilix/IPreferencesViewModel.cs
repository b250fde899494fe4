/*
 * Preferences view model holding named entities, with calls to list them all, fetch one by name,
 * and add one under a name.
 */
using System.Collections.Generic;

namespace Mirilix
{
	namespace PDF.User.Preferences
	{
        public interface IPreferencesViewModel : Tabs.Properties.IPanelViewModel
		{
            List<IPreferenceEntity> GetPreferenceEntities();
            IPreferenceEntity GetEntity(string pName);            
            IPreferenceEntity AddEntity(string pName, IPreferenceEntity pEntity);
        }
	}
}
