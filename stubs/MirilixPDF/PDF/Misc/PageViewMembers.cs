// Stand-in for the PDF engine: more of page views, file attachments and the platform factory, as callers use them.
using System;
using System.IO;
using Mirilix.Core.Graphics;

namespace Mirilix.PDF
{
	public partial class PageView
	{
		/// <summary>Where the page shows on screen: its offset and its scaled size.</summary>
		public BBRectangleF DisplayRectangleF => new BBRectangleF (Offset.X, Offset.Y, Width, Height);
		public BBRectangle DisplayRectangle => BBRectangle.Round (DisplayRectangleF);

		/// <summary>A screen rectangle in the page's PDF space: taken from the page's offset and divided by the scale times the base scale
		/// (the page's own rotation is applied by the page).</summary>
		public BBRectangleF ScreenToPDF (int pRotation, float pScale, BBRectangleF pRect, float pBaseScaleX, float pBaseScaleY)
		{
			float sx = pScale * pBaseScaleX, sy = pScale * pBaseScaleY;
			if (sx == 0 || sy == 0)
				return BBRectangleF.Empty;
			return new BBRectangleF ((pRect.X - Offset.X) / sx, (pRect.Y - Offset.Y) / sy, pRect.Width / sx, pRect.Height / sy);
		}

		/// <summary>A screen point in the page's PDF space, the same way as a rectangle's corner.</summary>
		public BBPointF ScreenToPDF (int pRotation, float pScale, BBPointF pPoint, float pBaseScaleX, float pBaseScaleY)
		{
			var r = ScreenToPDF (pRotation, pScale, new BBRectangleF (pPoint.X, pPoint.Y, 0f, 0f), pBaseScaleX, pBaseScaleY);
			return new BBPointF (r.X, r.Y);
		}
	}

	public partial class FileAttachment
	{
		public enum FileAttachmentLaunchMode { Open, Save, SaveAndOpen }

		public string FileName => Name;
		public DateTime ModDate { get; set; } = DateTime.Now;
		public Stream FileStream => new MemoryStream (Data, false);
	}
}

namespace Mirilix.PDF.Dependencies
{
	public partial interface IFileAttachmentPreviewer
	{
		Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap BuildPreview (FileAttachment pFileAttachment, out Stream pAttachmentStream);
	}

	public abstract partial class AFactoryComponents
	{
		/// <summary>The platform's previewer of attachments; none unless the platform gives one.</summary>
		public virtual IFileAttachmentPreviewer CreateFileAttachmentPreviewer () => null;
	}
}
