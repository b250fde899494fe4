/*
 * Mac window for Revu. It hides the standard title, installs a toolbar with one placeholder item,
 * and places a black BBTitleView behind the title bar's contents, stretched to the bar's height
 * and width. This setup runs from AwakeFromNib; neither constructor calls Init. Closing goes
 * through ShouldClose, which lets the application's dirty-file dialog decide whether the window
 * closes.
 */
using Foundation;
using AppKit;
using CoreGraphics;

using Mac.Common.Window;
using System;
using Mac.Common;
using Mirilix.Framework.Util;
using Mac.Common.Application;
using Mac.Common.Util;
using Mirilix.MacCommon.Properties;

namespace ValviDor.Mac
{
    /// <summary>
    /// Register exposes the class to Objective-C as RevuWindow, so a nib can create it by that
    /// name.
    /// </summary>
    [Register("RevuWindow")]
    public class RevuWindow : BBWindow
    {
        /// <summary>
        /// Set in Init. It stays null, and TitleView returns null, until AwakeFromNib has run.
        /// </summary>
        private BBTitleView m_oTitleView;

        /// <summary>
        /// Vertical constraints that pin the title view to the top and bottom of the title bar
        /// view.
        /// </summary>
        private NSLayoutConstraint[] _constraints;

        private readonly Int32 TITLE_VIEW_ID = CommonUtilities.GetUniqueViewID();

        public RevuWindow( CGRect pContentRect, NSWindowStyle pStyle, NSBackingStore pBackingStore, Boolean pDeferCreation )
            : base( pContentRect, pStyle, pBackingStore, pDeferCreation )
        {
            // Must be done to get rid of default titlebar
            BackgroundColor = NSColor.Clear;
        }

        /// <summary>
        /// Used when wrapping an existing native window from its handle. It does no setup of its
        /// own.
        /// </summary>
        public RevuWindow( nint pParent ) : base( pParent )
        {
        }

        public override void AwakeFromNib()
        {
            // The base runs first so the nib-loaded window is complete before Init changes it.
            base.AwakeFromNib();
            Init();
        }

        private void Init()
        {
            // It will cause Cocoa to crash if the Toolbar does not have any items on it
            Toolbar = new NSToolbar("Revu");
            // The delegate is set before InsertItem so the toolbar can get the "Item1" item from
            // WillInsertItem.
            Toolbar.Delegate = new ToolbarDelegate();
            Toolbar.InsertItem("Item1", 0);
            TitleVisibility = NSWindowTitleVisibility.Hidden;
            Title = string.Empty;

            NSView oCloseButtonParent = StandardWindowButton(
                NSWindowButton.CloseButton).Superview; // Title Bar view, only parent of close button
            // Assumes the title bar view already has at least one subview. Inserting below the
            // first subview puts the title view behind all the existing subviews.
            NSView oFirstView = oCloseButtonParent.Subviews[0];
            
            m_oTitleView = new BBTitleView ( );
            m_oTitleView.HasGradient = false;
            // Autoresizing is turned off so that only the constraints below size the view.
            m_oTitleView.TranslatesAutoresizingMaskIntoConstraints = false;
            oCloseButtonParent.AddSubview ( m_oTitleView, NSWindowOrderingMode.Below, oFirstView );
            
            NSDictionary dict = NSDictionary.FromObjectAndKey(m_oTitleView, new NSString("TitleView"));
            _constraints = NSLayoutConstraint.FromVisualFormat("V:|[TitleView]|", 0, new NSDictionary(), dict);
            // Makes the title bar view and the title view equal in width, with multiplier 1 and
            // constant 0.
            NSLayoutConstraint oWidthConstraint = NSLayoutConstraint.Create(oCloseButtonParent, NSLayoutAttribute.Width, NSLayoutRelation.Equal, m_oTitleView, NSLayoutAttribute.Width, 1, 0);

            oCloseButtonParent.AddConstraints ( _constraints );
            oCloseButtonParent.AddConstraint ( oWidthConstraint );
			
            m_oTitleView.BackgroundColor = NSColor.Black;
            
            // Returning false from this delegate keeps the window open.
            WindowShouldClose = ShouldClose;
        }

        #region Properties
        
        public BBTitleView TitleView
        {
            get
            {
                return m_oTitleView;
            }
        }
        
        #endregion

        public Boolean ShouldClose(NSObject sender)
        {
            // Passes true to the application's dirty-file close dialog and returns its answer as
            // the close decision.
            return AApplicationMac.Core.ShowDirtyFileCloseDialog(true);
        }

        public delegate void DrawRectHandler(CGRect dirtyRect);

        /// <summary>
        /// Supplies the single placeholder item of the window toolbar.
        /// </summary>
        private class ToolbarDelegate : NSToolbarDelegate
        {
            public ToolbarDelegate()
            {
            }

            /// <summary>
            /// Both lists allow only "Item1", the identifier Init inserts.
            /// </summary>
            public override string[] AllowedItemIdentifiers(NSToolbar toolbar)
            {
                return new string[] { "Item1" };
            }

            public override string[] DefaultItemIdentifiers(NSToolbar toolbar)
            {
                return new string[] { "Item1" };
            }

            public override NSToolbarItem WillInsertItem(NSToolbar toolbar, string itemIdentifier, bool willBeInserted)
            {
                // Builds a fresh item for whatever identifier is asked for. It is labeled
                // "Toolbar", uses the plus icon, and has an empty NSView as its view.
                NSToolbarItem useToolbarItem1 = new NSToolbarItem(itemIdentifier);
                useToolbarItem1.Label = "Toolbar";
                useToolbarItem1.Image = ImageUtilities.GetImage(ResourcesMac.PlusIcon);
                useToolbarItem1.View = new NSView();

                return useToolbarItem1;
            }
        }
    }
}
