using System.Collections.Generic;
using Mirilix.PDF;

namespace Mirilix.Foundation.Core
{
	/// <summary>
	/// Manages the active profile and profile data. While this class manages the state of the profile, it does not
	/// handle the actual loading and saving. That is dependent on the front end.
	/// </summary>
	public interface IProfileManager
	{
		/// <summary>
		/// Loads the profiles from the profile path.
		/// </summary>
		void Load();
		
		/// <summary>
		/// Gets or sets the active profile. This can return null if none are currently loaded.
		/// </summary>
		IProfileItem ActiveProfile { get; set; }
		
		/// <summary>
		/// Gets or sets the profile path. This is the directory to find profiles.
		/// </summary>
		string ProfilePath { get; set; }
		
		/// <summary>
		/// Gets the list of profiles that have been loaded from the profile path.
		/// </summary>
		List<IProfileItem> Profiles { get; }
	}
	
}
