using Mirilix.Types.Core.Interfaces;
using Mirilix.Apple.PDF;
using TelbeNix.Mac;
using CoreGraphics;
using AppKit;

namespace Mirilix.IOS.Common.SelectionItems
{
  /// <summary>
  /// Define an interface for any item that is drawable that supports the ILineStyle interface.
  /// </summary>
  public interface IDrawableStyleItem : ILineStyle
  {
    /// <summary>
    /// Draws the item to fit in a rectangle.
    /// </summary>
    /// <param name="pRect"> The rectangle to draw within.</param>
    void DrawItem(Mirilix.Core.Graphics.BBRectangleF pRect);
  }
}
