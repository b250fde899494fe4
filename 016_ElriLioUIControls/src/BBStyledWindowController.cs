/*
 * Owns a styled window loaded from the "BBStyledWindow" nib, whose _contentView outlet holds the
 * area that shows content. Each constructor calls Initialize, which loads the nib with this
 * controller as owner, can put a caller's ContentView in place of the outlet's view, passes any
 * content object to it, sets the title and resizes the window to fit. Setting Content later swaps
 * the content object and resizes again.
 */
using System;
using System.Linq;
using Foundation;
using AppKit;

namespace ElriLio.UIControls
{
    [Register("BBStyledWindowController")]
    public class BBStyledWindowController : NSWindowController
    {
        /// <summary>
        /// Called when created from unmanaged code (from IB outlet connection)
        /// </summary>
        /// <param name="handle"></param>
        public BBStyledWindowController(IntPtr handle) : base(handle)
        {
            Initialize(string.Empty, null, null);
        }

        /// <summary>
        /// Called when created directly from a XIB file
        /// </summary>
        /// <param name="coder"></param>
        [Export("initWithCoder:")]
        public BBStyledWindowController(NSCoder coder) : base(coder)
        {
            Initialize(string.Empty, null, null);
        }


        /// <summary>
        /// Called when created from code
        /// </summary>
        public BBStyledWindowController() : base("BBStyledWindow")
        {
            Initialize(string.Empty, null, null);
        }

        /// <summary>
        /// Called when created from code
        /// </summary>
        public BBStyledWindowController(string pTitle, object pContent)
        {
            Initialize(pTitle, null, pContent);
        }

		public BBStyledWindowController(string pTitle, ContentView pContentView)
		{
			Initialize(pTitle, pContentView, null);
		}

        /// <summary>
        /// Loading the nib with this controller as owner connects Window and _contentView, and
        /// every step after it uses them.
        /// </summary>
        void Initialize(string pTitle, ContentView pContentView, object pContent)
        {
            NSArray objs = new NSArray();
            NSBundle.MainBundle.LoadNibNamed("BBStyledWindow", this, out objs);

            if(pContentView != null)
            {
                // With no outlet view, or when the outlet view is the window's whole content view,
                // the new view becomes the window's content view; otherwise it takes the outlet
                // view's place in its superview, with the same frame and autoresizing mask.
                if (_contentView == null || _contentView == Window.ContentView)
                {
                    Window.ContentView = pContentView;
                }
                else
                {
                    pContentView.Frame = _contentView.Frame;
                    pContentView.AutoresizingMask = _contentView.AutoresizingMask;
                    _contentView.Superview.ReplaceSubviewWith(_contentView, pContentView);
                }
                // Later content assignments and sizing go to the view passed in, not the one from
                // the nib.
                _contentView = pContentView;
            }

            // Needs _contentView, from the nib or from pContentView; when neither supplies one,
            // setting content here throws NullReferenceException.
            if (pContent != null)
            {
                _contentView.Content = pContent;
            }
            // A null title becomes an empty string.
            Window.Title = pTitle ?? string.Empty;
            SetSizeToSizeOfContent();
        }

        private void SetSizeToSizeOfContent()
        {
            // Only the first subview is measured; with no outlet view or no subviews the window
            // keeps its size.
            var content = _contentView?.Subviews.FirstOrDefault();
            if (content != null)
            {
                // Layout runs before reading FittingSize, so the size reflects the content's
                // current constraints.
                content.Layout();
                Window.SetContentSize(content.FittingSize);
            }
        }

        public new BBStyledWindow Window
        {
            // The cast throws InvalidCastException if the nib's window is not a BBStyledWindow.
            get { return (BBStyledWindow)base.Window; }
        }

        public object Content
        {
            get
            {
                return _contentView.Content;
            }

            set
            {
                // Object inequality compares references, so assigning the same instance again
                // skips the resize.
                if(_contentView.Content != value)
                {
                    _contentView.Content = value;
                    SetSizeToSizeOfContent();
                }
            }
        }

        #region Private

        [Outlet]
        ContentView _contentView { get; set; }

        /// <summary>
        /// Disposes the outlet view and clears the reference.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (_contentView != null)
            {
                _contentView.Dispose();
                _contentView = null;
            }
        }

        #endregion
    }
}
