using Mirilix.Apple.PDF;
using Mirilix.Core.Localization;
using Mirilix.PDF.User.Preferences;
using Mirilix.Tabs.Properties;

namespace PlatformCommon.Preferences
{
  /// <summary>
  /// Preference page entry for Studio; its name comes from core localisation when constructed.
  /// </summary>
  public class StudioPreferencesEntity : IPreferenceEntity
  {
    public const string KEY = "Studio";

    /// <summary>
    /// Initializes a new instance of the <see cref="StudioPreferencesEntity"/> class.
    /// </summary>
    public StudioPreferencesEntity()
    {
      Name = CoreLocBind.Strings.StrPreferencePanelStudio;
    }

    #region IPreferenceEntity

    /// <summary>
    /// The name of the panel.
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// Left null here; a derived type or other code must assign it.
    /// </summary>
    public IPreferencesPanelViewModel ViewModel { get; protected set; }

    #endregion
  }
}
