// Stand-in for the PDF engine: colour spaces and the converters that turn their components into RGB.
using System;
using System.IO;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.PDF.PDFGraphics.ColorSpace
{
	public abstract partial class AColorSpace
	{
		public abstract int ComponentCount { get; }

		/// <summary>A component from 0..1 to 0..255.</summary>
		public static byte NormalizedComponentToByte (float pValue) => (byte)Math.Round (Math.Clamp (pValue, 0f, 1f) * 255f);
	}

	public partial class DeviceGray : AColorSpace
	{
		public override int ComponentCount => 1;
	}

	public partial class DeviceRGB : AColorSpace
	{
		public override int ComponentCount => 3;
	}

	public partial class DeviceCMYK : AColorSpace
	{
		public override int ComponentCount => 4;
	}
}

namespace Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes
{
	/// <summary>Turns one pixel's components (bytes 0..255) into RGB, or RGBA when the output format has alpha.</summary>
	public interface IColorConverter
	{
		PDFPixelFormat OutputFormat { get; }
		int InputComponentCount { get; }
		void Convert (byte[] pInput, int pInputOffset, byte[] pOutput, int pOutputOffset);
	}

	/// <summary>Reads pixels of a converter's input components from a stream and writes them converted.</summary>
	public partial class ComponentStreamDecoder
	{
		readonly Stream m_oStream;
		readonly IColorConverter m_oConverter;
		readonly byte[] m_aRow;

		public ComponentStreamDecoder (Stream pStream, IColorConverter pConverter, int pPixelsPerRow)
		{
			m_oStream = pStream;
			m_oConverter = pConverter;
			m_aRow = new byte [Math.Max (0, pPixelsPerRow) * pConverter.InputComponentCount];
		}

		/// <summary>Decodes pHeight rows of pWidth pixels into pDest, pStride bytes a row.</summary>
		public unsafe void Decode (byte* pDest, int pWidth, int pHeight, int pStride)
		{
			int inCount = m_oConverter.InputComponentCount;
			int outCount = m_oConverter.OutputFormat == PDFPixelFormat.Format32bppPArgb ? 4 : 3;
			var pixel = new byte [outCount];
			var row = pWidth * inCount <= m_aRow.Length ? m_aRow : new byte [pWidth * inCount];
			for (int y = 0; y < pHeight; y++) {
				Mirilix.PDF.PDFTypes.Filters.AImageStream.ReadImageLine (m_oStream, row);
				for (int x = 0; x < pWidth; x++) {
					m_oConverter.Convert (row, x * inCount, pixel, 0);
					for (int c = 0; c < outCount; c++)
						pDest [y * pStride + x * outCount + c] = pixel [c];
				}
			}
		}
	}
}
