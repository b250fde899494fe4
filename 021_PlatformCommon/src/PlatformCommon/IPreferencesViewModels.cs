using Mirilix.PDF.User.Preferences;

namespace PlatformCommon
{
	/// <summary>
	/// View model of the camera preferences panel.
	/// </summary>
	public interface ICameraPreferencesViewModel : IPreferencesPanelViewModel
	{
	}

	/// <summary>
	/// View model of the units preferences panel.
	/// </summary>
	public interface IUnitsPreferencesViewModel : IPreferencesPanelViewModel
	{
	}
}
