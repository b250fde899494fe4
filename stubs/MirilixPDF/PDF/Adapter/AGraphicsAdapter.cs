// Stand-in for the PDF engine: AGraphicsAdapter and APlatformAdapter, what the platform supplies to the engine.
using System.IO;
using CoreGraphics;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.PDF.Adapter
{
	public abstract partial class AGraphicsAdapter
	{
		public abstract BBColor GetDarkGrayColor ();
		public abstract BBColor GetLightGrayColor ();
		public abstract BBColor GetToolChestBackgroundColor ();
		public abstract CGContext GetCurrentContext ();
		public abstract void LockFocus ();
		public abstract void UnlockFocus ();
		public abstract IBBImage FromFile (string pFile);
		public abstract IBBImage FromCGImage (CGImage pCGImage);
		public abstract IBBImage FromStream (Stream pStream);
		public abstract BBSizeF Size { get; }
		public abstract IBBFont GetBoldSystemFontOfSize (float pSize);
		public abstract IBBFont GetSystemFontOfSize (float pSize);
		public abstract IBBFont CreateFont (string pFontFamilyName, float pFontSize);
	}

	public abstract partial class APlatformAdapter
	{
		public abstract AGraphicsAdapter GraphicsAdapter { get; }
		public abstract string OSVersion { get; }
		public abstract string ProductVersion { get; }
		public abstract string Build { get; }
		public abstract string DeviceName { get; }
		public abstract string DeviceVersion { get; }
		public abstract float BaseScale { get; set; }
		public abstract string IconsFolderPath { get; }
		public abstract string MarkupIconsFolderPath { get; }
		public abstract string StudioIconsFolderPath { get; }
		public abstract string GroupMarkupIcon { get; }
		public abstract string DeleteGrayIcon { get; }
		public abstract string ChatIcon { get; }
	}

	/// <summary>The platform adapter the program installs at start.</summary>
	public static partial class Adapters
	{
		public static APlatformAdapter PlatformAdapter { get; set; }
	}
}
