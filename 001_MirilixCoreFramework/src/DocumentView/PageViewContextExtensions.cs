namespace Mirilix.Core.Framework.DocumentView
{
  using Mirilix.Core.Graphics;
  using Mirilix.PDF;

  /// <summary>
  /// Screen to PDF conversion of a page view with the rotation and scale of a document context
  /// </summary>
  public static class PageViewContextExtensions
  {
    public static BBPointF ScreenToPDF(this PageView pPageView, IDocumentContextCore pContext, BBPointF pScreenPoint, float pBaseScaleX, float pBaseScaleY)
    {
      return pPageView.ScreenToPDF(pContext.Rotation, pContext.Scale, pScreenPoint, pBaseScaleX, pBaseScaleY);
    }

    public static BBRectangleF ScreenToPDF(this PageView pPageView, IDocumentContextCore pContext, BBRectangleF pScreenRect, float pBaseScaleX, float pBaseScaleY)
    {
      return pPageView.ScreenToPDF(pContext.Rotation, pContext.Scale, pScreenRect, pBaseScaleX, pBaseScaleY);
    }
  }
}
