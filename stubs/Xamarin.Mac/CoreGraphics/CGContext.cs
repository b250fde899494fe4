// Stand-in for Apple's CoreGraphics (Xamarin.Mac): CGContext.
using System;

namespace CoreGraphics
{
	/// <summary>A drawing context; nothing is drawn.</summary>
	public class CGContext : IDisposable
	{
		public void Dispose () { }
	}
}
