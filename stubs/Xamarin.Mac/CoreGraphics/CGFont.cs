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

		public void Dispose() { }
	}
}
