using System;
using Foundation;
using AppKit;

namespace ElriLio.UIControls
{
    [Register("BBStyledWindow")]
    public class BBStyledWindow : NSWindow
    {
        /// <summary>
        /// Called when created from unmanaged code (from IB outlet connection)
        /// </summary>
        /// <param name="handle"></param>
        public BBStyledWindow(IntPtr handle) : base(handle)
        {
            Init();
        }

        /// <summary>
        /// Called when created directly from a XIB file
        /// </summary>
        /// <param name="coder"></param>
        [Export("initWithCoder:")]
        public BBStyledWindow(NSCoder coder) : base(coder)
        {
            Init();
        }


        /// <summary>
        /// Called when created from code
        /// </summary>
        public BBStyledWindow()
        {
            Init();
        }

        protected override void Dispose(bool disposing)
        {
            // Detaches from the singleton's event so a disposed window is not restyled.
            DefaultColors.Singleton.ColorThemeChanged -= HandleColorThemeChanged;
			base.Dispose(disposing);
		}

        private void Init()
        {
            DefaultColors.Singleton.ColorThemeChanged += HandleColorThemeChanged;
            SetStyledAppearance(this);
        }

        private void HandleColorThemeChanged(object sender, EventArgs e)
        {
            BBStyledWindow.SetStyledAppearance(this);
        }

        /// <summary>
        /// Static so windows that do not derive from this class can get the same look.
        /// </summary>
        public static void SetStyledAppearance(NSWindow pWindow)
        {
            // Vibrant, transparent-titlebar appearance is used only when system default styles are
            // off; otherwise plain Aqua is forced.
            bool useVibrant = !DefaultStyleSingleton.DefaultStyles.UseSystemDefaultStyles;
            pWindow.TitlebarAppearsTransparent = useVibrant;
            if (useVibrant)
            {
                pWindow.Appearance = DefaultColors.Singleton.Dark ? NSAppearance.GetAppearance(NSAppearance.NameVibrantDark) : NSAppearance.GetAppearance(NSAppearance.NameVibrantLight);
            }
            else
            {
                pWindow.Appearance = NSAppearance.GetAppearance(NSAppearance.NameAqua);
            }
        }

        // Not sure why I need to override this
        public override void Display()
        {
            // Marks subviews as needing display before the base redraw.
            ViewsNeedDisplay = true;
            base.Display();
        }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
