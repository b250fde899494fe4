// Stand-in for Apple's AppKit (Xamarin.Mac): NSImage.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>An image keeps its size, its encoded data (the size read from a PNG, GIF, BMP, JPEG or TIFF header) and its
	/// representations; nothing is decoded or drawn.</summary>
	public class NSImage : NSObject
	{
		static readonly Dictionary<string, NSImage> s_named = new Dictionary<string, NSImage> ();

		readonly List<NSImageRep> m_reps = new List<NSImageRep> ();
		byte[] m_data;
		CGImage m_cgImage;
		bool m_valid;

		public NSImage () : base () { }
		protected NSImage (NSObjectFlag t) : base (t) { }
		protected internal NSImage (IntPtr handle) : base (handle) { }

		public NSImage (CGSize aSize) : base ()
		{
			Size = aSize;
			m_valid = true;
		}

		public NSImage (string fileName) : base ()
		{
			if (File.Exists (fileName))
				SetData (File.ReadAllBytes (fileName));
			FileName = fileName;
		}

		/// <summary>The file the image was read from, if it was: what its picture is called where it has no title.</summary>
		internal string FileName { get; }

		public NSImage (NSData data) : base ()
		{
			if (data != null)
				SetData (data.ToArray ());
		}

		public NSImage (NSUrl url) : this (url?.Path) { }

		/// <summary>An image of the Quartz image; an empty size takes the Quartz image's own.</summary>
		public NSImage (CGImage cgImage, CGSize size) : base ()
		{
			m_cgImage = cgImage;
			Size = size.Width == 0 && size.Height == 0 && cgImage != null ? new CGSize (cgImage.Width, cgImage.Height) : size;
			m_valid = cgImage != null;
		}

		/// <summary>An image of the image data on the pasteboard (TIFF or PNG).</summary>
		public NSImage (NSPasteboard pasteboard) : base ()
		{
			var data = pasteboard?.GetDataForType (NSPasteboard.NSPngType) ?? pasteboard?.GetDataForType (NSPasteboard.NSTiffType);
			if (data != null)
				SetData (data.ToArray ());
		}

		public static NSImage FromStream (Stream stream)
		{
			if (stream == null)
				return null;
			var ms = new MemoryStream ();
			stream.CopyTo (ms);
			var image = new NSImage ();
			image.SetData (ms.ToArray ());
			return image.m_valid ? image : null;
		}

		public static bool CanInitWithPasteboard (NSPasteboard pasteboard)
		{
			return pasteboard != null && (pasteboard.GetDataForType (NSPasteboard.NSPngType) != null || pasteboard.GetDataForType (NSPasteboard.NSTiffType) != null);
		}

		/// <summary>The image registered under that name (by setting Name), else null: no system images are had here.</summary>
		public static NSImage ImageNamed (string name)
		{
			return name != null && s_named.TryGetValue (name, out var image) ? image : null;
		}

		void SetData (byte[] data)
		{
			m_data = data;
			var size = ReadSize (data);
			if (size.HasValue) {
				Size = size.Value;
				m_valid = true;
			}
		}

		/// <summary>The pixel size written in a PNG, GIF, BMP, JPEG or little-endian TIFF header.</summary>
		internal static CGSize? ReadSize (byte[] d)
		{
			if (d == null || d.Length < 26)
				return null;
			if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
				return new CGSize (BE (d, 16), BE (d, 20));
			if (d[0] == 'G' && d[1] == 'I' && d[2] == 'F')
				return new CGSize (d[6] | d[7] << 8, d[8] | d[9] << 8);
			if (d[0] == 'B' && d[1] == 'M')
				return new CGSize (BitConverter.ToInt32 (d, 18), Math.Abs (BitConverter.ToInt32 (d, 22)));
			if (d[0] == 'I' && d[1] == 'I' && d[2] == 42) {
				int ifd = BitConverter.ToInt32 (d, 4), w = 0, h = 0;
				for (int e = ifd + 2; e + 12 <= d.Length && e < ifd + 2 + 12 * BitConverter.ToUInt16 (d, ifd); e += 12) {
					int tag = BitConverter.ToUInt16 (d, e), value = BitConverter.ToUInt16 (d, e + 2) == 3 ? BitConverter.ToUInt16 (d, e + 8) : BitConverter.ToInt32 (d, e + 8);
					if (tag == 256) w = value;
					if (tag == 257) h = value;
				}
				return new CGSize (w, h);
			}
			if (d[0] == 0xFF && d[1] == 0xD8) {
				int i = 2;
				while (i + 9 < d.Length && d[i] == 0xFF) {
					byte marker = d[i + 1];
					int len = d[i + 2] << 8 | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
						return new CGSize (d[i + 7] << 8 | d[i + 8], d[i + 5] << 8 | d[i + 6]);
					i += 2 + len;
				}
			}
			return null;
		}

		static int BE (byte[] d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];

		public virtual CGSize Size { get; set; }
		public virtual bool IsValid => m_valid;
		public virtual bool Template { get; set; }
		public virtual NSImageCacheMode CacheMode { get; set; }

		public virtual string Name {
			get { return m_name; }
			set {
				if (m_name != null)
					s_named.Remove (m_name);
				m_name = value;
				if (value != null)
					s_named[value] = this;
			}
		}
		string m_name;

		/// <summary>The Quartz image: the one it was made from, else a blank one of its size.</summary>
		public virtual CGImage CGImage {
			get {
				if (m_cgImage == null && Size.Width > 0 && Size.Height > 0)
					m_cgImage = new CGImage ((nint)(double)Size.Width, (nint)(double)Size.Height);
				return m_cgImage;
			}
		}

		public virtual CGImage AsCGImage (ref CGRect proposedDestRect, NSGraphicsContext referenceContext, NSDictionary hints) => CGImage;

		/// <summary>The image's data as it was read (with bitmaps of data added to it, a TIFF of that data and each bitmap's, a page
		/// each), else a TIFF of its Quartz image's size; an image made otherwise has none.</summary>
		public virtual NSData AsTiff ()
		{
			var added = m_reps.OfType<NSBitmapImageRep> ().Select (r => r.RepresentationUsingTypeProperties (NSBitmapImageFileType.Tiff)).Where (d => d != null).ToList ();
			if (m_data == null || added.Count == 0)
				return m_data != null ? NSData.FromArray (m_data) : m_cgImage != null ? NSData.FromArray (Tiff ((int)m_cgImage.Width, (int)m_cgImage.Height)) : null;
			var tiff = new NSMutableData ();
			var destination = ImageIO.CGImageDestination.Create (tiff, "public.tiff", 1 + added.Count, null);
			foreach (var data in added.Prepend (NSData.FromArray (m_data)))
				destination.AddImage (ImageIO.CGImageSource.FromData (data), 0, null);
			return destination.Close () ? tiff : null;
		}

		/// <summary>A Quartz image as a baseline TIFF of its pixel size: grey, white (its pixels are not drawn here).</summary>
		static byte[] Tiff (int w, int h)
		{
			var tags = new[] { (256, 4, w), (257, 4, h), (258, 3, 8), (259, 3, 1), (262, 3, 1), (273, 4, 122), (277, 3, 1), (278, 4, h), (279, 4, w * h) };
			var tiff = new MemoryStream ();
			var writer = new BinaryWriter (tiff);
			writer.Write (new byte[] { (byte)'I', (byte)'I', 42, 0 });
			writer.Write (8);
			writer.Write ((ushort)tags.Length);
			foreach (var (tag, type, value) in tags) {
				writer.Write ((ushort)tag);
				writer.Write ((ushort)type);
				writer.Write (1);
				writer.Write (value);
			}
			writer.Write (0);
			var white = new byte[w * h];
			Array.Fill (white, (byte)0xFF);
			writer.Write (white);
			return tiff.ToArray ();
		}

		public virtual NSImageRep[] Representations () => m_reps.ToArray ();
		public virtual void AddRepresentation (NSImageRep imageRep) { if (imageRep != null) m_reps.Add (imageRep); }

		// Drawing: nothing is drawn.
		public virtual void Draw (CGRect dstSpacePortionRect, CGRect srcSpacePortionRect, NSCompositingOperation op, nfloat requestedAlpha) { }
		public virtual void Draw (CGPoint point, CGRect fromRect, NSCompositingOperation op, nfloat delta) { }
		public virtual void Draw (CGRect rect) { }
		public virtual void DrawInRect (CGRect rect) { }
		public virtual void DrawInRect (CGRect dstRect, CGRect srcRect, NSCompositingOperation operation, nfloat delta) { }
		// LockFocus makes the image the current drawing destination until UnlockFocus gives the
		// previous one back.
		readonly Stack<NSGraphicsContext> m_focusStack = new Stack<NSGraphicsContext> ();
		public virtual void LockFocus () => LockFocusFlipped (false);
		public virtual void LockFocusFlipped (bool flipped)
		{
			m_focusStack.Push (NSGraphicsContext.CurrentContext);
			NSGraphicsContext.CurrentContext = new NSGraphicsContext (new CGContext (), flipped);
		}
		public virtual void UnlockFocus ()
		{
			if (m_focusStack.Count > 0)
				NSGraphicsContext.CurrentContext = m_focusStack.Pop ();
		}
	}
}
