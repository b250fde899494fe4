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

		/// <summary>The font file's PostScript name is not read from the data here, so it stays unknown (null).</summary>
		public string PostScriptName { get; }

		public void Dispose() { }
	}
}
