using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using AppKit;

using Mirilix.Apple.PDF;
using Mirilix.Apple.PDF.PDFGraphicsApple.DrawImage;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization.Properties;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Threading;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.PDF.Util;
using ValviDor.ViewModel.Core.Studio.Previewer;

namespace Mac.Common.Previewer
{
    /// <summary>
    /// Renders first-page PNG previews of PDF files and caches them on disk, keyed by a name built
    /// from the source path and page count.
    /// </summary>
    public class PdfPreviewerMac : IPdfPreviewer, IDisposable
    {
        private const string CACHE_IMAGE_EXT = ".bic";
		/// <summary>
		/// Cleanup runs only at construction; when the count exceeds this, the 400 oldest files are
		/// deleted, so a cache of 1000 files drops to 600.
		/// </summary>
		private const int MAX_FILE_CACHE = 800;			//This is the maximum number of cached images that will be supported before older files get purged

		private const int PREVIEW_IMAGE_WIDTH = 380;
		private const int PREVIEW_IMAGE_HEIGHT = 280;

		private readonly Func<IPDFGraphicsFactory> _getFactory;
		private readonly Func<IRenderService> _getRenderServiceOLD;
		private readonly Func<RenderToBitmapService> _getRenderService;
		private readonly string _cacheDirectory;
        private readonly TaskQueue<byte[]> _queue;

        public PdfPreviewerMac(Func<IPDFGraphicsFactory> pGetFactory, Func<IRenderService> pGetRenderServiceOLD )
        {
            if (pGetFactory == null)
            {
                throw new ArgumentNullException(nameof(pGetFactory));
            }

			_getFactory = pGetFactory;
			_getRenderServiceOLD = pGetRenderServiceOLD;

			// The queue is used only when UseRenderService is false; otherwise Enqueue starts each
			// request directly on the thread pool.
			_queue = new TaskQueue<byte[]>(4);

			// Both constructors share one cache directory under the temp path, so previews persist
			// across instances and runs.
			_cacheDirectory = Path.Combine(System.IO.Path.GetTempPath(), "ExampleVendor" + System.IO.Path.DirectorySeparatorChar + "Revu", "2018", "Cache");
            if (!Directory.Exists(_cacheDirectory))
            {
                Directory.CreateDirectory(_cacheDirectory);
			}
			else
			{
				// Cleanup is skipped for a fresh directory because it cannot yet hold more than
				// the limit.
				this.ProcessCleanupCache();
			}

			this.InvertYAxis = true;
			this.UseRenderService = true;
		}

        public PdfPreviewerMac(Func<IPDFGraphicsFactory> pGetFactory, Func<RenderToBitmapService> pGetRenderService)
        {
            if (pGetFactory == null)
            {
                throw new ArgumentNullException(nameof(pGetFactory));
            }

			_getFactory = pGetFactory;
			_getRenderService = pGetRenderService;

			_queue = new TaskQueue<byte[]>(4);

			_cacheDirectory = Path.Combine(System.IO.Path.GetTempPath(), "ExampleVendor" + System.IO.Path.DirectorySeparatorChar + "Revu", "2018", "Cache");
            if (!Directory.Exists(_cacheDirectory))
            {
                Directory.CreateDirectory(_cacheDirectory);
			}
			else
			{
				this.ProcessCleanupCache();
			}

			this.InvertYAxis = true;
			this.UseRenderService = true;
		}

		public bool InvertYAxis { get; set; }

		public bool UseRenderService { get; set; }

		/// <summary>
		/// Gets the image array for the requested PDF asynchronously
		/// </summary>
		/// <param name="pLocalFileName">The file name to retrieve the bitmap data for</param>
		/// <param name="pCancelToken">The cancellation token to invoke if the task should be cancelled</param>
		public Task<byte[]> Enqueue(string pLocalFileName, CancellationToken pCancelToken)
		{
			if (this.UseRenderService)
			{
				// With the render service, requests bypass the queue and its concurrency limit of
				// 4.
				return Task.Run(() => this.GetImageData(pLocalFileName, pCancelToken));
			}

			var source = new TaskCompletionSource<byte[]>();
			this._queue.Enqueue(new PreviewTaskItem(() => this.GetImageData(pLocalFileName, pCancelToken), pCancelToken, source));

			return source.Task;
		}

		private async Task<byte[]> GetImageData(string pLocalFileName, CancellationToken pCancelToken)
        {
            return await this.GetBitmap(pLocalFileName, pCancelToken);
        }

        private async Task<byte[]> GetBitmap(string pLocalFileName, CancellationToken pCancelToken)
        {
			byte[] bitmap;
			// A cached image wins only if it is at least as new as the PDF; otherwise the PDF is
			// rendered again.
			if (IsLatestImageCached(pLocalFileName, pCancelToken, out bitmap))
            {
				return bitmap;
			}

			if (pCancelToken.IsCancellationRequested)
            {
				return null;
			}

			if (!File.Exists(pLocalFileName))
			{
				//File doesn't exist.
				return null;
			}

			// Returns null when the file cannot be opened, is a package, needs rendering, or
			// rendering is cancelled or fails.
			bitmap = await RenderBitmap( pLocalFileName, pCancelToken);

			return bitmap;
		}

		private bool IsLatestImageCached(string pLocalFileName, CancellationToken pCancelToken, out byte[] pCachedBitmap)
		{
			pCachedBitmap = null;

			if (pCancelToken.IsCancellationRequested)
				return false;

			// A null name means zero or several cache files matched; any duplicates were already
			// deleted, forcing a fresh render.
			var imageFileName = GetCacheFileName(pLocalFileName);
			if (imageFileName == null)
            {
				return false;
			}

			if (!File.Exists(imageFileName))
			{
				return false;
			}

			var pdfTimestamp = new FileInfo(pLocalFileName);
			if (pCancelToken.IsCancellationRequested)
				return false;

			var imageTimestamp = new FileInfo(imageFileName);
			// Cache files written after the PDF's last change count as current; an equal timestamp
			// also counts.
			if (imageTimestamp.LastWriteTime < pdfTimestamp.LastWriteTime)
            {
				return false;
			}

			using (var cacheFile = File.OpenRead(imageFileName))
            {
				var reader = new BinaryReader(cacheFile);
				// The cast limits a cache file to int.MaxValue bytes; previews are small PNGs, so
				// the whole file is read in one call.
				pCachedBitmap = reader.ReadBytes((int)cacheFile.Length);
				return true;
			}
		}

		private async Task<byte[]> RenderBitmap(string pLocalFileName, CancellationToken pCancelToken)
		{
			Document document = null;
			var ds = new Documents((GlobalPDFRes)null);
			ds.IsPreviewDocs = true;
			try
			{
				Documents.DocumentOpenResultEnu result = default(Documents.DocumentOpenResultEnu);
				document = ds.Open(pLocalFileName, true, ref result, true);

				byte[] renderedImage = null;

				// A password error still attempts a render of the opened document, as a successful
				// open does.
				if ((result == Documents.DocumentOpenResultEnu.DOR_WasPasswordError || result == Documents.DocumentOpenResultEnu.DOR_Succeeded))
				{
                    renderedImage = await RenderOpenedFile(document, pCancelToken);
				}

				if (renderedImage != null)
				{
					// A cancelled render is not written to the cache, so a partial request never
					// leaves a file behind.
					if (pCancelToken.IsCancellationRequested)
						return null;

					//Save rendered image to cache file
					var cacheFileName = BuildCacheFileName(true, document.DocCatalog.Pages.Count, pLocalFileName);
					if (!Directory.Exists(_cacheDirectory))
						Directory.CreateDirectory(_cacheDirectory);

					// FileMode.Create overwrites an existing preview with the same name.
					using (var cacheFile = File.Open(cacheFileName, FileMode.Create))
					{
						using (BinaryWriter writer = new BinaryWriter(cacheFile))
						{
							writer.Write(renderedImage);
						}
					}

					return renderedImage;
				}
				else
				{
					//Unknown render type
					return null;
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
			finally
			{
				// Documents are closed in finally so a failed open or render still releases them;
				// document may be null here.
				ds.Close(document, false);
				ds.CloseAll(false, false);

				// abort drawing all first pages if document has more than one page
				int count = (document != null && document.DocCatalog != null && document.DocCatalog.Pages != null) ? document.DocCatalog.Pages.Count : 0;
				// The first page's drawing is aborted only for multi-page documents.
				if (count > 1)
				{
					var page = (document != null && document.DocCatalog != null && document.DocCatalog.Pages != null && document.DocCatalog.Pages.Count > 0) ? document.DocCatalog.Pages[0] : null;
					if (page != null)
					{
						page.AbortDrawing(true, true);
					}
				}
			}
			return null;
		}

		private async Task<byte[]> RenderOpenedFile(Document pDocument, CancellationToken pCancelToken)
        {
			var page = pDocument.DocCatalog.Pages[0];
			// The smaller of the two ratios fits the page inside 380x280 keeping its aspect ratio;
			// a 612x792 page gives min(0.62, 0.35) = 0.35, about 216x280.
			var widthScale = PREVIEW_IMAGE_WIDTH / page.Width;
			var heightScale = PREVIEW_IMAGE_HEIGHT / page.Height;
			var minScale = widthScale < heightScale ? widthScale : heightScale;

			// Packages and documents needing rendering produce no preview here, so nothing is
			// cached for them.
			if (pDocument.IsPackage)
			{
				return null;
			}

			if (pDocument.DocCatalog.NeedsRendering)
            {
                return null;
			}
			
			return await RenderBasic(page, minScale, pCancelToken);
		}

		private byte[] RenderIsPackage(Document pDocument, Mirilix.PDF.Page pPage, float pScale, CancellationToken pCancelToken)
		{
			// build pdf package icon
			var bitmap = new BitmapSurfaceCG((int)(pPage.Width * pScale), (int)(pPage.Height * pScale));
			using (var gsurface = APDFGraphics.FromImage(bitmap, APDFGraphicsType.Quartz2D, 1.0f))
			{
				using (var font = gsurface.PDFGraphicsFactory.CreateFont("Arial", 10.0f))
				{
						
					if (pCancelToken.IsCancellationRequested)
					{
						return null;
					}

					gsurface.Clear(BBColor.White);
					gsurface.InterpolationMode = PDFInterpolationMode.HighQualityBicubic;
					gsurface.DrawString(Resources.StrFeaturePDFPackage, font, gsurface.CreateBrush(PDFColors.Black), 48, 14);

					int indexFile = 0;
					var attachments = pDocument.DocCatalog.FileAttachments;
					if (attachments != null)
					{
						IPDFBrush brush = gsurface.CreateBrush(PDFColors.Gray);
						using (var fontnames = gsurface.PDFGraphicsFactory.CreateFont(font.Name, 6.0f))
						{
							foreach (var file in attachments)
							{
								// Each attachment name is drawn 18 units below the previous one,
								// starting at y 42.
								gsurface.DrawString(Path.GetFileName(file.FileName), fontnames, brush, 52, 42 + ((indexFile++) * 18));
								// The loop stops after 13 names so the list stays within the
								// image.
								if (indexFile > 12)
								{
									break;
								}
							}

						}
					}

					using (var stream = new MemoryStream())
					{
						bitmap.Save(stream, PDFImageFormat.PDFImageFormatPNG);
						return stream.ToArray();
					}
				}
			}
		}

		private byte[] RenderPdfNeedsRendering (Mirilix.PDF.Page pPage, float pScale, CancellationToken pCancelToken)
		{
			// build pdf with dynamic forms icon
			var bitmap = new BitmapSurfaceCG((int)(pPage.Width * pScale), (int)(pPage.Height * pScale));
			using (var gsurface = APDFGraphics.FromImage(bitmap, APDFGraphicsType.Quartz2D, 1.0f))
			{
				using (var font = gsurface.PDFGraphicsFactory.CreateFont("Arial", 10.0f))
				{
					if (pCancelToken.IsCancellationRequested)
					{
						return null;
					}

					gsurface.Clear(BBColor.White);
					gsurface.InterpolationMode = PDFInterpolationMode.HighQualityBicubic;
					IPDFBrush brush = gsurface.CreateBrush(PDFColors.Blue);
					gsurface.DrawString("Dynamic", font, brush, 40, 35);
					gsurface.DrawString("Forms", font, brush, 40, 70);
					gsurface.DrawString("Document", font, brush, 40, 105);
					gsurface.DrawString("Open to view", font, brush, 40, 140);

					using (var stream = new MemoryStream())
					{
						bitmap.Save(stream, PDFImageFormat.PDFImageFormatPNG);
						return stream.ToArray();
					}
				}
			}
		}

		private async Task<byte[]> RenderBasic(Mirilix.PDF.Page pPage, float pScale, CancellationToken pCancelToken)
		{
			if (pCancelToken.IsCancellationRequested)
			{
				return null;
			}

			// Create a PDF Graphics Factory
			var factory = _getFactory();
			// Page content and annotations must be loaded with the factory before any of the three
			// drawing paths can draw the page.
			await pPage.LoadPDFContentAndAnnotationsForDraw(factory, 1);

			if (pCancelToken.IsCancellationRequested)
            {
				return null;
            }

			var renderServiceOLD = _getRenderServiceOLD?.Invoke();
			var renderService = _getRenderService?.Invoke();

			// The older render service takes precedence when both factories return a service.
			if (UseRenderService && renderServiceOLD != null) 
			{
				var finishedRendering = false;
				BitmapSurfaceCG surface = new BitmapSurfaceCG((int)(pPage.Width * pScale), (int)(pPage.Height * pScale));

				// Flipping the context maps the renderer's bottom-up coordinates onto the top-down
				// bitmap; the translate must come before the scale.
				if (this.InvertYAxis)
				{
					surface.BitmapContext.TranslateCTM(0, surface.BitmapContext.Height); ;
					surface.BitmapContext.ScaleCTM(1, -1);
				}

				var request = new RenderRequest(pPage, BBRectangle.Empty, pScale, 1, 0, false, -1, new DrawParams(), RenderRequestType.Preview, pCancelToken);

				renderServiceOLD.RenderToBitmap(request,
					result =>
					{
						if (result.Bitmap is DrawImageNormal)
						{
							var img = result.Bitmap as DrawImageNormal;

							surface.BitmapContext.DrawImage(new CoreGraphics.CGRect(0.0f, 0.0f, surface.BitmapContext.Width, surface.BitmapContext.Height), img.Image);

							result.Bitmap.Dispose();
						}
						// The flag is set whether or not the result held an image, so the wait
						// below always ends once the callback runs.
						finishedRendering = true;
					},
					(theRequest, response) => { finishedRendering = true; });

			// This loop spins on the calling thread until a callback sets the flag or the token is
			// cancelled.
			while (finishedRendering == false)
			{
				if (pCancelToken.IsCancellationRequested)
				{
					return null;
				}
			}

				using (var stream = new MemoryStream())
				{
					surface.Save(stream, Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat.PDFImageFormatPNG);

					return stream.ToArray();
				}
			}
			else if (UseRenderService && renderService != null)
			{
				var bitmap = new BitmapSurfaceCG((int)(pPage.Width * pScale), (int)(pPage.Height * pScale));

				if (this.InvertYAxis)
				{
					bitmap.BitmapContext.TranslateCTM(0, bitmap.BitmapContext.Height); ;
					bitmap.BitmapContext.ScaleCTM(1, -1);
				}

				var requestBitmap = new RenderToBitmapRequest
				{
					Page = pPage,
					Frame = BBRectangle.Empty,
					DrawParams = new DrawParams(),
					Scale = pScale,
					BaseScale = 1,
					PageRotation = 0,
					ProgressID = -1,
					RequestType = RenderRequestType.Preview,
					GraphicsFactory = ApplePDFGraphicsFactory.Instance
				};
				// The caller's token is merged so cancellation also reaches the queued render.
				requestBitmap.MergeCancellationToken(pCancelToken);

				var finishedRendering = false;
				renderService.QueueRenderRequest(requestBitmap, response =>
															    {
																	var request = response.Request;
																	if (response.Result == DrawResult.Normal)
																	{
																		var surface = response.RenderSurface as BitmapSurfaceCG;
													                	using (var cgImage = surface.BitmapContext.ToImage())
													                	{
													                		bitmap.BitmapContext.DrawImage(new CoreGraphics.CGRect(0.0f, 0.0f, bitmap.BitmapContext.Width, bitmap.BitmapContext.Height), cgImage);
													                	}
														            }
																	else
																	{
																		// A non-normal result ends the wait without drawing,
																		// leaving a blank bitmap to be returned.
																		finishedRendering = true;
																		return;
																	}
																	
																    response.Dispose();
																	
																	finishedRendering = true;
																});

				// Busy-waits until the response callback sets the flag or the token is cancelled.
				while (finishedRendering == false)
				{
					if (pCancelToken.IsCancellationRequested)
					{
						return null;
					}
				}

				using (var stream = new MemoryStream())
				{
					bitmap.Save(stream, Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat.PDFImageFormatPNG);

					return stream.ToArray();
				}
			}
			else
			{
				var bitmap = new BitmapSurfaceCG((int)(pPage.Width * pScale), (int)(pPage.Height * pScale));
				using (var gsurface = APDFGraphics.FromImage(bitmap, APDFGraphicsType.Quartz2D, 1.0f))
				{
					if (this.InvertYAxis)
					{
						// Here the flip is scale first, then translate by the negative height,
						// because it is applied through the graphics transform instead of the
						// context.
						gsurface.ScaleTransform(1, -1);
						gsurface.TranslateTransform(0, -bitmap.Height);
					}

					pPage.Draw(gsurface, BBRectangle.Empty, 1, pScale, 1f, null);

					using (var stream = new MemoryStream())
					{
						bitmap.Save(stream, Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat.PDFImageFormatPNG);

						return stream.ToArray();
					}
				}
			}
		}

		private byte[] RenderBitmapFailedPassword(CancellationToken pCancelToken)
		{
			var bitmap = new BitmapSurfaceCG(210, PREVIEW_IMAGE_HEIGHT);
			
			using (var gsurface = APDFGraphics.FromImage(bitmap, APDFGraphicsType.Quartz2D, 1.0f))
			{
				using (var font = gsurface.PDFGraphicsFactory.CreateFont("Arial", 10.0f))
				{
					if (pCancelToken.IsCancellationRequested)
					{
						return null;
					}

					IPDFBrush brush = gsurface.CreateBrush(PDFColors.Blue);
					gsurface.Clear(BBColor.White);
					gsurface.DrawString("Password", font, brush, 40, 35);
					gsurface.DrawString("Protected", font, brush, 38, 70);

					using (var stream = new MemoryStream())
					{
						bitmap.Save(stream, Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat.PDFImageFormatPNG);

						return stream.ToArray();
					}
				}
			}
		}

		/// <summary>
		/// Get the name of an existing cache image for the specified file.  The lookup
		/// pattern is built through BuildCacheFileName.
		/// </summary>
		/// <param name="pLocalFileName">The original PDF file that the target bitmap represents, this is the key for looking up the cached images</param>
		/// <returns>String - the filename if found.  If zero or multiple images are found then the cache for this file is invalid and all images are deleted, returns null in this case.</returns>
		private string GetCacheFileName(string pLocalFileName)
		{
			// A page count of -1 puts '*' in place of the count, so every cached page-count
			// variant of the file matches.
			string imagePattern = BuildCacheFileName(false, -1, pLocalFileName);

			if (Directory.Exists(_cacheDirectory))
			{
				string[] tnFiles = Directory.GetFiles(_cacheDirectory, imagePattern);

				// Exactly one match is valid; zero or several cause all matches to be deleted and
				// null to be returned.
				if (tnFiles.Length == 1)
				{
					return tnFiles[0];
				}
				else
				{
					//If this is the case then there are zero or more than one images cached for this object.  This means that the cache is invalid and must be flushed of this objects images.
					foreach (string tn in tnFiles)
					{
						try
						{
							// Delete failures are ignored; a file left behind is retried on the
							// next lookup.
							File.Delete(tn);
						}
						catch
						{
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Build a standard filename for cache images.
		/// </summary>
		/// <param name="pIncludePath">Whether the filename should be fully qualified or not</param>
		/// <param name="pPageCount">The number of pages in the document</param>
		/// <param name="pLocalFileName">The original PDF file that the target bitmap represents, this is the key for looking up the cached images</param>
		/// <returns>String - The built filename, in the form of [path][directory hash]-[directory length]-[file name hash].[page count].bic.  If no page count is given,
		/// the page count is replaced by * so the name can be used as a lookup pattern.</returns>
		private string BuildCacheFileName(bool pIncludePath, int pPageCount, string pLocalFileName)
		{

			string dir = Path.GetDirectoryName(pLocalFileName);
			string name = Path.GetFileNameWithoutExtension(pLocalFileName);
			StringBuilder sb = new StringBuilder();

			if (pIncludePath)
			{
				sb.Append(_cacheDirectory);
				sb.Append(Path.DirectorySeparatorChar);
			}

			// Both the directory hash and its length are included to lower the chance of two paths
			// sharing a key.
			sb.Append(StringUtil.GetHashCode(dir).ToString("X"));
			sb.Append('-');
			sb.Append(dir.Length.ToString("X"));
			sb.Append('-');
			sb.Append(StringUtil.GetHashCode(name).ToString("X"));
			sb.Append('.');
			// Zero or negative counts give the lookup pattern, not a file name to write.
			if (pPageCount <= 0)
			{
				sb.Append('*');
			}
			else
			{
				sb.Append(pPageCount);
			}
			sb.Append(CACHE_IMAGE_EXT);

			return sb.ToString();
		}

		/// <summary>
		/// Deletes the oldest files in the cache once it holds more than the maximum number of cached files
		/// </summary>
		private void ProcessCleanupCache()
		{
			try
			{
				if (Directory.Exists(_cacheDirectory))
				{
					//Get an array of all of the cached images
					string[] cachedFiles = Directory.GetFiles(_cacheDirectory, "*" + CACHE_IMAGE_EXT);

					//Only delete old files when the cache holds more than the maximum
					if (cachedFiles.Length <= MAX_FILE_CACHE)
					{
						return;
					}
						//No point querying the size of all the files - simplest way in terms of processing is just to delete a fixed number of the oldest files
						var files = from fileName in cachedFiles
									select new FileInfo(fileName) into fi
									orderby fi.LastWriteTime
									select fi.FullName;

						//Delete the oldest 400 files
						int toDelete = 400;
						foreach (string fileName in files)
						{
							//File.Delete may fail due to a file in use.  There is no checking if the file is in use.
							try
							{
								// Delete errors, such as files in use, are swallowed, but the
								// attempt still counts toward the 400.
								if (File.Exists(fileName))
								{
									File.Delete(fileName);
								}
							}
							catch
							{
							}

							//Once the 400 oldest files are deleted, immediately get out of here.
							if (--toDelete <= 0)
							{
								break;
							}
							
						}
						return;
					}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		public void Dispose()
		{
		}
    }
}
