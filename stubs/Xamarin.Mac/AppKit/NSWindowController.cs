// Stand-in for Apple's AppKit (Xamarin.Mac): NSWindowController.
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace AppKit
{
	/// <summary>Owns a window; given a nib name, reading Window first loads that nib with the controller as its
	/// File's Owner (the nib's "window" outlet sets the window).</summary>
	public class NSWindowController : NSResponder
	{
		NSWindow m_window;
		bool m_loading;

		public NSWindowController() { }

		public NSWindowController(NSCoder coder) : this() { }

		protected NSWindowController(NSObjectFlag t) : base(t) { }

		protected internal NSWindowController(IntPtr handle) : base(handle) { }

		public NSWindowController(NSWindow window) : this() { Window = window; }

		public NSWindowController(string windowNibName) : this() { WindowNibName = windowNibName; }

		public NSWindowController(string windowNibName, NSObject owner) : this(windowNibName) { Owner = owner; }

		public string WindowNibName { get; }

		public NSObject Owner { get; }

		public virtual NSWindow Window
		{
			get
			{
				if (m_window == null && WindowNibName != null && !m_loading)
					LoadWindowOnce();
				return m_window;
			}
			set
			{
				m_window = value;
				if (value != null)
					value.WindowController = this;
			}
		}

		void LoadWindowOnce()
		{
			m_loading = true;
			try
			{
				WindowWillLoad();
				LoadWindow();
				WindowDidLoad();
			}
			finally
			{
				m_loading = false;
			}
		}

		[Export("loadWindow")]
		public virtual void LoadWindow()
		{
			NibLoader.Load(NSBundle.MainBundle, WindowNibName, Owner ?? this, out _);
		}

		[Export("windowWillLoad")]
		public virtual void WindowWillLoad() { }

		[Export("windowDidLoad")]
		public virtual void WindowDidLoad() { }

		NSViewController m_contentViewController;

		/// <summary>The window's content view controller: setting it makes its view the window's content, as the window's own does.</summary>
		public NSViewController ContentViewController {
			get { return Window?.ContentViewController ?? m_contentViewController; }
			set {
				m_contentViewController = value;
				if (Window != null)
					Window.ContentViewController = value;
			}
		}

		[Export("showWindow:")]
		public virtual void ShowWindow(NSObject sender) => Window?.MakeKeyAndOrderFront(sender);

		[Export("close")]
		public virtual void Close() => Window?.Close();

		public bool ShouldCascadeWindows { get; set; } = true;
	}
}
