using System;

namespace ValviDor.Model.Core
{
	/// <summary>
	/// A rasterised page as ink: one byte a pixel, rows from the top, 0 for blank paper up to 255
	/// for full ink. Dpi is the resolution it was rasterised at.
	/// </summary>
	public class InkImage
	{
		public InkImage(int pWidth, int pHeight, float pDpi)
		{
			Width = pWidth;
			Height = pHeight;
			Dpi = pDpi;
			Ink = new byte[pWidth * pHeight];
		}

		public int Width { get; private set; }

		public int Height { get; private set; }

		public float Dpi { get; private set; }

		public byte[] Ink { get; private set; }

		/// <summary>
		/// The ink at a pixel; outside the image there is none.
		/// </summary>
		public byte this[int pX, int pY]
		{
			get { return pX < 0 || pY < 0 || pX >= Width || pY >= Height ? (byte)0 : Ink[pY * Width + pX]; }
			set { Ink[pY * Width + pX] = value; }
		}
	}
}
