using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using ValviDor.Model.Core;
using ValviDor.Model.Core.Interfaces;
using PlatformCommon;

namespace ValviDor.Model.PDF.Core
{
	/// <summary>
	/// Compares the pages of an old and a new document pair by pair (the first old page with the
	/// first new page, and so on): both are rasterised at the preset's resolution, the areas that
	/// differ are found, and each becomes a rectangle markup (clouded when the preset says so) in
	/// the preset's colours, on a copy of the new document. The copy takes the new document's name
	/// with the preset's suffix, in the preset's folder or else beside the new document, and opens
	/// as the active document; the split screen and the dimmer are then turned on when asked.
	/// </summary>
	public class CompareDocumentsEngine
	{
		private const string PDF_EXTENSION = ".pdf";

		private readonly CompareDocsServiceAPI _api;
		private readonly PageRasterizer _rasterizer;
		private readonly HistogramClouder _clouder;
		private readonly ICompareDocsExternalFeatureProvider _featureProvider;

		public CompareDocumentsEngine(CompareDocsServiceAPI pApi, PageRasterizer pRasterizer, HistogramClouder pClouder,
			ICompareDocsExternalFeatureProvider pFeatureProvider, UnitsManager pUnitsManager)
		{
			_api = pApi;
			_rasterizer = pRasterizer;
			_clouder = pClouder;
			_featureProvider = pFeatureProvider;
		}

		/// <summary>
		/// The areas that differ between each page pair, in points, by the new document's page
		/// index.
		/// </summary>
		public Dictionary<int, List<BBRectangleF>> FindChanges(Document pOld, IList<int> pOldPages, Document pNew, IList<int> pNewPages,
			IComparisonSettingsModel pSettings, BBRectangleF? pWindow)
		{
			var changes = new Dictionary<int, List<BBRectangleF>>();
			int pairs = Math.Min(pOldPages.Count, pNewPages.Count);
			for (int i = 0; i < pairs; i++)
			{
				InkImage oldImage = _rasterizer.Rasterize(pOld.Pages[pOldPages[i]], pSettings.Dpi, pSettings.RenderMarkups);
				InkImage newImage = _rasterizer.Rasterize(pNew.Pages[pNewPages[i]], pSettings.Dpi, pSettings.RenderMarkups);
				changes[pNewPages[i]] = _clouder.FindChangedAreas(oldImage, newImage, pSettings, pWindow);
			}
			return changes;
		}

		/// <summary>
		/// Compares and writes the result; gives back the result document, or null when the copy
		/// of the new document could not be made.
		/// </summary>
		public Document Compare(Document pOld, IList<int> pOldPages, Document pNew, IList<int> pNewPages,
			IComparisonSettingsModel pSettings, BBRectangleF? pWindow, bool pSplitScreen, bool pDimmer)
		{
			Dictionary<int, List<BBRectangleF>> changes = FindChanges(pOld, pOldPages, pNew, pNewPages, pSettings, pWindow);

			string folder = pSettings.UseCustomSavePath && !string.IsNullOrEmpty(pSettings.CustomSavePath)
				? pSettings.CustomSavePath
				: Path.GetDirectoryName(pNew.FullFileName);
			string path = Path.Combine(folder, pNew.BaseFileName + pSettings.FileSuffix + PDF_EXTENSION);
			Directory.CreateDirectory(folder);
			if (!_api.CopyDocument(pNew, path))
			{
				return null;
			}
			Document result = _api.OpenAndActivate(path);
			if (result == null)
			{
				return null;
			}

			foreach (KeyValuePair<int, List<BBRectangleF>> page in changes)
			{
				foreach (BBRectangleF area in page.Value)
				{
					result.Pages[page.Key].Annotations.Add(CreateMarkup(area, pSettings));
				}
			}
			result.Save();

			if (pSplitScreen)
			{
				_featureProvider.SplitActiveDocument();
				_featureProvider.EnableSync();
			}
			if (pDimmer)
			{
				_featureProvider.EnableDimmer();
			}
			return result;
		}

		private static Annotation CreateMarkup(BBRectangleF pArea, IComparisonSettingsModel pSettings)
		{
			return new AnnotationSquare
			{
				Rect = pArea,
				Subject = pSettings.MarkupSubject,
				Color = BBColor.FromArgb(255, BBColor.FromArgb(pSettings.MarkupColorInt)),
				InteriorColor = BBColor.FromArgb(255, BBColor.FromArgb(pSettings.MarkupFillColorInt)),
				Opacity = pSettings.MarkupOpacity / 100f,
				BorderWidth = pSettings.MarkupWidth,
				BorderEffect = pSettings.MarkupCloud ? Annotation.BorderEffectEnum.Cloud : Annotation.BorderEffectEnum.None,
				Locked = pSettings.MarkupLock
			};
		}
	}
}
