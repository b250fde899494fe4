// Stand-in for Apple's AppKit (Xamarin.Mac): NSColor.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A colour keeps its colour space and components. System (catalog) colours keep only their name and,
	/// as in AppKit, have no components to read until they are given some.</summary>
	public class NSColor : NSObject
	{
		public const string DeviceRgbSpace = "NSDeviceRGBColorSpace";
		public const string CalibratedRgbSpace = "NSCalibratedRGBColorSpace";
		public const string CalibratedWhiteSpace = "NSCalibratedWhiteColorSpace";
		public const string NamedSpace = "NSNamedColorSpace";

		readonly nfloat m_r, m_g, m_b, m_a;
		readonly string m_space;
		readonly string m_catalogName;

		public NSColor () : base () { m_space = DeviceRgbSpace; m_a = 1; }
		protected NSColor (NSObjectFlag t) : base (t) { }
		protected internal NSColor (IntPtr handle) : base (handle) { }

		NSColor (string space, nfloat r, nfloat g, nfloat b, nfloat a)
		{
			m_space = space; m_r = r; m_g = g; m_b = b; m_a = a;
		}

		NSColor (string catalogName)
		{
			m_space = NamedSpace; m_catalogName = catalogName; m_a = 1;
		}

		public virtual string ColorSpaceName => m_space;
		bool IsCatalog => m_catalogName != null;

		nfloat Component (nfloat value)
		{
			if (IsCatalog)
				throw new InvalidOperationException ("The catalog colour " + m_catalogName + " has no components.");
			return value;
		}

		/// <summary>
		/// A colour made by FromCalibratedWhite returns its white value here; AppKit throws when
		/// red, green or blue is read from a colour outside an RGB colour space.
		/// </summary>
		public virtual nfloat RedComponent => Component (m_r);
		public virtual nfloat GreenComponent => Component (m_g);
		public virtual nfloat BlueComponent => Component (m_b);
		public virtual nfloat AlphaComponent => m_a;
		public virtual nfloat WhiteComponent {
			get {
				if (m_space == CalibratedWhiteSpace)
					return m_r;
				throw new InvalidOperationException ("The colour " + m_space + " has no white component.");
			}
		}

		// As AppKit does, components below 0 are taken as 0 and above 1 as 1.
		static nfloat Pin (nfloat value) => value < 0 ? 0 : value > 1 ? 1 : value;
		public static NSColor FromDeviceRgba (nfloat red, nfloat green, nfloat blue, nfloat alpha) => new NSColor (DeviceRgbSpace, Pin (red), Pin (green), Pin (blue), Pin (alpha));
		public static NSColor FromRgba (nfloat red, nfloat green, nfloat blue, nfloat alpha) => new NSColor (CalibratedRgbSpace, Pin (red), Pin (green), Pin (blue), Pin (alpha));
		public static NSColor FromRgb (nfloat red, nfloat green, nfloat blue) => FromRgba (red, green, blue, 1);
		public static NSColor FromRgba (int red, int green, int blue, int alpha) => FromRgba (red / 255f, green / 255f, blue / 255f, alpha / 255f);
		public static NSColor FromDeviceRgba (int red, int green, int blue, int alpha) => FromDeviceRgba (red / 255f, green / 255f, blue / 255f, alpha / 255f);
		public static NSColor FromRgb (int red, int green, int blue) => FromRgba (red / 255f, green / 255f, blue / 255f, 1);
		public static NSColor FromCalibratedWhite (nfloat white, nfloat alpha) => new NSColor (CalibratedWhiteSpace, white, white, white, alpha);

		public static NSColor FromCGColor (CGColor cgColor)
		{
			if (cgColor == null)
				return null;
			var c = cgColor.Components;
			if (c.Length >= 4)
				return FromDeviceRgba (c[0], c[1], c[2], c[3]);
			if (c.Length == 2)
				return new NSColor (CalibratedWhiteSpace, c[0], c[0], c[0], c[1]);
			return null;
		}

		/// <summary>A catalog colour has no CGColor of its own.</summary>
		public virtual CGColor CGColor => IsCatalog ? null : new CGColor (m_r, m_g, m_b, m_a);

		/// <summary>
		/// For catalog colours this gives null, unlike AppKit, which resolves a named system colour
		/// to a CGColor.
		/// </summary>
		public virtual CGColor GetCGColor () => CGColor;

		public virtual NSColor ColorWithAlphaComponent (nfloat alpha)
		{
			// A catalog colour loses the new alpha here, so AlphaComponent stays 1; AppKit returns
			// the named colour with that alpha.
			return IsCatalog ? new NSColor (m_catalogName) : new NSColor (m_space, m_r, m_g, m_b, alpha);
		}

		/// <summary>Mixes fraction of the other colour into this one, component by component (null when either has no components).</summary>
		public virtual NSColor BlendedColor (nfloat fraction, NSColor color)
		{
			if (color == null || IsCatalog || color.IsCatalog)
				return null;
			nfloat keep = 1 - fraction;
			return new NSColor (m_space == color.m_space ? m_space : CalibratedRgbSpace,
				m_r * keep + color.m_r * fraction, m_g * keep + color.m_g * fraction,
				m_b * keep + color.m_b * fraction, m_a * keep + color.m_a * fraction);
		}

		protected override bool IsEqualTo (NSObject obj)
		{
			var c = obj as NSColor;
			if (c == null)
				return false;
			return m_space == c.m_space && m_catalogName == c.m_catalogName && m_r == c.m_r && m_g == c.m_g && m_b == c.m_b && m_a == c.m_a;
		}

		public override int GetHashCode () => (m_space, m_catalogName, (double)m_r, (double)m_g, (double)m_b, (double)m_a).GetHashCode ();

		// Setting a colour for drawing: nothing is drawn.
		public virtual void Set () { }
		public virtual void SetFill () { }
		public virtual void SetStroke () { }

		public static NSColor FromControlTint (NSControlTint controlTint) => new NSColor ("controlTint" + controlTint);

		// Colours defined by their names, each one object as AppKit keeps it.
		public static NSColor Black { get; } = FromCalibratedWhite (0, 1);
		public static NSColor White { get; } = FromCalibratedWhite (1, 1);
		public static NSColor Gray { get; } = FromCalibratedWhite (0.5f, 1);
		public static NSColor LightGray { get; } = FromCalibratedWhite (2f / 3f, 1);
		public static NSColor DarkGray { get; } = FromCalibratedWhite (1f / 3f, 1);
		public static NSColor Clear { get; } = FromCalibratedWhite (0, 0);
		public static NSColor Red { get; } = FromRgba ((nfloat)1, 0, 0, 1);
		public static NSColor Green { get; } = FromRgba ((nfloat)0, 1, 0, 1);
		public static NSColor Blue { get; } = FromRgba ((nfloat)0, 0, 1, 1);
		public static NSColor Yellow { get; } = FromRgba ((nfloat)1, 1, 0, 1);
		public static NSColor Brown { get; } = FromRgba ((nfloat)0.6f, 0.4f, 0.2f, 1);

		// System colours: catalog colours known by name only, each one object.
		public static NSColor Text { get; } = new NSColor ("textColor");
		public static NSColor Control { get; } = new NSColor ("controlColor");
		public static NSColor ControlBackground { get; } = new NSColor ("controlBackgroundColor");
		public static NSColor ControlHighlight { get; } = new NSColor ("controlHighlightColor");
		public static NSColor ControlLightHighlight { get; } = new NSColor ("controlLightHighlightColor");
		public static NSColor DisabledControlText { get; } = new NSColor ("disabledControlTextColor");
		public static NSColor SelectedControl { get; } = new NSColor ("selectedControlColor");
		public static NSColor SelectedControlText { get; } = new NSColor ("selectedControlTextColor");
		public static NSColor AlternateSelectedControl { get; } = new NSColor ("alternateSelectedControlColor");
		public static NSColor Header { get; } = new NSColor ("headerColor");
		public static NSColor WindowFrame { get; } = new NSColor ("windowFrameColor");
		public static NSColor QuaternaryLabelColor { get; } = new NSColor ("quaternaryLabelColor");
	}
}
