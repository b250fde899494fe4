using System;
using SelleTro.Attributes;
using Mirilix.Core.Localization.Properties;

namespace Platform.Common.Attributes
{
  /// <summary>
  /// Intended to be used to reference a string from the platform independent core
  /// This attribute uses the ResourceManager from Mirilix.Core.Localization as the
  /// default constructor uses the one from PlatformCommon on MAC
  /// </summary>
  [AttributeUsageAttribute(AttributeTargets.Method | AttributeTargets.Property)]
  public class CorePropertyLabelAttribute : PropertyLabelAttribute
  {
    /// <summary>
    /// Holds the key into the core resource table; the base is constructed with null so its own
    /// lookup is not used.
    /// </summary>
    private readonly string _coreLocName;

    /// <summary>
    /// Constructor to specify the name of the core string
    /// </summary>
    public CorePropertyLabelAttribute(string coreLocName = null) : base(null)
    {
      _coreLocName = coreLocName;
    }

    /// <summary>
    /// Gets the localized string
    /// </summary>
    public override string GetLocalizedString()
    {
      // Looks up in the core ResourceManager using the core culture, not the resource set from
      // PlatformCommon.
      return _coreLocName == null ? null : Resources.ResourceManager.GetString(_coreLocName, Resources.Culture);
    }
  }

}
