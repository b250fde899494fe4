// Stand-in for Apple's CoreGraphics (Xamarin.Mac): CGDataProvider.
using System;
using System.IO;

namespace CoreGraphics
{
	/// <summary>Bytes read from a file or given in memory.</summary>
	public class CGDataProvider : IDisposable
	{
		public CGDataProvider (byte[] bytes) { Bytes = bytes ?? Array.Empty<byte> (); }

		public CGDataProvider (byte[] buffer, int offset, int count)
		{
			Bytes = new byte [count];
			Array.Copy (buffer, offset, Bytes, 0, count);
		}

		public byte[] Bytes { get; }

		/// <summary>Null when the file cannot be read.</summary>
		public static CGDataProvider FromFile (string file)
		{
			try {
				return new CGDataProvider (File.ReadAllBytes (file));
			} catch (IOException) {
				return null;
			} catch (UnauthorizedAccessException) {
				return null;
			}
		}

		public void Dispose () { }
	}
}
