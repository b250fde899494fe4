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

		private GridSnapPreferencesViewModel viewModel;

		public GridSnapPreferencesEntity()
		{
		}
		
		public String Name
		{
			get { return KEY; }
		}
		
		public IPreferencesPanelViewModel ViewModel
		{
			// The view model is built on the first read and reused, so edits carry between reads.
			get { return viewModel ?? (viewModel = new GridSnapPreferencesViewModel()); }
		}
	}
}
