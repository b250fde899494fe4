/*
 * Draws a small markup button, a red disc with two white icon paths, on markups whose remote
 * markup is a Studio markup still pending upload. The constructor builds both paths once in a 25
 * by 25 design space. Paint saves the graphics state, transforms that space onto the given
 * bounding box, fills the disc and then the paths, and restores the state. IsSupported accepts any
 * Studio remote markup, but IsVisible also requires the pending-upload flag, so the button stays
 * hidden while that flag is false. Clicking it does nothing.
 */
using Mirilix.Apple.PDF;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFTypes;
using Mirilix.PDF.Remote;
using Mirilix.Core.Application;
using Mirilix.Core.Localization.Properties;
using PlatformCommon;

namespace PlatformCommon.Framework.MarkupButtons
{
  public class MarkupButtonPendingUpload : AMarkupButton
  {
    /// <summary>
    /// Built once and reused on every paint; all its points lie inside the 0 to 25 square that
    /// Paint transforms.
    /// </summary>
    private PDFGraphicsPathCG _cloudGP1;
    /// <summary>
    /// Filled after the first path, so it paints on top wherever the two overlap.
    /// </summary>
    private PDFGraphicsPathCG _cloudGP2;

    public MarkupButtonPendingUpload()
    {
      _cloudGP1 = new PDFGraphicsPathCG();
      // The list ends on its starting point (18.93, 10.32), so the filled outline closes on
      // itself.
      _cloudGP1.AddLines(new[] { 
        new BBPointF(18.93f, 10.32f), new BBPointF(18.97727f, 10.04924f), new BBPointF(19.000690174103f, 9.7748552111407f), new BBPointF(19, 9.5f), 
        new BBPointF(18.9945f, 6.4647163963318f), new BBPointF(16.535282337666f, 4.0055044591236f), new BBPointF(13.5f, 4f), 
        new BBPointF(11.342973923683f, 3.9892813372612f), new BBPointF(9.3825861322879f, 5.2517686067176f), new BBPointF(8.5f, 7.22f), 
        new BBPointF(7.7289402373028f, 6.883472f), new BBPointF(6.8403223860264f, 6.9573297985387f), new BBPointF(6.1354010486603f, 7.4165360740638f), 
        new BBPointF(5.430479423213f, 7.8757423495889f), new BBPointF(5.00379547774f, 8.6587086725044f), new BBPointF(5, 9.5f), 
        new BBPointF(4.998413453269f, 9.7687853587698f), new BBPointF(5.042367479205f, 10.035896144915f), new BBPointF(5.13f, 10.29f), 
        new BBPointF(3.8348970505595f, 10.829244679261f), new BBPointF(2.9935858333874f, 12.09713430798f), new BBPointF(3, 13.5f), 
        new BBPointF(3, 15.433f), new BBPointF(4.5670026226807f, 17f), new BBPointF(6.5f, 17f), new BBPointF(10, 17f), 
        new BBPointF(10.27614f, 17f), new BBPointF(10.5f, 16.77614f), new BBPointF(10.5f, 16.5f), new BBPointF(10.5f, 16.22386f), 
        new BBPointF(10.27614f, 16f), new BBPointF(10f, 16f), new BBPointF(6.5f, 16f), new BBPointF(5.2387806666279f, 15.986450452423f), 
        new BBPointF(4.1851827393472f, 15.03553981948f), new BBPointF(4.0428277174393f, 13.78231f), 
        new BBPointF(3.9004726955314f, 12.52907f), new BBPointF(4.7139517880273f, 11.366082600444f), 
        new BBPointF(5.94f, 11.07f), new BBPointF(6.63f, 10.91f), new BBPointF(6.2399999999995f, 10.309999999996f), 
        new BBPointF(6.0813760466713f, 10.069812106162f), new BBPointF(5.9978291473129f, 9.7878360407259f), 
        new BBPointF(6, 9.5f), new BBPointF(5.9958968127797f, 8.9185118862923f), new BBPointF(6.3304538635957f, 8.3877681975418f), 
        new BBPointF(6.8568519625129f, 8.1406830587841f), new BBPointF(7.383249f, 7.893599f), 
        new BBPointF(8.0052925719644f, 7.9753265880038f), new BBPointF(8.45f, 8.35f), new BBPointF(9f, 8.82f), new BBPointF(9.23f, 8.12f), 
        new BBPointF(9.9006105147943f, 6.0046967404021f), new BBPointF(12.015914384036f, 4.6965434185239f), new BBPointF(14.207989684382f, 5.0414783495364f), 
        new BBPointF(16.40008f, 5.3864132805488f), new BBPointF(18.011418321126f, 7.2809698300344f), 
        new BBPointF(18, 9.5f), new BBPointF(17.995128974736f, 9.8372135526471f), new BBPointF(17.951524869578f, 10.172745292703f), 
        new BBPointF(17.87f, 10.5f), new BBPointF(17.76f, 10.95f), new BBPointF(18.21f, 11.09f), new BBPointF(19.466881356371f, 11.385390128244f), 
        new BBPointF(20.289473655524f, 12.592482413729f), new BBPointF(20.104690614357f, 13.87031f), 
        new BBPointF(19.919907573189f, 15.14814f), new BBPointF(18.789068838358f, 16.072757692907f), 
        new BBPointF(17.5f, 16f), new BBPointF(15f, 16f), new BBPointF(14.72386f, 16f), new BBPointF(14.5f, 16.22386f), new BBPointF(14.5f, 16.5f), 
        new BBPointF(14.5f, 16.77614f), new BBPointF(14.72386f, 17f), new BBPointF(15f, 17f), new BBPointF(17.5f, 17f), 
        new BBPointF(19.433f, 17f), new BBPointF(21f, 15.433f), new BBPointF(21f, 13.5f), new BBPointF(21.00719346226f, 12.121665220247f), 
        new BBPointF(20.193288227621f, 10.871316538639f), new BBPointF(18.93f, 10.32f)
      });

      _cloudGP2 = new PDFGraphicsPathCG();
      // This path also returns to its first point (15.15, 12.85), closing the shape.
      _cloudGP2.AddLines(new[]{
        new BBPointF(15.15f, 12.85f), new BBPointF(15.85f, 12.15f), new BBPointF(12.5f, 8.79f), new BBPointF(9.15f, 12.15f),
        new BBPointF(9.85f, 12.85f), new BBPointF(12f, 10.71f), new BBPointF(12f, 20f), new BBPointF(13f, 20f), new BBPointF(13f, 10.71f),
        new BBPointF(15.15f, 12.85f)});
    }

    /// <summary>
    /// Gets tooltip text.
    /// </summary>
    public override string GetToolTip(AnnotationMarkup pAnnMarkup)
    {
      // Returns the same localized text for every markup; the argument is not read.
      return Resources.StrPendingUpload;
    }

    /// <summary>
    /// Checks if the annotation markup is supported by the markup button.
    /// </summary>
    public override bool IsSupported(AnnotationMarkup pAnnMarkup)
    {
      // Checks only the type; the pending state is left to IsVisible.
      return pAnnMarkup.RemoteMarkup is StudioRemoteMarkup;
    }

    /// <summary>
    /// Checks if the markup button is visible.
    /// </summary>
    public override bool IsVisible(AnnotationMarkup pAnnMarkup)
    {
      // The is check guards the as cast, so the cast result cannot be null. A markup that is not a
      // Studio markup returns false without reading the flag.
      return pAnnMarkup.RemoteMarkup is StudioRemoteMarkup && (pAnnMarkup.RemoteMarkup as StudioRemoteMarkup).IsPendingUpload;
    }

    /// <summary>
    /// Defines the markup button to not have backgrounds.
    /// </summary>
    public override bool ShowButtonBackground { get { return false; } }

    /// <summary>
    /// Paints the markup button.
    /// </summary>
    public override void Paint(APDFGraphics pGraphics, BBRectangleF pBoundingBox)
    {
      // Gets the Graphics of the viewport
      pGraphics.PushGS(GSCloneEnum.Full);

      // Sets transforms
      pGraphics.MultiplyTransform(new BBMatrix(new BBRectangle(0, 0, 25, 25), pBoundingBox));

      // Draws button background circle
      pGraphics.FillColor = BBColor.Red;
      // The disc fills the whole 25 by 25 design square, which is the source rectangle of the
      // transform above, so it covers the area mapped onto pBoundingBox.
      pGraphics.FillEllipse(new BBRectangle(0, 0, 25, 25));

      // Draws button icon
      pGraphics.FillColor = BBColor.White;
      // Filled after the disc so the white paints over the red; both paths use the same
      // transformed coordinates as the disc.
      pGraphics.FillPath(_cloudGP1);
      pGraphics.FillPath(_cloudGP2);

      // Resets the Graphics of the viewport
      pGraphics.PopGS();
    }

    /// <summary>
    /// Executes a command when the markup button is clicked.
    /// </summary>
    public override void Execute(IDocumentCanvasCore pDocumentCanvas, AnnotationMarkup pAnnMarkup)
    {
    }
  }
}
