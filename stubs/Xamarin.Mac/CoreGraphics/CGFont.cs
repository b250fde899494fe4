// Stand-in for Apple's CoreGraphics (Xamarin.Mac): CGFont.
using System;

namespace CoreGraphics
{
	/// <summary>A font made from font-file data; keeps the data it was made from.</summary>
	public class CGFont : IDisposable
	{
		CGFont(CGDataProvider provider) { DataProvider = provider; }

		public static CGFont CreateFromProvider(CGDataProvider provider) => provider == null || provider.Bytes.Length == 0 ? null : new CGFont(provider);

		internal CGDataProvider DataProvider { get; }

		/// <summary>The PostScript name from the font file's name table (name ID 6), or null when it has none.</summary>
		public string PostScriptName => ReadName(DataProvider.Bytes, 6);

		public string FullName => ReadName(DataProvider.Bytes, 4);

		static string ReadName(byte[] f, int nameId)
		{
			Func<int, int> u16 = o => o + 1 < f.Length ? (f[o] << 8) | f[o + 1] : 0;
			Func<int, int> u32 = o => o + 3 < f.Length ? (f[o] << 24) | (f[o + 1] << 16) | (f[o + 2] << 8) | f[o + 3] : 0;
			int tables = u16(4);
			for (int t = 0; t < tables; t++)
			{
				int rec = 12 + t * 16;
				if (rec + 16 > f.Length)
					break;
				if (System.Text.Encoding.ASCII.GetString(f, rec, 4) != "name")
					continue;
				int table = u32(rec + 8);
				int count = u16(table + 2), strings = table + u16(table + 4);
				for (int i = 0; i < count; i++)
				{
					int r = table + 6 + i * 12;
					int platform = u16(r), id = u16(r + 6), length = u16(r + 8), offset = u16(r + 10);
					if (id != nameId || strings + offset + length > f.Length)
						continue;
					return platform == 1
						? System.Text.Encoding.ASCII.GetString(f, strings + offset, length)
						: System.Text.Encoding.BigEndianUnicode.GetString(f, strings + offset, length);
				}
			}
			return null;
		}

		public void Dispose() { }
	}
}
