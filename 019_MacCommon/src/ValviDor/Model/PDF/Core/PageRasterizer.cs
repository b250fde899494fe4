using System;
using System.Runtime.InteropServices;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using ValviDor.Model.Core;

namespace ValviDor.Model.PDF.Core
{
	/// <summary>
	/// Rasterises a page at a resolution into an ink image: the page is drawn into a 32-bit
	/// surface (markups too when asked), and each pixel's ink is how dark it is, weighed by how
	/// opaque; uncovered surface is blank paper.
	/// </summary>
	public class PageRasterizer
	{
		private const float POINTS_PER_INCH = 72f;

		private readonly CompareDocsServiceAPI _api;

		public PageRasterizer(CompareDocsServiceAPI pApi)
		{
			_api = pApi;
		}

		public InkImage Rasterize(Page pPage, float pDpi, bool pDrawMarkups)
		{
			float scale = pDpi / POINTS_PER_INCH;
			BBRectangleF box = pPage.MediaBox;
			int width = Math.Max(1, (int)Math.Ceiling(box.Width * scale));
			int height = Math.Max(1, (int)Math.Ceiling(box.Height * scale));
			var image = new InkImage(width, height, pDpi);

			using (IRenderSurface surface = _api.GraphicsFactory.CreateRenderSurface(width, height))
			{
				APDFGraphics graphics = _api.GraphicsFactory.CreatePDFGraphics(surface, APDFGraphicsType.Buffer);
				pPage.Draw(graphics, new BBRectangleF(0, 0, width, height), 0, 0, scale, 1f, true, pDrawMarkups);

				int stride = surface.Stride;
				var pixels = new byte[stride * height];
				Marshal.Copy(surface.LockBits(), pixels, 0, pixels.Length);
				surface.UnlockBits();
				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						// ARGB32 lies in memory as blue, green, red, alpha.
						int i = y * stride + x * 4;
						int luminance = (pixels[i] * 114 + pixels[i + 1] * 587 + pixels[i + 2] * 299) / 1000;
						image[x, y] = (byte)((255 - luminance) * pixels[i + 3] / 255);
					}
				}
			}
			return image;
		}
	}
}
