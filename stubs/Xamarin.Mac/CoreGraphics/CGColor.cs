// Stand-in for Apple's CoreGraphics (Xamarin.Mac): CGColor.
using System;

namespace CoreGraphics
{
	/// <summary>A colour keeps its components (red, green, blue, alpha).</summary>
	public class CGColor
	{
		public CGColor (nfloat red, nfloat green, nfloat blue, nfloat alpha)
		{
			Components = new[] { red, green, blue, alpha };
		}

		public nfloat[] Components { get; }
		public nint NumberOfComponents => Components.Length;
		public nfloat Alpha => Components[Components.Length - 1];
	}
}
