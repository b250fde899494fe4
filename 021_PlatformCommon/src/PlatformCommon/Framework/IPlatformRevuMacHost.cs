using AppKit;
using Mirilix.Apple.PDF;
using Mirilix.Core.Framework;
using CoreGraphics;
using Foundation;

namespace PlatformCommon.Framework
{
  public interface IIconCreator
  {
    /// <summary>
    /// The caller supplies both theme variants; the returned icon selects between them.
    /// </summary>
    IThemedIcon CreateThemedIcon(string darkIcon, string lightIcon);
  }
}

namespace PlatformCommon
{
  public interface IThemedIcon
  {
    /// <summary>
    /// Relative path to the icon, given the current state of the SDK
    /// NOTE: Please remove the ext-part from path, mac will find the correct Image/Icon
    /// </summary>
    string LightThemeIconPath { get; }

    /// <summary>
    /// Relative path to the icon, given the current state of the SDK
    /// NOTE: Please remove the ext-part from path, mac will find the correct Image/Icon
    /// </summary>
    string DarkThemeIconPath { get; }

    /// <summary>
    /// HasImage should be checked before these are used.
    /// </summary>
    IBBImage GetBBImage();
    NSImage GetImage();
    bool HasImage { get; }
  }
}
