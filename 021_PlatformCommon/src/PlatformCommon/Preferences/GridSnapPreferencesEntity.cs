using System;
using Mirilix.PDF.User.Preferences;

namespace PlatformCommon.Preferences
{
	public class GridSnapPreferencesEntity : IPreferenceEntity
	{
		/// <summary>
		/// The key doubles as the display name.
		/// </summary>
		public const string KEY = "Grid & Snap";

		public GridSnapPreferencesEntity()
		{
		}
		
		public String Name
		{
			get { return KEY; }
		}
		
		public IPreferencesPanelViewModel ViewModel
		{
			// A new view model is built on every read, so state does not carry between reads.
			get { return new GridSnapPreferencesViewModel(); }
		}
	}
}
