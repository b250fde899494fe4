/*
 * Holds the process-wide color theme: a dark or light flag on a singleton that is created on first
 * access, starting in dark mode. Changing the flag raises ColorThemeChanged, which styled views
 * subscribe to so they can restyle, and the color properties read the flag at every call to choose
 * between paired dark and light constants. ColorTheme gives a full IColors palette per theme, each
 * built once and cached. Static helpers blend a color over a background into an opaque color and
 * make a faded copy for disabled controls.
 */
using System;
using AppKit;

namespace ElriLio.UIControls
{
    public class DefaultColors
    {
        /// <summary>
        /// Stays null until the first read of Singleton.
        /// </summary>
        private static DefaultColors _singleton = null;
        bool _dark;
        /// <summary>
        /// Each palette is cached after first use, so switching themes back and forth reuses the
        /// same two objects.
        /// </summary>
        IColors _darkColors;
        IColors _lightColors;
        /// <summary>
        /// The alpha that GetDisabledColor puts in place of a color's own alpha.
        /// </summary>
        const float DISABLED_OPACITY = 0.5f;
        /// <summary>
        /// Static readonly colors, built once on first use of this class; most come in Dark and
        /// Light pairs chosen by the properties below.
        /// </summary>
        private static class Colors
        {
            public static readonly NSColor Green = NSColor.FromRgb(0.6745098f, 0.8f, 0.2901961f);
            public static readonly NSColor LightGreen = NSColor.FromRgb(0.8784314f, 1.0f, 0.019607844f);
            public static readonly NSColor LightRed = NSColor.FromRgb(0.75686276f, 0.15686275f, 0.16470589f);
            public static readonly NSColor Red = NSColor.FromRgb(0.49803922f, 0.10980392f, 0.14901961f);
            public static readonly NSColor BBBlue = NSColor.FromRgb(0.0f, 0.5137255f, 0.85882354f);
            public static readonly NSColor BBBlueHover = NSColor.FromRgb(0.0f, 0.6431373f, 1.0f);
            /// <summary>
            /// An alpha of zero makes this color fully transparent.
            /// </summary>
            public static readonly NSColor Clear = NSColor.FromDeviceRgba(255.0f, 255.0f, 255.0f, 0.0f);

            public static readonly NSColor RecessedDark = NSColor.Black;
            public static readonly NSColor UIBackgroundDark = NSColor.FromRgba(0.05882353f, 0.06666667f, 0.07450981f, 1.0f);
            public static readonly NSColor SelectionFocusedDark = NSColor.FromRgba(0.39215687f, 0.50980395f, 0.54901963f, 1.0f);
            /// <summary>
            /// These five share one color value and differ only in alpha, falling from 0.5 for
            /// selection hover to 0.1 for press; the focused selection uses the same color at full
            /// alpha.
            /// </summary>
            public static readonly NSColor SelectionDark = NSColor.FromRgba(0.39215687f, 0.50980395f, 0.54901963f, 0.4f);
            public static readonly NSColor SelectionHoverDark = NSColor.FromRgba(0.39215687f, 0.50980395f, 0.54901963f, 0.5f);
            public static readonly NSColor HoverDark = NSColor.FromRgba(0.39215687f, 0.50980395f, 0.54901963f, 0.3f);
            public static readonly NSColor SelectedPressDark = NSColor.FromRgba(0.39215687f, 0.50980395f, 0.54901963f, 0.2f);
            public static readonly NSColor PressDark = NSColor.FromRgba(0.39215687f, 0.50980395f, 0.54901963f, 0.1f);
            public static readonly NSColor PrimaryTextDark = NSColor.White;
            public static readonly NSColor ControlOutlineDark = NSColor.FromRgba(0.3529412f, 0.36078432f, 0.36862746f, 1f);
            public static readonly NSColor ControlFillDark = NSColor.FromRgba(0.23529412f, 0.24313726f, 0.2509804f, 1f);

            public static readonly NSColor RecessedLight = NSColor.White;
            public static readonly NSColor UIBackgroundLight = NSColor.FromRgba(0.9411765f, 0.93333334f, 0.9254902f, 1.0f);
            public static readonly NSColor SelectionFocusedLight = NSColor.FromRgba(0.60784316f, 0.7254902f, 0.7647059f, 1.0f);
            public static readonly NSColor SelectionLight = NSColor.FromRgba(0.60784316f, 0.7254902f, 0.7647059f, 0.4f);
            public static readonly NSColor SelectionHoverLight = NSColor.FromRgba(0.60784316f, 0.7254902f, 0.7647059f, 0.5f);
            public static readonly NSColor HoverLight = NSColor.FromRgba(0.60784316f, 0.7254902f, 0.7647059f, 0.3f);
            public static readonly NSColor SelectedPressLight = NSColor.FromRgba(0.60784316f, 0.7254902f, 0.7647059f, 0.2f);
            public static readonly NSColor PressLight = NSColor.FromRgba(0.60784316f, 0.7254902f, 0.7647059f, 0.1f);
            public static readonly NSColor PrimaryTextLight = NSColor.Black;
            public static readonly NSColor ControlOutlineLight = NSColor.FromRgba(0.64705884f, 0.6392157f, 0.6313726f, 1f);
            public static readonly NSColor ControlFillLight = NSColor.FromRgba(0.7647059f, 0.75686276f, 0.7490196f, 1f);
        }

        /// <summary>
        /// Sets the flag without raising ColorThemeChanged; a separate instance has its own event,
        /// which views subscribed to the singleton never hear.
        /// </summary>
        public DefaultColors(bool pDark)
        {
            _dark = pDark;
        }

        public event EventHandler ColorThemeChanged;

        public static DefaultColors Singleton
        {
            get
            {
                // Not synchronized: the first read creates the instance, and later reads return
                // the same one.
                if (_singleton == null)
                {
                    _singleton = new DefaultColors(true);
                }
                return _singleton;
            }
        }

        public bool Dark
        {
            get { return _dark; }
            set
            {
                // The event fires only on a real change, so setting the current value again does
                // not make views restyle.
                if (_dark != value)
                {
                    _dark = value;
                    // Handlers run synchronously on the setter's thread, before the setter
                    // returns.
                    ColorThemeChanged?.Invoke(this, EventArgs.Empty);
                }            
            }
        }

        /// <summary>
        /// The same flag as Dark, under the name the application sets from its theme preference.
        /// </summary>
        public bool IsDark
        {
            // Reading and writing go through Dark, so writing here also raises ColorThemeChanged.
            get { return Dark; }
            set { Dark = value; }
        }

        /// <summary>
        /// The full palette of the current theme; each set is made once, on first use.
        /// </summary>
        public IColors ColorTheme
        {
            get
            {
                if (Dark)
                {
                    // For example, dark, then light, then dark again returns the DarkColors
                    // instance built the first time.
                    return _darkColors ?? (_darkColors = new DarkColors());
                }
                return _lightColors ?? (_lightColors = new LightColors());
            }
        }

        public NSColor DefaultUIForeground
        {
            // Unlike the constant-backed properties, this one and DefaultErrorOutline read from
            // the cached palette.
            get { return ColorTheme.UIForeground; }
        }

        public NSColor DefaultErrorOutline
        {
            get { return ColorTheme.ErrorOutline; }
        }

        public NSColor DefaultRecessed
        {
            // Each of these reads the flag at call time, so a caller holding an earlier result
            // must read again after ColorThemeChanged to get the new theme's color.
            get { return Dark ? Colors.RecessedDark : Colors.RecessedLight; }
        }
        public NSColor DefaultUIBackground
        {
            get { return Dark ? Colors.UIBackgroundDark : Colors.UIBackgroundLight; }
        }
        public NSColor DefaultSelection
        {
            get { return Dark ? Colors.SelectionDark : Colors.SelectionLight ; }
        }

        public NSColor DefaultSelectionHover
        {
            get { return Dark ? Colors.SelectionHoverDark : Colors.SelectionHoverLight; }
        }

        public NSColor DefaultHover
        {
            get { return Dark ? Colors.HoverDark : Colors.HoverLight; }
        }

        public NSColor DefaultSelectedPress
        {
            get { return Dark ? Colors.SelectedPressDark : Colors.SelectedPressLight; }
        }

        public NSColor DefaultPress
        {
            get { return Dark ? Colors.PressDark : Colors.PressLight; }
        }

        public NSColor DefaultPrimaryText
        {
            get { return Dark ? Colors.PrimaryTextDark : Colors.PrimaryTextLight; }
        }

        public NSColor DefaultControlOutline
        {
            get { return Dark ? Colors.ControlOutlineDark : Colors.ControlOutlineLight; }
        }

        public NSColor DefaultControlFill
        {
            get { return Dark ? Colors.ControlFillDark : Colors.ControlFillLight; }
        }

        public NSColor DefaultSelectionFocused
        {
            get { return Dark ? Colors.SelectionFocusedDark : Colors.SelectionFocusedLight; }
        }

        /// <summary>
        /// These fixed colors are the same in both themes.
        /// </summary>
        public NSColor Green
        {
            get { return Colors.Green; }
        }
        public NSColor LightGreen
        {
            get { return Colors.LightGreen; }
        }

        public NSColor LightRed
        {
            get { return Colors.LightRed; }
        }

        public NSColor Red
        {
            get { return Colors.Red; }
        }

        public NSColor BBBlue
        {
            get { return Colors.BBBlue; }
        }

        public NSColor BBBlueHover
        {
            get { return Colors.BBBlueHover; }
        }

        public NSColor Clear
        {
            get { return Colors.Clear; }
        }


        public static NSColor Blend(NSColor pBackgroundColor, NSColor pForegroundColor)
        {
            // Mixes each channel by the foreground's alpha; the background's alpha is ignored and
            // the result is always opaque.
            var red = BlendChannel(pBackgroundColor.RedComponent, pForegroundColor.RedComponent, pForegroundColor.AlphaComponent);
            var green = BlendChannel(pBackgroundColor.GreenComponent, pForegroundColor.GreenComponent, pForegroundColor.AlphaComponent);
            var blue = BlendChannel(pBackgroundColor.BlueComponent, pForegroundColor.BlueComponent, pForegroundColor.AlphaComponent);

            return NSColor.FromRgba(red, green, blue, 1);
        }

        private static float BlendChannel(nfloat pBackColor, nfloat pForeColor, double pOpacity)
        {
            // Linear mix: opacity 0 gives the background, 1 gives the foreground; background 0.2,
            // foreground 0.8 and opacity 0.5 give 0.2 + 0.6 × 0.5 = 0.5.
            return (float)(pBackColor + (pForeColor - pBackColor) * pOpacity);
        }

        public static NSColor GetDisabledColor(NSColor pColor)
        {
            // Replaces the alpha instead of scaling it: alpha 1.0 becomes 0.5, and alpha 0.2 also
            // becomes 0.5.
            return pColor.ColorWithAlphaComponent(DISABLED_OPACITY);
        }
    }
}
