// Stand-in for the PDF engine: what an image's bitmap is built from (bitmap sources, masks, component interpolation, image caches).
using System;
using System.IO;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.ColorSpace;

namespace Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes
{
	/// <summary>Builds a bitmap from an image's decoded stream.</summary>
	public interface IRenderableBitmapBuilder
	{
		IRenderableBitmap Bitmap { get; }
		void GetImage (Stream pImageStream, AColorSpace pColorSpace, ComponentInterpolator pInterpolator, MaskData pMaskData, int pWidth, int pHeight, bool pInterpolate, bool pImageMask);
	}

	/// <summary>An image in a document that can hand its data to a bitmap builder.</summary>
	public interface IBitmapSource
	{
		Document Document { get; }
		object StreamPtr { get; }
		void GetImage (IRenderableBitmapBuilder pBuilder);
	}

	/// <summary>Bitmaps already built, by document, stream and graphics factory.</summary>
	public interface IImageCache
	{
		IRenderableBitmap GetCachedBitmap (Document pDocument, object pStreamPtr, IPDFGraphicsFactory pFactory);
		void SetCachedBitmap (Document pDocument, object pStreamPtr, IPDFGraphicsFactory pFactory, IRenderableBitmap pBitmap);
	}

	/// <summary>Counts the memory large images take; false when an image no longer fits in memory.</summary>
	public interface ILargeImageTracker
	{
		bool LargeImageAdded (float pBytes);
	}

	/// <summary>Draws images too large to draw at once.</summary>
	public interface ILargeImageDrawer
	{
	}

	/// <summary>The masks an image carries: colour key ranges, an image mask, a soft mask and its matte.</summary>
	public struct MaskData
	{
		public int[] ColorMask { get; set; }
		public IBitmapSource ImageMask { get; set; }
		public IBitmapSource SMask { get; set; }
		public BBColor? MatteColor { get; set; }
		public bool HasMask => ColorMask != null || ImageMask != null || SMask != null;
	}
}

namespace Mirilix.PDF.PDFGraphics.ColorSpace
{
	using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

	public abstract partial class AColorSpace
	{
		/// <summary>0 to 1 for each component.</summary>
		public float[] DEFAULT_DECODE_ARRAY
		{
			get {
				var decode = new float [ComponentCount * 2];
				for (int i = 1; i < decode.Length; i += 2)
					decode [i] = 1f;
				return decode;
			}
		}

		public bool CanBeSimple { get; set; }

		/// <summary>The stand-in has no colour conversion.</summary>
		public virtual IColorConverter GetConverter (ComponentInterpolator pInterpolator, MaskData pMaskData, bool pFlag)
			=> throw new NotSupportedException ("The PDF engine stand-in converts no colour space.");
	}

	/// <summary>A colour space whose samples index a lookup table of colours in its alternate space.</summary>
	public partial class Indexed : AColorSpace
	{
		public Indexed (AColorSpace pAlternate, byte[] pLookupTable)
		{
			AlternateColorSpace = pAlternate;
			LookupTable = pLookupTable;
		}

		public override int ComponentCount => 1;
		public AColorSpace AlternateColorSpace { get; }
		public byte[] LookupTable { get; private set; }

		/// <summary>Reverses the order of the table's entries.</summary>
		public void RevserseLookupTable ()
		{
			int n = AlternateColorSpace.ComponentCount;
			int entries = LookupTable.Length / n;
			var reversed = new byte [LookupTable.Length];
			for (int i = 0; i < entries; i++)
				Array.Copy (LookupTable, i * n, reversed, (entries - 1 - i) * n, n);
			LookupTable = reversed;
		}
	}

	public partial class Separation : AColorSpace
	{
		public override int ComponentCount => 1;
	}

	public partial class DeviceN : AColorSpace
	{
		readonly int m_nComponents;
		public DeviceN (int pComponentCount) { m_nComponents = pComponentCount; }
		public override int ComponentCount => m_nComponents;
	}

	/// <summary>Maps a sample of so many bits to a component value through the decode array.</summary>
	public partial class ComponentInterpolator
	{
		public ComponentInterpolator (float[] pDecodeArray, int pBitsPerComponent, int pComponentCount, bool pCanBeSimple)
		{
			DecodeArray = pDecodeArray;
			BitsPerComponent = pBitsPerComponent;
			ComponentCount = pComponentCount;
			CanBeSimple = pCanBeSimple;
		}

		public float[] DecodeArray { get; }
		public int BitsPerComponent { get; }
		public int ComponentCount { get; }
		public bool CanBeSimple { get; }

		/// <summary>Dmin + sample * (Dmax - Dmin) / (2^bits - 1) for that component.</summary>
		public float Interpolate (int pComponent, int pSample)
		{
			float min = DecodeArray != null ? DecodeArray [pComponent * 2] : 0f;
			float max = DecodeArray != null ? DecodeArray [pComponent * 2 + 1] : 1f;
			float top = (float)(Math.Pow (2, BitsPerComponent) - 1);
			return min + pSample * (max - min) / top;
		}
	}
}

namespace Mirilix.Core.Common
{
	/// <summary>A memory stream over a byte array.</summary>
	public class BBMemoryStream : MemoryStream
	{
		public BBMemoryStream (byte[] pBuffer) : base (pBuffer) { }
	}
}
