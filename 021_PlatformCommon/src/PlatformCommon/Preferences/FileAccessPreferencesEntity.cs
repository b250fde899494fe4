/*
 * Describes the file-access preferences panel under the localized file-access name, creating its
 * FileAccessPreferencesViewModel once in the constructor.
 */
using System;
using Mirilix.PDF.User.Preferences;

namespace PlatformCommon.Preferences
{
	public class FileAccessPreferencesEntity : IPreferenceEntity
	{
		public const string KEY = "File Access";
		
		public FileAccessPreferencesEntity()
		{
			Name = Mirilix.Apple.Resources.Resources.StrFileAccess;
			ViewModel = new FileAccessPreferencesViewModel();
		}
		
		public String Name { get; private set; }
		
		public IPreferencesPanelViewModel ViewModel { get; private set; }
	}
}
