/*
 * Supplies default text and control fill colors as CoreGraphics colors.
 */
using CoreGraphics;

namespace PlatformCommon
{
  public interface IDefaultColors
  {
    CGColor TextColor { get; }
    CGColor ControlFill { get; }
  }
}
