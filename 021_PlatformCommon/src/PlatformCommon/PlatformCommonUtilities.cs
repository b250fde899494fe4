/*
 * Static helpers shared across the Mac app. They build paths under the Documents, library and
 * cache folders, check file types, convert images through the PDF graphics layer, set annotation
 * text, find pages in a document view, and convert between page lists and range strings. The only
 * shared state is the extension set cached on the first IsValidFile call. The range helpers differ
 * in numbering: ParsePageListToRanges shifts 0-based pages to 1-based text, while
 * GetPageRangeFromList and GetListFromPageRange keep values as given.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Collections.Generic;

using Mirilix.Framework.Doc.Interface;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.Views;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using static Mirilix.PDF.Adapter.Adapters;
using Mirilix.PDF.Annotations;
using static Mirilix.PDF.Documents;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Apple.PDF;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.IO;
using Mirilix.PDF.Stamp;
using Mirilix.Core.Framework;
using Mirilix.Foundation.Core;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF.Plugins;
using Foundation;
using CoreGraphics;
using Mirilix.PDF.PDFGraphics;

namespace PlatformCommon
{
	public static class PlatformCommonUtilities
	{
		#region Constants
		public const string PDF_EXTENSION = ".pdf";
		public const string DEGREE_SYMBOL = "°";
		#endregion Constants

		#region Member Variables
		/// <summary>
		/// Null until the first IsValidFile call fills it from Core.Container.ValidExtensions;
		/// after that it is reused for the life of the process.
		/// </summary>
		static HashSet<string> s_oValidExtensions = null;
		#endregion Member Variables

		/// <summary>
		/// Gets the name of the copy destination.
		/// </summary>
		/// <returns>The copy destination name.</returns>
		/// <param name="pAccount">P account.</param>
		public static string GetCopyDestinationName(ACloudStorageAccount pAccount)
		{
			// The base candidate is Documents/<account name>/<username>.
			string sPath = 	System.IO.Path.Combine(DocumentsFolder, pAccount.AccountName,pAccount.Credentials.Username);    
			int iSuffix = 0;
			string sCandidate = sPath;
			// The counter is appended straight to the name: if ".../Acct/bob" and ".../Acct/bob1"
			// exist, the result is ".../Acct/bob2". An existing file with that name, as opposed to
			// a folder, does not count as taken.
			while (System.IO.Directory.Exists(sCandidate))
			{
				sCandidate = sPath + ++iSuffix;
			}
			return sCandidate;
		}
        
		/// <summary>
		/// Gets the disabled image.
		/// </summary>
		/// <returns>The disabled image.</returns>
		/// <param name="pImage">P image.</param>
		public static CGImage GetDisabledImage(CGImage pImage)
		{
			var colorSpace = CGColorSpace.CreateDeviceGray();
			IPDFGraphicsFactory oFactory = PDFFactory.Worker.CreatePDFGraphicsFactory();
			PDFGraphicsCG oImageGraphics = new PDFGraphicsCG(oFactory);
			// Both bitmaps are 8-bit gray, sized by dividing the source by Core.BaseDeviceScale
			// and truncating; a 65-pixel width at scale 2 gives 32.
			oImageGraphics.CreateBackgroundGraphics((int)(pImage.Width / Core.BaseDeviceScale), (int)(pImage.Height / Core.BaseDeviceScale), 8, 0, CGColorSpace.CreateDeviceGray(), 0);
			oImageGraphics.DrawImage(new DrawImageNormal(oFactory, pImage), new Mirilix.Core.Graphics.BBRectangleF(0, 0, pImage.Width, pImage.Height));
			PDFGraphicsCG oMaskGraphics = new PDFGraphicsCG(oFactory);
			// This context is alpha-only, so drawing the source into it keeps just the source's
			// transparency.
			oMaskGraphics.CreateBackgroundGraphics((int)(pImage.Width / Core.BaseDeviceScale), (int)(pImage.Height / Core.BaseDeviceScale), 8, 0, CGColorSpace.CreateDeviceGray(), CGImageAlphaInfo.Only);
			//Convert to grayscale
			oMaskGraphics.DrawImage(new DrawImageNormal(oFactory, pImage), new Mirilix.Core.Graphics.BBRectangleF(0, 0, pImage.Width, pImage.Height));
			CGImage oTemp = (oImageGraphics.RawGraphics as CGBitmapContext).ToImage();
			CGImage oMask = (oMaskGraphics.RawGraphics as CGBitmapContext).ToImage();
			// The gray image is returned with the alpha-only image applied through WithMask.
			return oTemp.WithMask(oMask);
		}

		/// <summary>
		/// Object to byte array.
		/// </summary>
		/// <returns>The to byte array.</returns>
		/// <param name="pObj">P object.</param>
		public static byte[] ObjectToByteArray(Object pObj)
		{
			// Null in gives null out, instead of a serialization error.
			if (pObj == null)
			{
				return null;
			}
			BinaryFormatter bf = new BinaryFormatter ();
			MemoryStream ms = new MemoryStream ();
			bf.Serialize (ms, pObj);
			return ms.ToArray ();
		}

		/// <summary>
		/// Byte array to object.
		/// </summary>
		/// <returns>The to object.</returns>
		/// <param name="pBytes">P bytes.</param>
		public static object ByteArrayToObject(byte[]pBytes)
		{
			var secondstream = new System.IO.MemoryStream();
			var formatter = new BinaryFormatter ();
			secondstream.Write (pBytes, 0, pBytes.Length);
			// Write leaves the position at the end of the stream, so it must be rewound first or
			// Deserialize would start reading at the end.
			secondstream.Seek (0, System.IO.SeekOrigin.Begin);
			return formatter.Deserialize(secondstream);
		}

		/// <summary>
		/// Gets the documents folder.
		/// </summary>
		/// <value>The documents folder.</value>
		public static string DocumentsFolder
		{
			get
			{
				// Uses the first URL the file manager reports for the Documents directory in the
				// user domain.
				return  Foundation.NSFileManager.DefaultManager.GetUrls (Foundation.NSSearchPathDirectory.DocumentDirectory, Foundation.NSSearchPathDomain.User)[0].Path;
			}
		}

		/// <summary>
		/// Strip leading forward slash.
		/// </summary>
		/// <returns>The leading forward slash.</returns>
		/// <param name="pPath">P path.</param>
		public static string StripLeadingForwardSlash(string pPath)
		{
			// TrimStart removes every leading separator, not just one: "//a/b" becomes "a/b".
			return pPath.TrimStart (Path.DirectorySeparatorChar);
		}

		/// <summary>
		/// Checks for file open.
		/// </summary>
		/// <returns><c>true</c> if file is open, <c>false</c> otherwise.</returns>
		/// <param name="pFile">File.</param>
		/// <param name="pEmptyIsFalse">If set to <c>true</c>, an empty file name will return false.  Set to false by default. This is primarily for use with the DCN.</param>
		public static bool IsFileOpen(string pFile, bool pEmptyIsFalse = false)
		{
			// A null or empty name counts as open unless pEmptyIsFalse is set.
			if (String.IsNullOrEmpty(pFile) == true)
			{
				if (pEmptyIsFalse == false)
				{
					return true;
				}
				return false;
			}
			// Any non-null entry for the name in Core.Documents means the file is open.
			var oRevuDoc = Core.Documents[pFile];
			return  oRevuDoc!=null;
		}

		/// <summary>
		/// Normalizes the server path.
		/// </summary>
		/// <returns>The server path.</returns>
		/// <param name="pPath">Ppath.</param>
		public static string NormalizeServerPath(string pPath)
		{
			//Check to see if however Studio/the server returns a path will now break reloading status metadata.  Starting with Windows, all system paths will start with a C:.
			// With mobile thit is not the case, so we will no longer require that the system path begin with an escape character to be accepted.  However, if it does we
			// will strip it off so that we have a consistent relative path going forward.
			if (pPath.StartsWith (Path.DirectorySeparatorChar.ToString ()))
			{
				// All leading separators are removed, so "/Projects/a.pdf" and "//Projects/a.pdf"
				// both become "Projects/a.pdf". A path without a leading separator is returned
				// unchanged.
				return pPath.TrimStart (Path.DirectorySeparatorChar);
			}
			return pPath;
		}


		/// <summary>
		/// Determines if is valid file the specified pFile.
		/// </summary>
		/// <returns><c>true</c> if is valid file the specified pFile; otherwise, <c>false</c>.</returns>
		/// <param name="pFile">P file.</param>
		public static bool IsValidFile(string pFile)
		{
			// The extension is lowercased before the lookup, so "Plan.PDF" is checked as ".pdf".
			string sExt = System.IO.Path.GetExtension(pFile).ToLower();
			if (s_oValidExtensions == null)
			{
				// Loaded once; later changes to the container's list are not seen by this method.
				s_oValidExtensions = Core.Container.ValidExtensions();
			}
			var fileName = Path.GetFileName(pFile);
			// Names starting with a dot, such as "._Plan.pdf", are rejected even when their
			// extension is valid.
			if (fileName.StartsWith("."))
			{
				//This is a mac file
				return false;
			}
			return s_oValidExtensions.Contains(sExt);
		}

		/// <summary>
		/// Gets the full path of file in cloud data.
		/// </summary>
		/// <returns>The full path ofthe file in cloud data.</returns>
		/// <param name="pRelativePath">Path of a path and file, starting from the Root folder of Cloud Data.</param>
		public static string GetFullPathofFileInCloudData(string pRelativePath)
		{
			// Resolves the app root folder, then appends "CloudData" and the relative path.
			// Path.Combine discards earlier parts when a later one is rooted, so "/Folder/a.pdf"
			// would ignore the root entirely.
			string sRoot = (Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateDirectorySourceFactory().Create (BBFolders.RootDirectory)).DirectoryPath;
			return Path.Combine(sRoot,"CloudData",pRelativePath);
		}

		/// <summary>
		/// Tos the list.
		/// </summary>
		/// <returns>The list.</returns>
		/// <param name="pInput">P input.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		/// <typeparam name="U">The 2nd type parameter.</typeparam>
		public static List<U> ToList<T, U>(this IEnumerable<T> pInput)
			where T : class
			where U : class
		{
			// Each item is cast with "as", so items that are not a U become null entries. The
			// result therefore always has the same length as the input.
			List<U> oResult = new List<U>();
			foreach (T oItem in pInput)
			{
				oResult.Add(oItem as U);
			}
			return oResult;
		}

		/// <summary>
		/// Gets the full path of file in library.
		/// </summary>
		/// <returns>The full path of file in library.</returns>
		/// <param name="pRelativePath">Path of a path and file, starting from the Root folder of the App.</param>
		public static string GetFullPathOfFileInLibrary(string pRelativePath)
		{
			string sRoot = (Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateDirectorySourceFactory().Create (BBFolders.RootDirectory)).DirectoryPath;
			// Uses the same root as GetFullPathofFileInCloudData but without the CloudData level;
			// a rooted pRelativePath replaces the root.
			return Path.Combine(sRoot, pRelativePath);
		}

		/// <summary>
		/// Adds the spaces if necessary.
		/// </summary>
		/// <param name="pText">P text.</param>
		/// <param name="pLocation">P location.</param>
		public static void AddSpacesIfNecessary(PDFRichText pText, int pLocation)
		{
			// Pads the end with spaces until Count reaches pLocation: a Count of 3 and a pLocation
			// of 5 adds two spaces. If Count is already at least pLocation, nothing changes.
			while (pText.Count < pLocation)
			{
				pText.Insert(pText.Count, " ");
			}
		}

		/// <summary>
		/// Determines whether this instance is file extension PDF file the specified pFile.
		/// </summary>
		/// <returns><c>true</c> if this instance is file extension PDF file the specified pFile; otherwise, <c>false</c>.</returns>
		/// <param name="pFile">The file path</param>
		public static bool IsPDFFile(string pFile)
		{
			// Compares only the final extension and ignores case: "a.PDF" is a PDF, "a.pdf.bak" is
			// not.
			return (String.Compare(Path.GetExtension(pFile), PDF_EXTENSION, StringComparison.OrdinalIgnoreCase) == 0);
		}

		/// <summary>
		/// Gets the name of the directory.
		/// </summary>
		/// <returns>The directory name</returns>
		/// <param name="pDirectory">The full path of the directory.</param>
		public static string GetDirectoryName(string pDirectory)
		{
			// We will handle both drives and directories
			int iLastSlashPos = pDirectory.LastIndexOf(Path.DirectorySeparatorChar);

			string sDirectory = pDirectory;
			if (iLastSlashPos != -1)
			{
				// Takes everything after the last separator: "/Users/x/Plans" gives "Plans", and a
				// path ending in a separator gives an empty string. A name with no separator is
				// returned whole.
				sDirectory = pDirectory.Substring(iLastSlashPos + 1, pDirectory.Length - 1 - iLastSlashPos);
			}

			return sDirectory;
		}

		/// <summary>
		/// Gets the cache folder.
		/// </summary>
		/// <value>The cache folder.</value>
		public static string CacheFolder
		{
			get
			{
				return Environment.GetFolderPath(Environment.SpecialFolder.InternetCache);
			}
		}

		/// <summary>
		/// Gets the library folder.
		/// </summary>
		/// <value>The library folder.</value>
		public static string LibraryFolder
		{
			get
			{
				// Resolved again through the directory source factory on every read; nothing is
				// cached.
				return Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateDirectorySourceFactory().Create (BBFolders.RootDirectory).DirectoryPath;
			}
		}

		/// <summary>
		/// Gets the first thumbnail root path.
		/// </summary>
		/// <value>The first thumbnail root path.</value>
		public static string FirstThumbnailRootPath
		{
			get
			{
				// Joined with literal forward slashes and ending in a slash, so a file name can be
				// appended directly.
				return LibraryFolder + "/Thumbnails/";
			}
		}

		/// <summary>
		/// Setting the comments on an annotation with both serialize the comments text to contents and RichText.
		/// The comments will be upgraded into a single java textbox if it has the text by calling LoadFlatText in the getter.
		/// </summary>
		/// <param name="pAnnotation">Annotation.</param>
		/// <param name="value">Value.</param>
		public static void SetAnnotationComments(Annotation pAnnotation, string value)
		{
			// Null is stored as an empty string, and the same value then goes to both Contents and
			// the rich text.
			if (value == null)
			{
				value = string.Empty;
			}

			pAnnotation.Contents = value;

			// Only markup annotations carry rich text; the null-conditional chain also skips those
			// whose RichText is null.
			if (pAnnotation is AnnotationMarkup annotationMarkup)
			{
				annotationMarkup?.RichText?.LoadFlatText(value);
			}
		}
        
		/// <summary>
		/// Finds the nearest page to the screen point.
		/// </summary>
		/// <returns><c>true</c> if a nearby page is found; otherwise, <c>false</c>.</returns>
		/// <param name="pContext">Context.</param>
		/// <param name="pPoint">Point.</param>
		/// <param name="pPage">Page.</param>
		/// <param name="pPDFPoint">The converted PDF point.</param>
		public static bool TryFindNearestPage(IDocumentContext pContext, Mirilix.Core.Graphics.BBPointF pPoint, out Mirilix.PDF.Page pPage, out Mirilix.Core.Graphics.BBPointF pPDFPoint)
		{
			// An exact hit from the context wins; the fallback below runs only when no page
			// contains the point.
			if (pContext.TryFindPage(pPoint, out pPage, out pPDFPoint) == true)
			{
				return true;
			}
			pPDFPoint = pPoint;
			// The incoming point is passed through PDFToScreen to get the display point that is
			// measured against each page's display rectangle.
			Mirilix.Core.Graphics.BBPointF pDisplayPoint = pContext.DocumentCanvas.PDFToScreen(pPDFPoint);
			pPage = null;
			// Single-page layouts get no nearest-page search, so the method fails with pPage null
			// and pPDFPoint equal to the input.
			if (pContext.PageLayout != Mirilix.PDF.PageLayoutEnum.SinglePage && pContext.PageLayout != Mirilix.PDF.PageLayoutEnum.SinglePageContinuous)
			{
				var oPages = pContext.GetFitPages();
				int iIndex = 0;
				int iClosestIndex = -1;
				float fClosestDist = float.MaxValue;
				foreach (var oView in oPages)
				{
					var pRect = oView.DisplayRectangleF;
					// Distance is vertical only, measured to the nearer of the page's top and
					// bottom edges. With pages spanning 0–100 and 110–210 and a Y of 105, both
					// distances are 5, and the strict less-than keeps the earlier page.
					var dist = Math.Min(Math.Abs(pDisplayPoint.Y - pRect.Top), Math.Abs(pDisplayPoint.Y - pRect.Bottom));
					if (dist < fClosestDist)
					{
						iClosestIndex = iIndex;
						fClosestDist = dist;
					}
					++iIndex;
				}
				if (iClosestIndex >= 0)
				{
					pPage = oPages[iClosestIndex].Page;
					// Converts the display point into the chosen page's PDF space using the
					// framework's base scale.
					pPDFPoint = oPages[iClosestIndex].ScreenToPDF(pContext, pDisplayPoint, AFramework.BaseScaleX, AFramework.BaseScaleY);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Sets the current page to the specified page.
		/// </summary>
		/// <returns><c>true</c> if the page was found and set; otherwise, <c>false</c></returns>
		/// <param name="pContext">Context.</param>
		/// <param name="pPage">Page.</param>
		public static bool SetPage(IDocumentContext pContext, Mirilix.PDF.Page pPage)
		{
			var pPages = pContext.GetFitPages();
			foreach (var oView in pPages)
			{
				// Matches the first view showing this page by reference. If SetPage fails for that
				// view, the loop stops and no later view is tried.
				if (oView.Page == pPage)
				{
					if (pContext.SetPage(oView) == true)
					{
						return true;
					}
					break;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the stamp image.
		/// </summary>
		/// <returns>The stamp image.</returns>
		/// <param name="pStampFile">Path to the stamp PDF.</param>
		public static IBBImage GetStampImage(string pStampFile)
		{
			string sLogDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Mirilix Software/Revu");
			if (System.IO.Directory.Exists(sLogDir) == false)
			{
				System.IO.Directory.CreateDirectory(sLogDir);
			}
			DocumentOpenResultEnu eResult = default(DocumentOpenResultEnu);
            using (var oStampWrapper = new StampWrapper(pStampFile))
            {
                // If the stamp cannot be opened, the wrapper is still disposed by the using block
                // and null is returned.
                if (oStampWrapper.Open(ref eResult) == true)
                {
                    int iWidth = 48;
                    int iHeight = 24;
                    IPDFGraphicsFactory factory = PDFFactory.Worker.CreatePDFGraphicsFactory();
                    PDFGraphicsCG oStampGraphics = new PDFGraphicsCG(factory);
                    // A fixed 48x24 RGB canvas with 4 bytes per pixel, so each row is 4 × 48 = 192
                    // bytes.
                    oStampGraphics.CreateBackgroundGraphics(iWidth, iHeight, 8, 4 * iWidth, CoreGraphics.CGColorSpace.CreateDeviceRGB());
                    oStampGraphics.ScaleTransform(1, -1);
                    // Scaling by -1 and then shifting by the canvas height maps y to 24 − y, so y
                    // 0 lands on row 24 and y 24 on row 0.
                    oStampGraphics.TranslateTransform(0, -oStampGraphics.BackgroundRectangle.Height);
                    oStampWrapper.Paint(oStampGraphics, iWidth, iHeight);

                    //Return the image of the stamp
                    CGImage oImage = (oStampGraphics.GetBackgroundBuffer() as DrawImageNormal).Image;
                    // The background buffer is read back as a CGImage and wrapped for the platform
                    // graphics layer.
                    return PlatformAdapter.GraphicsAdapter.FromCGImage(oImage);
                }
            }
			return null;
		}

		/// <summary>
		/// Flips the image vertically.
		/// </summary>
		/// <returns>The image vertically.</returns>
		/// <param name="pImage">P image.</param>
		public static IPDFBitmap FlipImageVertically(IPDFBitmap pImage)
		{
			// The clone supplies a bitmap of matching size and format; the original is then drawn
			// into it.
			IPDFBitmap pFlipped = pImage.Clone();
			using (APDFGraphics pFlipGraphics = APDFGraphics.FromImage(pFlipped, APDFGraphicsType.Buffer))
			{
				//Flip context
				pFlipGraphics.ScaleTransform(1, -1);
				// As in GetStampImage, y maps to height − y, so the source's top row lands at the
				// bottom.
				pFlipGraphics.TranslateTransform(0, -pFlipGraphics.BackgroundRectangle.Height);
				pFlipGraphics.DrawImage(pImage, pFlipGraphics.BackgroundRectangle);
			}
			return pFlipped;
		}

		/// <summary>
		/// Parses a list of page numbers into a range string with 1 based indexing
		/// </summary>
		/// <param name="pPages">The list of pages.</param>
		/// <param name="pPrefix">Prefix of the result.</param>
		/// <param name="pSuffix">Suffix of the result.</param>
		/// <returns>The page range as a string</returns>
		public static string ParsePageListToRanges(List<int> pPages, string pPrefix, string pSuffix)
		{
			// Works on a copy, so the caller's list is never changed.
			pPages = new List<int>(pPages);
			StringBuilder sb = new StringBuilder();

			//Add Prefix
			if (pPrefix != null)
			{
				sb.Append(pPrefix);
			}


			// startpage is the first page of the open run, length counts the pages after it, and
			// -1 means no run has started yet. Input is 0-based and output adds 1.
			int startpage = -1, length = 0;
			bool first = true;
			foreach (int pg in pPages)
			{
				// Only ascending steps of one join a run, so an unsorted list such as [2, 1] gives
				// "3, 2".
				if (startpage == -1)
				{
					//First assigned page
					startpage = pg;
					length = 0;
				}
				else if (pg == startpage + length + 1)
				{
					// Here the page is exactly in the sequence
					// This is a range
					length++;
				}
				else
				{
					//Page ranges does not follow. Append new range.
					if (!first)
					{
						sb.Append(", ");
					}
					// A break closes the open run. For [0, 1, 2, 5], "1-3" is written here when 5
					// arrives, and the last-range step below adds ", 6".
					sb.Append(startpage + 1);
					if (length > 0)
					{
						sb.Append('-');
						sb.Append(startpage + length + 1);
					}
					startpage = pg;
					length = 0;
					first = false;
				}
			}

			//Last Range
			if (!first)
			{
				sb.Append(", ");
			}
			sb.Append(startpage + 1);
			if (length > 0)
			{
				sb.Append('-');
				sb.Append(startpage + length + 1);
			}

			//Add suffix
			if (pSuffix != null)
			{
				sb.Append(pSuffix);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Gets the list from page range.
		/// </summary>
		/// <returns>The list from page range.</returns>
		/// <param name="pPageRange">Page range.</param>
		public static List<int> GetListFromPageRange(string pPageRange)
		{
			// Each comma-separated part is expanded by GetRangeNumbers and the results are
			// concatenated in input order, without shifting and keeping duplicates: "1-3, 7" gives
			// [1, 2, 3, 7].
			var aComponents = pPageRange.Split(',');

			return aComponents.SelectMany(GetRangeNumbers).ToList();
		}

		/// <summary>
		/// Gets the range numbers.
		/// </summary>
		/// <returns>The range numbers.</returns>
		/// <param name="pComponent">P component.</param>
		private static List<int> GetRangeNumbers(string pComponent)
		{
			List<int> aRange;
			try
			{
				// Non-digits are stripped from each bound, so " 3 " and "p3" both read as 3;
				// bounds left empty are dropped.
				var aBounds = pComponent.Split('-');
                aRange = aBounds
                    .Select(c => new string(c.Where(Char.IsDigit).ToArray()))
                    .Where(c => !string.IsNullOrWhiteSpace(c))
                    .Select(int.Parse)
                    .ToList();
			}
			catch (Exception)
			{
				// A parse failure, such as a number too large for an int, drops only this
				// component.
				return new List<int>();
			}
			// Exactly two bounds give an inclusive range in either order, so "5-2" gives 2, 3, 4,
			// 5. One bound gives that single number, and three or more are returned as parsed.
			return aRange.Count.Equals(2) ? Enumerable.Range(aRange.Min(), aRange.Max() + 1 - aRange.Min()).ToList() : aRange;
		}

		/// <summary>
		/// Sorts the and removes dups.
		/// </summary>
		/// <param name="pList">A sorted list of integers with possible duplicates</param>
		public static void SortAndRemoveDups(ref List<int> pList)
		{
			// An empty list is left as it is.
			if (pList.Count <= 0)
			{
				return;
			}

			List<int> pCopy = new List<int>();
			// The caller's list object is sorted in place before the deduplicated copy replaces
			// the reference. A caller still holding the original list therefore sees it sorted but
			// with its duplicates.
			pList.Sort();

			int iLast = pList[0];
			pCopy.Add(iLast);
			for (int i = 1; i < pList.Count; i++)
			{
				int iCurrent = pList[i];
				// Duplicates are adjacent after sorting, so comparing with the previous element
				// removes them: [3, 1, 3, 2] becomes [1, 2, 3].
				if (iCurrent != iLast)
				{
					pCopy.Add(iCurrent);
				}
				iLast = iCurrent;
			}

			pList = pCopy;
		}

		/// <summary>
		/// Gets the page range from list.
		/// </summary>
		/// <returns>The page range from list as a string.</returns>
		/// <param name="pPages">P pages.</param>
		public static string GetPageRangeFromList(List<int> pPages)
		{
			//Remove duplicates
			SortAndRemoveDups(ref pPages);

			//Empty list check
			if (pPages == null || pPages.Count == 0)
			{
				return string.Empty;
			}
			else if (pPages.Count == 1)
			{
				// A single page is printed as its own value; as everywhere in this method, values
				// are printed as given, with no 0-to-1 shift.
				return pPages[0].ToString();
			}

			StringBuilder sb = new StringBuilder();
			int iCurrentPage = pPages[0];
			sb.Append(iCurrentPage);
			int iSequenceStart = iCurrentPage;
			// iSequenceStart actually tracks the last page of the current run, not its first, and
			// iSequenceLength counts the pages in the run.
			int iSequenceLength = 1;

			//Loop through pages
			for (int i = 1; i < pPages.Count; i++)
			{
				iCurrentPage = pPages[i];
				//Check if it is sequential
				if (iCurrentPage - iSequenceStart == 1)
				{
					// A gap of exactly one extends the run. If this is the final page, the closing
					// "-end" is written at once, because no later gap will write it.
					iSequenceLength++;
					if (i + 1 >= pPages.Count)
					{
						//If it is the last item
						sb.Append('-');
						sb.Append(iCurrentPage);
					}
					else
					{
						iSequenceStart = iCurrentPage;
					}
				}
				else
				{
					//This is a new sequence.
					//Add end of the current sequence
					if (iSequenceLength > 1)
					{
						// Closes the run with its last page; runs of one page get no dash. For [1,
						// 2, 3, 5] this gives "1", then "-3" when 5 arrives, then ", 5"; [1, 3, 4]
						// gives "1, 3-4".
						sb.Append('-');
						sb.Append(iSequenceStart);
					}
					//Add start of the next sequence.
					sb.Append(", ");
					sb.Append(iCurrentPage);

					iSequenceLength = 1;
					iSequenceStart = iCurrentPage;
				}
			}
			return sb.ToString();
		}
	}
}
