using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using ValviDor.Model.Core.Interfaces;

namespace ValviDor.Model.Core
{
	/// <summary>
	/// Finds where two rasterised pages differ. A pixel has changed when the ink of the two pages
	/// there differs by at least 256 minus the sensitivity (the second page shifted by the
	/// compare offset). The changed pixels are counted per grid cell (grid size in inches); a cell
	/// with at least the density threshold of them is marked, marked cells within the proximity of
	/// each other make one island, and each island is hugged to its changed pixels. Differences
	/// within the margin (in points) of the page edge, or outside the compare window when one is
	/// given, are left out. The areas come back in points from the page's top left.
	/// </summary>
	public class HistogramClouder
	{
		private const float POINTS_PER_INCH = 72f;

		private readonly RightHug _rightHug;
		private readonly IslandChecker _islandChecker;

		public HistogramClouder(RightHug pRightHug, IslandChecker pIslandChecker)
		{
			_rightHug = pRightHug;
			_islandChecker = pIslandChecker;
		}

		public List<BBRectangleF> FindChangedAreas(InkImage pOld, InkImage pNew, IComparisonSettingsModel pSettings, BBRectangleF? pWindow = null)
		{
			float scale = pOld.Dpi / POINTS_PER_INCH;
			int width = Math.Max(pOld.Width, pNew.Width);
			int height = Math.Max(pOld.Height, pNew.Height);
			int offsetX = (int)Math.Round(pSettings.CompareOffsetX * scale);
			int offsetY = (int)Math.Round(pSettings.CompareOffsetY * scale);
			int threshold = 256 - Math.Max(1, Math.Min(255, pSettings.Sensitivity));

			int margin = (int)Math.Round(pSettings.MarginIgnore * scale);
			int left = margin, top = margin, right = width - margin, bottom = height - margin;
			if (pWindow.HasValue)
			{
				BBRectangleF window = pWindow.Value;
				left = Math.Max(left, (int)Math.Floor(window.X * scale));
				top = Math.Max(top, (int)Math.Floor(window.Y * scale));
				right = Math.Min(right, (int)Math.Ceiling((window.X + window.Width) * scale));
				bottom = Math.Min(bottom, (int)Math.Ceiling((window.Y + window.Height) * scale));
			}

			int cell = Math.Max(1, (int)Math.Round(pSettings.GridSize * pOld.Dpi));
			int columns = (width + cell - 1) / cell;
			int rows = (height + cell - 1) / cell;
			var changed = new bool[width * height];
			var histogram = new int[columns, rows];
			for (int y = Math.Max(0, top); y < bottom; y++)
			{
				for (int x = Math.Max(0, left); x < right; x++)
				{
					if (Math.Abs(pOld[x, y] - pNew[x + offsetX, y + offsetY]) >= threshold)
					{
						changed[y * width + x] = true;
						histogram[x / cell, y / cell]++;
					}
				}
			}

			int density = Math.Max(1, pSettings.DensityThreshold);
			var marked = new bool[columns, rows];
			for (int c = 0; c < columns; c++)
			{
				for (int r = 0; r < rows; r++)
				{
					marked[c, r] = histogram[c, r] >= density;
				}
			}

			var areas = new List<BBRectangleF>();
			foreach (CellBounds island in _islandChecker.FindIslands(marked, pSettings.ProxDetect))
			{
				int x0 = island.FirstColumn * cell;
				int y0 = island.FirstRow * cell;
				int x1 = Math.Min(width, (island.LastColumn + 1) * cell);
				int y1 = Math.Min(height, (island.LastRow + 1) * cell);
				BBRectangle? hug = _rightHug.Hug(changed, width, new BBRectangle(x0, y0, x1 - x0, y1 - y0));
				if (hug.HasValue)
				{
					BBRectangle h = hug.Value;
					areas.Add(new BBRectangleF(h.X / scale, h.Y / scale, h.Width / scale, h.Height / scale));
				}
			}
			return areas;
		}
	}
}
