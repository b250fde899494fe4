/*
 * Hosts one ViewManager in its own titled, resizable window. The constructor places a
 * SplitContainer in single orientation so it fills the window's content view, and links the
 * container and the ViewManager to each other. While the window is open, its main,
 * full-screen-exit and close events call back into this controller. Closing the window detaches
 * all three handlers.
 */
using System;
using AppKit;
using Mirilix.Core.Application;
using Mirilix.Core.PDF;
using Mac.Common.Application;
using Mac.Common.Windows.View;
using Mirilix.Apple.PDF;
using System.Linq;
using System.Collections.Generic;
using Mac.Common.Window;
using MacUIControls;
using Mac.Common.Dock;

namespace Mac.Common
{
	/// <summary>
	/// Used as the ViewManager for our document view if it's detached.  Needs to be a window controller to outlast
	/// its window being closed.
	/// </summary>
	public class DetachedViewManager : NSWindowController
	{
		public DetachedViewManager() : base()
		{
			// The frame starts as an empty rectangle. Closable is not in the style mask, so AppKit
			// shows no close button in the title bar.
			this.Window = new BBWindow(CoreGraphics.CGRect.Empty, NSWindowStyle.Titled | NSWindowStyle.Resizable, NSBackingStore.Buffered, false);
			this.Window.DidExitFullScreen += this.HandleDidExitFullScreen;
			this.Window.WillClose += this.Window_WillClose;
            this.Window.DidBecomeMain += this.HandleBecameMain;

            // The list starts with exactly one entry, and the ViewManager property reads its first
            // element.
            this.ViewManagers = new List<ViewManager>(){ new ViewManager() };

            this._splitContainer = new SplitContainer(SplitOrientation.Single);

            // The link goes both ways: the ViewManager is told its parent here, and the container
            // is given the ViewManager once it sits in the content view.
            this.ViewManager.SetViewParent(this._splitContainer);

			this.Window.ContentView.AddSubview(this._splitContainer);

			this._splitContainer.SetViewManager( this.ViewManager );

            this._splitContainer.LayoutChildren ();

			// Pins the container to the content view so it resizes with the window.
			ConstraintUtilities.ApplyFillConstraint(this.Window.ContentView, this._splitContainer, this.Window.ContentView);
		}

        private void HandleBecameMain(object sender, System.EventArgs e)
        {
            // Each time this window becomes main, its ViewManager is passed to the application's
            // DoActivate.
            AApplicationMac.Core.DocumentViewManager.DoActivate(this.ViewManager);
        }

        private void Window_WillClose(object sender, EventArgs e)
        {
            // Removes every handler added in the constructor, so the closed window no longer calls
            // into this controller.
            this.Window.WillClose -= this.Window_WillClose;
            this.Window.DidExitFullScreen -= this.HandleDidExitFullScreen;
            this.Window.DidBecomeMain -= this.HandleBecameMain;
        }

        private SplitContainer _splitContainer;

        #region Public Properties

        public ViewManager ViewManager
        {
            // Returns null if the list has been emptied.
            get { return this.ViewManagers.FirstOrDefault(); }
        }

        public List<ViewManager> ViewManagers { get; private set; }

        public bool IsEmpty 
        {
            get
            {
                // Counts as empty only when the container is unsplit and its view manager holds
                // zero documents. A split container is never empty, whatever its document count.
                return this._splitContainer.Orientation == SplitOrientation.Single && this._splitContainer.ViewManager.DocumentCount == 0;
            }
        }


        #endregion Public Properties

        private void HandleDidExitFullScreen(object sender, EventArgs e)
        {
            // After leaving full screen, the window is ordered to the front and made key again.
            this.Window.MakeKeyAndOrderFront(this);
        }
    }

}
