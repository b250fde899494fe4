// Stand-in for Apple's Foundation (Xamarin.Mac): NSData.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Foundation
{
	/// <summary>A byte buffer; files and streams are read and written through System.IO.</summary>
	public class NSData : NSObject, IEnumerable<byte>
	{
		protected byte[] m_bytes;
		IntPtr m_native;

		public NSData() { m_bytes = Array.Empty<byte>(); }

		protected NSData(byte[] bytes) { m_bytes = bytes ?? Array.Empty<byte>(); }

		public static NSData FromArray(byte[] buffer) => new NSData((byte[])buffer.Clone());

		public static NSData FromString(string s) => new NSData(Encoding.UTF8.GetBytes(s));

		/// <summary>
		/// Any encoding but Unicode is encoded as UTF-8 in this stub, unlike Foundation, which
		/// encodes with the encoding it is given.
		/// </summary>
		public static NSData FromString(string s, NSStringEncoding encoding) => new NSData(encoding == NSStringEncoding.Unicode ? Encoding.Unicode.GetBytes(s) : Encoding.UTF8.GetBytes(s));

		public static NSData FromFile(string path) => File.Exists(path) ? new NSData(File.ReadAllBytes(path)) : null;

		/// <summary>
		/// Only file URLs are read in this stub, and any other URL gives null, whereas Foundation
		/// also loads data from network URLs.
		/// </summary>
		public static NSData FromUrl(NSUrl url) => url != null && url.IsFileUrl ? FromFile(url.Path) : null;

		public static NSData FromStream(Stream stream)
		{
			using (var copy = new MemoryStream())
			{
				stream.CopyTo(copy);
				return new NSData(copy.ToArray());
			}
		}

		public static NSData FromBytes(IntPtr bytes, nuint size)
		{
			var buffer = new byte[(int)size];
			Marshal.Copy(bytes, buffer, 0, buffer.Length);
			return new NSData(buffer);
		}

		public nuint Length => (nuint)m_bytes.Length;

		/// <summary>The bytes, copied once into native memory that lives as long as the object.</summary>
		public IntPtr Bytes
		{
			get
			{
				if (m_native == IntPtr.Zero && m_bytes.Length > 0)
				{
					m_native = Marshal.AllocHGlobal(m_bytes.Length);
					Marshal.Copy(m_bytes, 0, m_native, m_bytes.Length);
				}
				return m_native;
			}
		}

		public byte this[nint index] => m_bytes[(int)index];

		public byte[] ToArray() => (byte[])m_bytes.Clone();

		public Stream AsStream() => new MemoryStream(m_bytes, false);

		public override string ToString() => Encoding.UTF8.GetString(m_bytes);

		public NSString ToString(NSStringEncoding encoding) => new NSString(encoding == NSStringEncoding.Unicode ? Encoding.Unicode.GetString(m_bytes) : Encoding.UTF8.GetString(m_bytes));

		public string GetBase64EncodedString(NSDataBase64EncodingOptions options) => Convert.ToBase64String(m_bytes);

		/// <summary>
		/// The atomically flag is ignored in this stub, which always writes straight to the file,
		/// unlike Foundation, which writes to a temporary file and then renames it when the flag is
		/// set.
		/// </summary>
		public bool Save(string file, bool atomically)
		{
			try
			{
				File.WriteAllBytes(file, m_bytes);
				return true;
			}
			catch (IOException) { return false; }
			catch (UnauthorizedAccessException) { return false; }
		}

		public bool Save(string file, bool atomically, out NSError error)
		{
			error = null;
			try
			{
				File.WriteAllBytes(file, m_bytes);
				return true;
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
			{
				error = new NSError(new NSString("NSCocoaErrorDomain"), 512, NSDictionary.FromObjectAndKey(new NSString(ex.Message), NSError.LocalizedDescriptionKey));
				return false;
			}
		}

		protected override bool IsEqualTo(NSObject other) => other is NSData d && ((ReadOnlySpan<byte>)d.m_bytes).SequenceEqual(m_bytes);

		public IEnumerator<byte> GetEnumerator() => ((IEnumerable<byte>)m_bytes).GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		protected override void Dispose(bool disposing)
		{
			if (m_native != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(m_native);
				m_native = IntPtr.Zero;
			}
			base.Dispose(disposing);
		}
	}

	public enum NSStringEncoding : ulong
	{
		ASCIIStringEncoding = 1,
		UTF8 = 4,
		Unicode = 10,
	}

	[Flags]
	public enum NSDataBase64EncodingOptions : ulong
	{
		None = 0,
	}
}
