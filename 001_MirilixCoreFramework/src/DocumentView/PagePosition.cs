/*
 * Captures a document view's page index, screen offset, scale, rotation, zoom mode, layout, canvas
 * size and base scale, so a view position can be saved and restored. It is built either from a
 * live document context or from the pipe-separated string that ToString produces. The string
 * constructor first chains to the context constructor and then overwrites the fields it can parse,
 * so any field that fails to parse keeps the context's value. CreateAction maps the saved view
 * corners to PDF coordinates through ScreenToPDF and builds a go-to action from them. Equals and
 * CanLightRefresh test a live context against the saved state.
 */
namespace Mirilix.Core.Framework.DocumentView
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Text;

  using Mirilix.Core.Framework;
  using Mirilix.Core.Graphics;
  using Mirilix.PDF;
	using Mirilix.PDF.Actions;
	using Mirilix.PDF.Util;

  /// <summary>
  /// Saved page location for a Document View
  /// </summary>
  public class PagePosition
  {
    /// <summary>
    /// Set only by the int constructor; when it is null, that constructor fills in fixed defaults
    /// instead of reading view state.
    /// </summary>
    private IDocumentContextCore m_oContext;
    private int m_iPageIndex;
    private BBPointF m_oPageOffset;
    private float m_fPagescale;
    private int m_iPageRotation;
    private ZoomFitEnu m_ePageScaleType;
    private PageLayoutEnum m_ePageLayoutType;
    /// <summary>
    /// Canvas size at capture time, in screen units. The string constructor leaves it at -1 when
    /// the string has no size fields. CreateAction and Equals use it for Custom zoom.
    /// </summary>
    private float m_fDisplayWidth;
    private float m_fDisplayHeight;
    /// <summary>
    /// Base scale the saved Pagescale refers to. The string constructor rescales Pagescale so that
    /// this ends equal, within BBMath.Equals, to the current AFramework.BaseScaleX.
    /// </summary>
    private float m_fBaseScale;

    /// <summary>
    /// initialization with the current values of a document context
    /// </summary>
    /// <param name="pDocumentContext"></param>
    public PagePosition(IDocumentContextCore pDocumentContext)
      : this(pDocumentContext, pDocumentContext.ActivePageIndex)
    {
    }

    public PagePosition(IDocumentContextCore pDocumentContext, string pFromString)
      : this(pDocumentContext, -1)
    {
      // Reset after the chained call, so a 7-field string yields -1 rather than the current canvas
      // size.
      m_fDisplayWidth = -1;
      m_fDisplayHeight = -1;
      m_fBaseScale = AFramework.BaseScaleX;

      // Tracks only whether the page index parsed; the other fields fail independently.
      bool validData = false;
      string[] split = pFromString.Split(new char[] { '|' });
      // Accepts 7, 9 or 10 fields. Fields 7-8 (display size) and field 9 (base scale) are
      // optional. Any other count keeps the chained values, with page index -1.
      if (split.Length == 7 || split.Length == 9 || split.Length == 10)
      {
        // index
        validData = int.TryParse(split[0], out m_iPageIndex);

        // offset
        float x = 0;
        float y = 0;
        // The offset is replaced only when both coordinates parse.
        if (float.TryParse(split[1], System.Globalization.NumberStyles.Float, PDFUtil.NFI, out x)
          && float.TryParse(split[2], System.Globalization.NumberStyles.Float, PDFUtil.NFI, out y))
        {
          m_oPageOffset = new BBPointF(x, y);
        }

        // scale
        float.TryParse(split[3], System.Globalization.NumberStyles.Float, PDFUtil.NFI, out m_fPagescale);

        // rotate
        int.TryParse(split[4], out m_iPageRotation);

        // scale type
        int i;
        if (int.TryParse(split[5], out i))
        {
          // Cast without a range check, unlike the layout below.
          m_ePageScaleType = (ZoomFitEnu)i;
        }

        // layout
        if (int.TryParse(split[6], out i))
        {
          // Undefined layout numbers fall back to SinglePage.
          if (Enum.IsDefined(typeof(PageLayoutEnum), i))
          {
            m_ePageLayoutType = (PageLayoutEnum)i;
          }
          else
          {
            m_ePageLayoutType = PageLayoutEnum.SinglePage;
          }
        }

        if (split.Length == 9 || split.Length == 10)
        {
          // display size
          if (float.TryParse(split[7], System.Globalization.NumberStyles.Float, PDFUtil.NFI, out x)
            && float.TryParse(split[8], System.Globalization.NumberStyles.Float, PDFUtil.NFI, out y))
          {
            m_fDisplayWidth = x;
            m_fDisplayHeight = y;
          }
        }

        // base scale
        if (split.Length == 10 && float.TryParse(split[9], System.Globalization.NumberStyles.Float, PDFUtil.NFI, out x))
        {
          m_fBaseScale = x;

          // if x != AFramework.BaseScaleX, adjust the scale by x / BaseScaleX
          if (!BBMath.Equals(m_fBaseScale, AFramework.BaseScaleX))
          {
            // Example: a saved scale of 1.5 with a saved base of 2, read where BaseScaleX is 1,
            // becomes 1.5 * 2 / 1 = 3, so the on-screen size is kept.
            m_fPagescale *= m_fBaseScale / AFramework.BaseScaleX;
            m_fBaseScale = AFramework.BaseScaleX;
          }
        }
      }

      // Reached both on a bad field count and on an unparsable index (which leaves 0). Without a
      // context the index stays at -1 or 0.
      if (!validData && pDocumentContext != null)
      {
        m_iPageIndex = pDocumentContext.ActivePageIndex;
      }
    }  // end constructor

    /// <summary>
    /// Snapshots the context's current view state under the given page index, which need not be the
    /// active page. With no context it uses scale 1, no rotation, Actual zoom, single page and a
    /// 1024x768 display.
    /// </summary>
    public PagePosition(IDocumentContextCore pDocumentContext, int pPageIndex)
    {
      m_oContext = pDocumentContext;
      m_iPageIndex = pPageIndex;

      // initialize values based on context
      if (m_oContext != null)
      {
        m_oPageOffset = m_oContext.ScreenOffset;
        m_fPagescale = m_oContext.Scale;
        m_iPageRotation = m_oContext.Rotation;
        m_ePageScaleType = m_oContext.ScaleType;
        m_ePageLayoutType = m_oContext.PageLayout;

        // Without a canvas, the display size keeps its default of 0.
        if (m_oContext.DocumentCanvas != null)
        {
          BBSize szCanvas = m_oContext.DocumentCanvas.Size;
          m_fDisplayWidth = szCanvas.Width;
          m_fDisplayHeight = szCanvas.Height;
        }

        m_fBaseScale = AFramework.BaseScaleX;
      }
      else
      {
        m_oPageOffset = BBPointF.Empty;
        m_fPagescale = 1.0f;
        m_iPageRotation = 0;
        m_ePageScaleType = ZoomFitEnu.Actual;
        m_ePageLayoutType = PageLayoutEnum.SinglePage;
        m_fDisplayWidth = 1024;
        m_fDisplayHeight = 768;
        m_fBaseScale = AFramework.BaseScaleX;
      }
    }  // end constructor

    public int PageIndex
    {
      get { return m_iPageIndex; }
    }

    public BBPointF PageOffset
    {
      get { return m_oPageOffset; }
    }

    public float Pagescale
    {
      get { return m_fPagescale; }
    }

    public int PageRotation
    {
      get { return m_iPageRotation; }
    }

    public ZoomFitEnu PageScaleType
    {
      get { return m_ePageScaleType; }
    }

    public PageLayoutEnum PageLayoutType
    {
      get { return m_ePageLayoutType; }
    }

    public float DisplayWidth
    {
      get { return m_fDisplayWidth; }
    }

    public float DisplayHeight
    {
      get { return m_fDisplayHeight; }
    }

    public IDocumentContextCore DocumentContext
    {
      get { return m_oContext; }
    }

    /// <summary>
    /// True when the context still shows the same page, rotation, zoom mode and layout; offset and
    /// scale are not compared.
    /// </summary>
    public bool CanLightRefresh
    {
      get
      {
        // check if the offset is still valid
        if (m_oContext.ActivePageIndex != m_iPageIndex)
        {
          return false;
        }
        if (m_oContext.Rotation != m_iPageRotation)
        {
          return false;
        }
        if (m_oContext.ScaleType != m_ePageScaleType)
        {
          return false;
        }
        if (m_oContext.PageLayout != m_ePageLayoutType)
        {
          return false;
        }
        return true;
      }
    }

    /// <summary>
    /// Create a goto action based on the page scale type
    /// </summary>
    public AAction CreateAction(Document pSourceDoc, Document pEmbeddedDocument, Page pDestinationPage)
    {
      if (pDestinationPage != null)
      {
        // The offset is the page's position in the view, so its negation is the view's top-left
        // corner relative to the page. ScreenToPDF therefore maps it with a zero offset.
        BBPointF ptSourceScreen = new BBPointF(-m_oPageOffset.X, -m_oPageOffset.Y);
        BBPointF ptDestPDF = ScreenToPDF(ptSourceScreen, pDestinationPage, BBPoint.Empty, m_fPagescale, AFramework.BaseScaleX, AFramework.BaseScaleY, m_iPageRotation);

        switch (m_ePageScaleType)
        {
          case ZoomFitEnu.Custom:
            // Opposite corner of the visible area, one saved display size further along each axis.
            BBPointF other = new BBPointF(
              ptSourceScreen.X + m_fDisplayWidth,
              ptSourceScreen.Y + m_fDisplayHeight);

            BBPointF ptDestPDFOther = ScreenToPDF(other, pDestinationPage, BBPoint.Empty, m_fPagescale, AFramework.BaseScaleX, AFramework.BaseScaleY, m_iPageRotation);

            // Min and Abs normalize the rectangle, because rotation can swap or flip axes and
            // either corner may end up lower-left.
            float left = Math.Min(ptDestPDF.X, ptDestPDFOther.X);
            float bottom = Math.Min(ptDestPDF.Y, ptDestPDFOther.Y);
            float width = Math.Abs(ptDestPDF.X - ptDestPDFOther.X);
            float height = Math.Abs(ptDestPDF.Y - ptDestPDFOther.Y);

            BBRectangleF rect = new BBRectangleF(left, bottom, width, height);

            if (pEmbeddedDocument != null)
            {
              ActionGoToE goTo = AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.GoToE) as ActionGoToE;
              goTo.EditFitR(pSourceDoc, pEmbeddedDocument, pDestinationPage, rect, false);
              return goTo;
            }
            else
            {
              ActionGoTo goTo = AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.GoTo) as ActionGoTo;
              goTo.EditFitR(pDestinationPage, rect);
              return goTo;
            }
          case ZoomFitEnu.Actual:

            if (pEmbeddedDocument != null)
            {
              ActionGoToE goTo = AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.GoToE) as ActionGoToE;
              // Actual zoom becomes an XYZ destination at the view's top-left point with zoom 1.
              goTo.EditXYZ(pSourceDoc, pEmbeddedDocument, pDestinationPage, ptDestPDF, 1, false);
              return goTo;
            }
            else
            {
              ActionGoTo goTo = AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.GoTo) as ActionGoTo;
              goTo.EditXYZ(pDestinationPage, ptDestPDF, 1);
              return goTo;
            }
          case ZoomFitEnu.Width:

            if (pEmbeddedDocument != null)
            {
              ActionGoToE goTo = AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.GoToE) as ActionGoToE;
              // The switch reads the page's Rotate value rather than m_iPageRotation. For 90 and
              // 270 the view's vertical axis runs along PDF x (see ScreenToPDF), so FitH receives
              // the x coordinate.
              switch (pDestinationPage.Rotate % 360)
              {
                case 90:
                case 270:
                  goTo.EditFitH(pSourceDoc, pEmbeddedDocument, pDestinationPage, ptDestPDF.X, false);
                  break;
                default:
                  goTo.EditFitH(pSourceDoc, pEmbeddedDocument, pDestinationPage, ptDestPDF.Y, false);
                  break;
              }
              return goTo;
            }
            else
            {
              ActionGoTo goTo = AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.GoTo) as ActionGoTo;
              switch (pDestinationPage.Rotate % 360)
              {
                case 90:
                case 270:
                  goTo.EditFitH(pDestinationPage, ptDestPDF.X);
                  break;
                default:
                  goTo.EditFitH(pDestinationPage, ptDestPDF.Y);
                  break;
              }
              return goTo;
            }
          // Page, and any mode not listed such as Height, fits the whole page and carries no
          // coordinates.
          case ZoomFitEnu.Page:
          default:

            if (pEmbeddedDocument != null)
            {
              ActionGoToE goTo = AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.GoToE) as ActionGoToE;
              goTo.EditFit(pSourceDoc, pEmbeddedDocument, pDestinationPage, false);
              return goTo;
            }
            else
            {
              ActionGoTo goTo = AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.GoTo) as ActionGoTo;
              goTo.EditFit(pDestinationPage);
              return goTo;
            }
        } // end switch
      } // end if

      // A null destination page gives no action.
      return null;
    } // end CreateAction()

    /// <summary>
    /// Comparer
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(object obj)
    {
      // Compares against a live document context, not another PagePosition; any other object
      // yields false.
      IDocumentContextCore other = obj as IDocumentContextCore;
      if (other != null)
      {
        if (m_oContext.Document != other.Document)
        {
          return false;
        }
        if (m_iPageIndex != other.ActivePageIndex)
        {
          return false;
        }
        if (m_ePageScaleType != other.ScaleType)
        {
          return false;
        }
        if (m_ePageLayoutType != other.PageLayout)
        {
          return false;
        }
        if (m_iPageRotation != other.Rotation)
        {
          return false;
        }

        // Once the discrete state matches, offset and scale are checked according to the zoom
        // mode.
        switch (m_ePageScaleType)
        {
          case ZoomFitEnu.Page:
            if (m_oPageOffset == other.ScreenOffset && m_fPagescale == other.Scale)
            {
              return true;
            }
            // For Page, a differing offset or scale breaks out to the final false.
            break;
          case ZoomFitEnu.Width:
            if (!BBMath.Equals(m_fPagescale, m_oContext.Scale))
            {
              // When the scale changed, only the vertical offset is compared, rescaled by the
              // scale ratio. Example: a saved Y of -200 at scale 1 against a context scale of 2
              // expects -400.
              return BBMath.Equals(m_oContext.ScreenOffset.Y, m_oPageOffset.Y * m_oContext.Scale / m_fPagescale);
            }
            return m_oPageOffset == other.ScreenOffset;
          case ZoomFitEnu.Height:
            return m_oPageOffset == other.ScreenOffset;
          case ZoomFitEnu.Actual:
            // Actual additionally requires the saved scale to be exactly 1.
            if (m_oPageOffset == other.ScreenOffset && m_fPagescale == other.Scale && m_fPagescale == 1.0f)
            {
              return true;
            }
            break;
          case ZoomFitEnu.Custom:
            BBSize szCur = m_oContext.DocumentCanvas.Size;
            if (szCur.Width == m_fDisplayWidth && szCur.Height == m_fDisplayHeight)
            {
              // Canvas size is the same, so offset shouldn't change.
              return m_oPageOffset == other.ScreenOffset;
            }

            // The top left corner of what should be in view after resize.
            BBPointF ptTopLeft = BBPointF.Empty;

            // Ratio of what was visible to the new size of the view.
            float fWidthRatio = m_fDisplayWidth / szCur.Width;
            // Example: saved display 800x600 against a 400x600 canvas gives ratios 2 and 1. The
            // width ratio wins, so a saved offset of (-100,-50) becomes (-50,-25).
            float fHeightRatio = m_fDisplayHeight / szCur.Height;

            // Use width or height depending on which is bigger, because one will be
            // letter boxed.

            if (fWidthRatio > fHeightRatio)
            {
              ptTopLeft = new BBPointF(
                                   m_oPageOffset.X / fWidthRatio,
                                   m_oPageOffset.Y / fWidthRatio);


            }
            else
            {
              ptTopLeft = new BBPointF(
                                    m_oPageOffset.X / fHeightRatio,
                                    m_oPageOffset.Y / fHeightRatio);

            }

            // Since view can be moved in intervals of 0.5f of a pixel the tolerance value is 1.0f.
            return PDFUtil.ComparePoint(ptTopLeft, other.ScreenOffset, 1.0f);

        }
      }

      // Reached for non-context objects, for any mismatch, and for modes the switch does not
      // handle.
      return false;
    }  // end Equals()

    /// <summary>
    /// Hash code
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
      // Hashes the serialized string, so every one of the ten fields affects it.
      return this.ToString().GetHashCode();
    } // end GetHashCode()

    /// <summary>
    /// To string
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      // build the string
      StringBuilder str = new StringBuilder();
      // Fields are written in the order the string constructor reads them, always as 10 fields.
      // Floats use PDFUtil.NFI, the same format the constructor parses with.
      str.Append(m_iPageIndex);
      str.Append('|');
      str.Append(m_oPageOffset.X.ToString(PDFUtil.NFI));
      str.Append('|');
      str.Append(m_oPageOffset.Y.ToString(PDFUtil.NFI));
      str.Append('|');
      str.Append(m_fPagescale.ToString(PDFUtil.NFI));
      str.Append('|');
      str.Append(m_iPageRotation);
      str.Append('|');
      // Enums are written as their integer values.
      str.Append((int)m_ePageScaleType);
      str.Append('|');
      str.Append((int)m_ePageLayoutType);
      str.Append('|');
      str.Append(m_fDisplayWidth.ToString(PDFUtil.NFI));
      str.Append('|');
      str.Append(m_fDisplayHeight.ToString(PDFUtil.NFI));
      str.Append('|');
      str.Append(m_fBaseScale.ToString(PDFUtil.NFI));
      return str.ToString();
    } // end ToString()

    /// <summary>
    /// Get the page index from a saved string
    /// </summary>
    /// <param name="pPagePosition"></param>
    /// <returns></returns>
    public static int GetPageIndex(string pPagePosition)
    {
      // Reads only the first field, without building a PagePosition. pos > 0 rejects an empty
      // first field, and -1 means there is no separator or no leading integer.
      int pos = pPagePosition.IndexOf('|');
      if (pos > 0)
      {
        string idxStr = pPagePosition.Substring(0, pos);
        int idx;
        if (Int32.TryParse(idxStr, out idx))
        {
          return idx;
        }
      }
      return -1;
    } // end GetPageIndex()

    /// <summary>
    /// Converts a point from view coordinates to actual PDF coordinates
    /// </summary>
    /// <param name="pScreenPoint">The point to convert</param>
    /// <param name="pPage">The page the point belongs to.</param>
    /// <param name="pOffset">The offset of the page in the view</param>
    /// <param name="pScale">The scale of the page in the view</param>
    /// <param name="pRotation"></param>
    /// <returns>Point converted to PDF coordinates.</returns>
    private static BBPointF ScreenToPDF(BBPointF pScreenPoint, Page pPage, BBPointF pOffset, float pScale, float pBaseScaleX, float pBaseScaleY, int pRotation)
    {
      float x, y;

      // Dividing by scale times base scale turns screen distances into page units. Negative or
      // non-right-angle rotations fall to the default case.
      switch (pRotation % 360)
      {
        default:
          x = (pScreenPoint.X - pOffset.X) / (pScale * pBaseScaleX);
          // Screen y grows downward, so y is measured from the page top. Example at rotation 0,
          // scale 1, base 1, page height 792: screen (10,20) gives (10,772).
          y = pPage.Height - (pScreenPoint.Y - pOffset.Y) / (pScale * pBaseScaleY);
          break;

        case 90:
          // At 90 degrees screen x runs along page y and screen y along page x, so the two are
          // swapped.
          y = (pScreenPoint.X - pOffset.X) / (pScale * pBaseScaleX);
          x = (pScreenPoint.Y - pOffset.Y) / (pScale * pBaseScaleY);
          break;

        case 180:
          x = pPage.Width - (pScreenPoint.X - pOffset.X) / (pScale * pBaseScaleX);
          y = (pScreenPoint.Y - pOffset.Y) / (pScale * pBaseScaleY);
          break;

        case 270:
          y = pPage.Height - (pScreenPoint.X - pOffset.X) / (pScale * pBaseScaleX);
          x = pPage.Width - (pScreenPoint.Y - pOffset.Y) / (pScale * pBaseScaleY);
          break;
      }

      // The page's own conversion is applied last to the rotation-adjusted coordinates.
      return pPage.ConvertToPDF(x, y);
    } // end ScreenToPDF()
  }  // end class PagePosition
}  // end namespace Mirilix.Core.Framework.DocumentView
