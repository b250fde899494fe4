using Mirilix.Framework;

namespace PlatformCommon
{
  /// <summary>
  /// Persisted through IUserSettings, so acceptance survives restarts.
  /// </summary>
  public interface IEulaManager : IUserSettings
  {
    /// <summary>
    /// Sets the eula acceptance data.
    /// </summary>
    /// <param name="pEulaPath">The path to the Eula's RTF.</param>
    void SetEulaAcceptanceData(string pEulaPath);

    /// <summary>
    /// Checks if the user has accepted this eula previously
    /// </summary>
    /// <param name="pEulaPath">The path to the Eula's RTF.</param>
    /// <returns></returns>
    bool ValidateForPriorEulaAcceptance(string pEulaPath);
  }
}
