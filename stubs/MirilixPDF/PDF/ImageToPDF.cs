// Stand-in for the PDF engine: ImageToPDF, which makes a new PDF document with one page per image file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SkiaSharp;

namespace Mirilix.PDF
{
	/// <summary>
	/// Each readable image becomes a page of its size at the given resolution (pixels per inch; a
	/// page is measured in points, 72 to the inch; without a resolution a pixel is a point). Nothing
	/// is drawn on the pages. The other settings are kept as given.
	/// </summary>
	public partial class ImageToPDF
	{
		public ImageToPDF (bool pFirstOption, object pDPI, bool pSecondOption, object pColorspace)
		{
			FirstOption = pFirstOption;
			DPI = pDPI;
			SecondOption = pSecondOption;
			Colorspace = pColorspace;
		}

		public bool FirstOption { get; }
		public object DPI { get; }
		public bool SecondOption { get; }
		public object Colorspace { get; }

		/// <summary>
		/// A new document (not yet on disk, named after the first image) with a page for each image
		/// that can be read; progress goes out through pDocuments' OnProgressDoc. Cancelling stops
		/// before the next image and gives null.
		/// </summary>
		public Task<Document> GetPDFDocument (Documents pDocuments, int pProgressID, List<string> pFiles, CancellationToken pToken)
		{
			return Task.Run (() => {
				if (pFiles == null || pFiles.Count == 0)
					return null;
				float scale = 72f / (DPI is IConvertible c && Convert.ToDouble (c) > 0 ? (float)Convert.ToDouble (c) : 72f);
				var doc = new Document (pDocuments, Path.ChangeExtension (pFiles [0], ".pdf")) { IsNew = true };
				for (int i = 0; i < pFiles.Count; i++) {
					if (pToken.IsCancellationRequested)
						return null;
					using (var codec = File.Exists (pFiles [i]) ? SKCodec.Create (pFiles [i]) : null) {
						if (codec != null)
							doc.DocCatalog.Pages.Add (new Page (doc, codec.Info.Width * scale, codec.Info.Height * scale));
					}
					pDocuments?.RaiseProgressDoc (doc, (i + 1) / (float)pFiles.Count, pProgressID);
				}
				return doc;
			}, pToken);
		}
	}
}
