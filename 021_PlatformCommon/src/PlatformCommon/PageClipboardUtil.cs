/*
 * Copies, cuts and pastes PDF pages through the application pasteboard. Copying extracts the
 * selected pages into a temporary PDF on disk and puts a serialized PageClipboardData on the
 * pasteboard; its text starts with that PDF's path. Pasting reads the path back, opens that PDF
 * and inserts all of its pages into the active document. Cutting is a copy followed by deleting
 * the pages inside a document transaction, optionally after a yes/no confirmation. The pasteboard
 * key string used throughout equals PageClipboardData.NAME, and the overloads that take an
 * IBBPasteboard let a caller supply a pasteboard other than the application's.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Mirilix.Apple.Resources;
using Mirilix.PDF;
using Mirilix.PDF.Util;

namespace PlatformCommon
{
  public static class PageClipboardUtil
  {
    const string KEY_CUT_PAGES_MSG = "CutPagesMsg";

    /// <summary>
    /// Marked Serializable because CopyPages turns an instance into bytes with ObjectToByteArray
    /// and PastePages turns bytes back into an instance with ByteArrayToObject; the single string
    /// field is the whole payload.
    /// </summary>
    [Serializable]
    public class PageClipboardData
    {
      public const string NAME = "Mirilix.Windows.Support.PageClipboardUtil.PageClipboardData";

      public PageClipboardData(string pData)
      {
        m_sData = pData;
      }

      public string Data
      {
        get { return m_sData; }
      }

      private string m_sData;
    }

    /// <summary>
    /// Returns null when the document is null or no pages are selected. Otherwise it returns a
    /// newline-separated string: the temp PDF path, the source file name, then 'Pages' followed by
    /// ':'-prefixed page numbers. For example, pages 2 and 5 of report.pdf give
    /// '&lt;temp&gt;/Mirilix Software/CopyBuffer.pdf\nreport.pdf\nPages:2:5'.
    /// </summary>
    public static string GetCopyPageData(Mirilix.PDF.Document pActiveDocument, List<int> pSelectedPages)
    {
      if (pActiveDocument != null && pSelectedPages != null && pSelectedPages.Count > 0)
      {
        // Save copied pages to a temp location...
        Mirilix.PDF.Document tempDoc = Mirilix.Framework.Redline.Core.Documents.CreateTempDocument("CopyBuffer.pdf");

        // Copied pages go in at index 1, behind the temp document's existing first page, so the
        // delete of index 0 below leaves only the copied pages, in their selected order.
        tempDoc.DocCatalog.Pages.Insert(1, pActiveDocument, pSelectedPages);

        // Delete the blank first page...
        var lPagesToDelete = new List<int> { 0 };
        tempDoc.DocCatalog.Pages.Delete(lPagesToDelete, false, false, true);

        // Every copy writes to the same fixed file under the user's temp folder, so each new copy
        // overwrites the previous buffer file.
        String lTempPath = Path.Combine(Path.GetTempPath(), "Mirilix Software");
        
        if (!Directory.Exists(lTempPath))
          Directory.CreateDirectory(lTempPath);

        string lTempPath2 = Path.Combine(lTempPath, "CopyBuffer.pdf");

        tempDoc.SaveAs(lTempPath2, Mirilix.PDF.Document.SaveTypeEnum.OptimizeObjectStreams, -1);

        var lSB = new StringBuilder();
        lSB.Append(lTempPath2);
        lSB.Append('\n');
        lSB.Append(pActiveDocument.FileName);
        lSB.Append('\n');
        lSB.Append("Pages");

        foreach (var lPage in pSelectedPages)
        {
          lSB.Append(':');
          lSB.Append(lPage);
        }

        // Only the temp document object is closed here; the file saved above is what PastePages
        // later opens by path.
        Mirilix.Framework.Redline.Core.Documents.Close(tempDoc);

        return lSB.ToString();
      }

      return null;
    }


    /// <summary>
    /// Copies the pages.
    /// </summary>
    /// <returns> True if the copy was successful. </returns>
    /// <param name="pActiveDocument"> The active document. </param>
    /// <param name="pSelectedPages"> The selected pages. </param>
    public static bool CopyPages(Mirilix.PDF.Document pActiveDocument, List<int> pSelectedPages)
    {
      return CopyPages(pActiveDocument, pSelectedPages, AApplicationBase.Core.Pasteboard);
    }

    /// <summary>
    /// Copies the pages.
    /// </summary>
    /// <returns> True if the copy was successful. </returns>
    /// <param name="pActiveDocument"> The active document. </param>
    /// <param name="pSelectedPages"> The selected pages. </param>
    /// <param name="pPasteboard"> The pasteboard utility. </param>
    public static bool CopyPages(Mirilix.PDF.Document pActiveDocument, List<int> pSelectedPages, IBBPasteboard pPasteboard)
    {
      string lRelevantData = GetCopyPageData(pActiveDocument, pSelectedPages);
      if (!string.IsNullOrEmpty(lRelevantData))
      {
        // The text is wrapped and serialized before it goes on the pasteboard. When
        // GetCopyPageData returns null, nothing is added and false is returned.
        byte[] lBytes = PlatformCommonUtilities.ObjectToByteArray(new PageClipboardData(lRelevantData));
        var lDict = new Dictionary<string, byte[]> { { @"Mirilix.Windows.Support.PageClipboardUtil.PageClipboardData", lBytes } };
        pPasteboard.AddItems(lDict);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Cuts the pages.
    /// </summary>
    /// <param name="pActiveDocument"> The active document. </param>
    /// <param name="pSelectedPages"> The selected pages. </param>
    /// <param name="pAlert"> True to alert. </param>
    public static void CutPages(Mirilix.PDF.Document pActiveDocument, List<int> pSelectedPages, bool pAlert = true)
    {
      CutPages(pActiveDocument, pSelectedPages, AApplicationBase.Core.Pasteboard, pAlert);
    }

    /// <summary>
    /// Cuts the pages.
    /// </summary>
    /// <param name="pActiveDocument"> The active document. </param>
    /// <param name="pSelectedPages"> The selected pages. </param>
    /// <param name="pPasteboard"> The pasteboard. </param>
    /// <param name="pAlert"> True to alert. </param>
    public static void CutPages(Mirilix.PDF.Document pActiveDocument, List<int> pSelectedPages, IBBPasteboard pPasteboard, bool pAlert = true)
    {
      // Resets the input manager to its default interaction first, even when the arguments turn
      // out to be invalid and nothing is cut.
      AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();

      if (pActiveDocument != null && pSelectedPages != null && pSelectedPages.Count > 0)
      {
        // Alert .
        StringBuilder lSB = new StringBuilder();
        lSB.Append(Resources.StrAreYouSureYouWantToCutPages);
        lSB.Append("\r\n\r\n'");
        lSB.Append(System.IO.Path.GetFileName(pActiveDocument.FileName));
        lSB.Append("'\r\n\r\n    ");
        lSB.Append(Resources.StrPages);
        lSB.Append(" : ");
        // The confirmation text shows the file name and the selected pages condensed into ranges
        // by ParsePageListToRanges.
        lSB.Append(PlatformCommonUtilities.ParsePageListToRanges(pSelectedPages, string.Empty, string.Empty));
        lSB.Append("\r\n\r\n");

        if (pAlert)
        {
          // The three-argument calls here and below bind to the private overload, because C#
          // prefers the candidate that needs no default argument. Calling the four-argument public
          // overload instead would show the alert again.
          AApplicationBase.Core.PresentAlertViewYesNo(Resources.StrCutPagesTitle, lSB.ToString(), () => CutPages(pActiveDocument, pSelectedPages, pPasteboard));
        }
        else
        {
          CutPages(pActiveDocument, pSelectedPages, pPasteboard);
        }
      }
    }

    /// <summary>
    /// Deletes pages only when the copy succeeded, so a failed copy never removes pages. The delete
    /// and the view refresh run inside a transaction, and the finally block ends that transaction
    /// even if Delete throws.
    /// </summary>
    private static void CutPages(Mirilix.PDF.Document pActiveDocument,
                             List<int> pSelectedPages, IBBPasteboard pPasteboard)
    {
      if (CopyPages(pActiveDocument, pSelectedPages, pPasteboard))
      {
        pActiveDocument.TransactionStart(Resources.StrCutPagesTitle, DocTransRebuildEnum.ReorderPage);
        try
        {
          pActiveDocument.DocCatalog.Pages.Delete(pSelectedPages);
          var lDocContext = AApplicationBase.Core.ActiveDocumentContext;
          // After the delete, the view is refreshed using the context's current active page index.
          AApplicationBase.Core.PagesChanged(lDocContext, lDocContext.ActivePageIndex, true);
        }
        finally
        {
          pActiveDocument.TransactionEnd();
        }
      }
    }

    /// <summary>
    /// Checks if there are any pages in the clipboard that can be pasted.
    /// </summary>
    /// <returns> Returns true if pages can be pasted. </returns>
    public static bool CanPastePages()
    {
      // Any exception from the pasteboard check is treated as having nothing to paste.
      try
      {
        return AApplicationBase.Core.Pasteboard.Contains(@"Mirilix.Windows.Support.PageClipboardUtil.PageClipboardData");
      }
      catch { return false; }
    }

    /// <summary>
    /// Pastes the pages.
    /// </summary>
    /// <param name="pActiveDocument"> The active document. </param>
    /// <param name="pPageIndex"> The page to add the pages to. </param>
    public static bool PastePages(Mirilix.PDF.Document pActiveDocument, int pPageIndex)
    {
      return PastePages(pActiveDocument, pPageIndex, AApplicationBase.Core.Pasteboard);
    }

    /// <summary>
    /// Pastes the pages.
    /// </summary>
    /// <param name="pActiveDocument"> The active document. </param>
    /// <param name="pPageIndex"> The page to add the pages to. </param>
    /// <param name="pPasteboard"> The pasteboard. </param>
    public static bool PastePages(Mirilix.PDF.Document pActiveDocument, int pPageIndex, IBBPasteboard pPasteboard)
    {
      if (pPasteboard.Contains(@"Mirilix.Windows.Support.PageClipboardUtil.PageClipboardData"))
      {
        var lFetchedClipboardObject = pPasteboard.DataForType(@"Mirilix.Windows.Support.PageClipboardUtil.PageClipboardData");

        // The result is cast with 'as' and only its Data string is forwarded; the page count and
        // file name outputs of the full overload are discarded here.
        var lFetchedClipboardBBData = PlatformCommonUtilities.ByteArrayToObject(lFetchedClipboardObject) as PageClipboardData;

        string lData = lFetchedClipboardBBData.Data;

        int lDummy;
        string lFilenameDummy;

        return PastePages(pActiveDocument, pPageIndex, lData, Resources.StrPastePages, out lDummy, out lFilenameDummy);
      }

      return false;
    }

    /// <summary>
    /// Pastes copied pages.
    /// </summary>
    /// <param name="pActiveDocument"> The active document. </param>
    /// <param name="pPageIndex"> The page to add the pages to. </param>
    /// <param name="pCopyData"> The copy buffer data . </param>
    /// <param name="pTransaction"> Transaction</param>
    /// <param name="pPageCount"> Page count</param>
    /// <param name="pFileName"> The doc filename .</param>
    /// <returns>true, if pages pasted</returns>
    public static bool PastePages(Mirilix.PDF.Document pActiveDocument, int pPageIndex, string pCopyData, string pTransaction,
                                  out int pPageCount, out string pFileName)
    {
      Documents.DocumentOpenResultEnu lOpenRes = new Documents.DocumentOpenResultEnu();
      // The outputs stay -1 and null when the document is null or the buffer file is missing.
      pPageCount = -1;
      pFileName = null;
      AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();

      if (pActiveDocument != null)
      {
        try
        {
          // pCopyData is the string built by GetCopyPageData. Only its first line, the buffer PDF
          // path, is used; the source name and page list are ignored.
          var lValues = pCopyData.Split('\n');

          // Which file are we copying from?      
          pFileName = lValues[0];
          // If the buffer file is missing, no transaction is started and the method falls through
          // to return false.
          if (File.Exists(pFileName))
          {
            var lDocs = new Documents();

            try
            {
              Document lCopyBufferDoc = lDocs.Open(pFileName, ref lOpenRes);

              // Get the page count.
              pPageCount = lCopyBufferDoc.DocCatalog.Pages.Count;

              pActiveDocument.TransactionStart(pTransaction, DocTransRebuildEnum.ReorderPage);
              // Inserting at pPageIndex + 1 places every page of the buffer document directly
              // after the page at pPageIndex; with pPageIndex 2, the pasted pages start at index
              // 3.
              pActiveDocument.DocCatalog.Pages.Insert(pPageIndex + 1, lCopyBufferDoc);
              pActiveDocument.TransactionEnd();

              var lDocContext = AApplicationBase.Core.ActiveDocumentContext;
              AApplicationBase.Core.PagesChanged(lDocContext, lDocContext.ActivePageIndex, true);
            }
            catch (Exception ex)
            {
              // A failure while opening or inserting is reported and the transaction is cancelled
              // rather than rethrown. The method still returns true below, because true here only
              // means the buffer file was found.
              PDFUtil.Report.Err(ex);
              pActiveDocument.TransactionCancel(true);
            }
            finally
            {
              // CloseAll runs on every path, so the buffer document opened through this Documents
              // instance is always closed.
              lDocs.CloseAll(false, true);
            }

            return true;
          }
        }
        finally
        {
        }
      }

      return false;
    }
  }
}
