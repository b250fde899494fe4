using System;
using AppKit;
using Foundation;
using CoreGraphics;
using ElriLio.UIControls;
using Mac.Common.Window;
using Mac.Common.Util;
using Mirilix.MacCommon.Properties;
using Mac.Common;
using Mac.Common.Application;

namespace ValviDor.Mac
{
    /// <summary>
    /// Revu window. This window is being used as the backdrop of the UI, rendering our multiple frameless windows against. As such
    /// it needs to be there.
    /// </summary>
    [Register("RevuWindow")]
    public class RevuWindow : BBWindow
    {
        private BBTitleView m_oTitleView;
        private readonly int TITLE_VIEW_ID = CommonUtilities.GetUniqueViewID();


        /// <summary>
        /// Used when the window is built in code; Init runs only from AwakeFromNib, so a window
        /// made this way gets no custom title view.
        /// </summary>
        public RevuWindow (CGRect pContentRect, NSWindowStyle pStyle, NSBackingStore pBackingStore, bool pDeferCreation) :
            base(pContentRect, pStyle, pBackingStore, pDeferCreation)
        {
            //we want our windows to be able to just grab and move with no window being focused
            this.BackgroundColor = NSColor.Clear;
        }

        /// <summary>
        /// Used when the native side creates the window, as during nib loading; Init then runs from
        /// AwakeFromNib.
        /// </summary>
        public RevuWindow (IntPtr pParent) : base(pParent)
        {
        }

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();
            // Init must run after the base call, once the nib has loaded and the standard window
            // buttons and their container exist.
            Init ();
        }

        private NSLayoutConstraint[] _constraints;
        /// <summary>
        /// Inits this instance.
        /// </summary>
        private void Init ()
        {
            TitleVisibility = NSWindowTitleVisibility.Hidden;
                
            // 10.12 needs additional config for window tabbing, we don't want it
            var version = NSProcessInfo.ProcessInfo.OperatingSystemVersion;
            // The tabbing switch is set on 10.12 and every later release; earlier versions lack it.
            if (version.Major > 10 || (version.Major == 10 && version.Minor >= 12))
            {
                // We never want to happen
                NSWindow.AllowsAutomaticWindowTabbing = false;
            }

            //otherwise we're going to have the "Organization-name" window name drawn until the window gets focus!
            Title = string.Empty;

            //Grab the main window buttons & Superview & Sibling
            var closeButton = StandardWindowButton (NSWindowButton.CloseButton).Superview;
            // The title view is inserted below this first existing subview, so the standard window
            // buttons stay drawn above it.
            var firstChild = closeButton.Subviews [0];

            //Create the new title view
            m_oTitleView = new BBTitleView ();
            m_oTitleView.HasGradient = false;
            // Autoresizing is off so only the constraints below size the title view.
            m_oTitleView.TranslatesAutoresizingMaskIntoConstraints = false;

            //Add title view & apply constraints
            closeButton.AddSubview (m_oTitleView, NSWindowOrderingMode.Below, firstChild);

            var dictionary = NSDictionary.FromObjectAndKey (m_oTitleView, new NSString ("TitleView"));
            // Pins the title view to the top and bottom of the button container; width comes from
            // the separate constraint below.
            _constraints = NSLayoutConstraint.FromVisualFormat ("V:|[TitleView]|", NSLayoutFormatOptions.None, new NSDictionary (), dictionary);

            // Multiplier 1 and constant 0 make the container and the title view exactly the same
            // width.
            var constraint = NSLayoutConstraint.Create (closeButton, NSLayoutAttribute.Width, NSLayoutRelation.Equal, m_oTitleView, NSLayoutAttribute.Width, 1f, 0f);
            closeButton.AddConstraints (_constraints);
            closeButton.AddConstraint (constraint);

            m_oTitleView.BackgroundColor = DefaultColors.Singleton.DefaultRecessed;

            // The colour singleton outlives this window, so Dispose must remove this handler.
            DefaultColors.Singleton.ColorThemeChanged += Singleton_ColorThemeChanged;

            // Every close request goes through the unsaved-files prompt; the window closes only
            // when it returns true.
            WindowShouldClose = new NSObjectPredicate (ShouldClose);
        }

        /// <summary>
        /// Null until Init has run from AwakeFromNib.
        /// </summary>
        public BBTitleView TitleView
        {
            get
            {
                return m_oTitleView;
            }
        }

        /// <summary>
        /// Determines if the window should close
        /// </summary>
        /// <returns><c>true</c> if should close; otherwise, <c>false</c>.</returns>
        public bool ShouldClose (NSObject sender)
        {
            return AApplicationMac.Core.ShowDirtyFileCloseDialog (true);
        }

        private void Singleton_ColorThemeChanged (object sender, EventArgs e)
        {
            m_oTitleView.BackgroundColor = DefaultColors.Singleton.DefaultRecessed;
        }

        protected override void Dispose (bool disposing)
        {
            base.Dispose (disposing);

            // Keeps the singleton from calling into this window after it is disposed.
            DefaultColors.Singleton.ColorThemeChanged -= Singleton_ColorThemeChanged;
        }

        /// <summary>
        /// hidden backing class for the toolbar
        /// </summary>
        private class ToolbarDelegate : NSToolbarDelegate
        {
            public override string [] AllowedItemIdentifiers (NSToolbar toolbar)
            {
                return new string [] { "Item1" };
            }

            public override string [] DefaultItemIdentifiers (NSToolbar toolbar)
            {
                return new string [] { "Item1" };
            }

            public override NSToolbarItem WillInsertItem (NSToolbar toolbar, string itemIdentifier, bool willBeInserted)
            {
                return new NSToolbarItem (itemIdentifier) { Label = "Toolbar", Image = ImageUtilities.GetImage (ResourcesMac.PlusIcon), View = new NSView () };
            }
        }

        public delegate void DrawRectHandler (CGRect dirtyRect);
    }
}
