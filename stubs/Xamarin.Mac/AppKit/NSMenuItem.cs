// Stand-in for Apple's AppKit (Xamarin.Mac): NSMenuItem.
using System;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A menu entry: keeps its title, key equivalent, target and action, submenu and state; choosing it
	/// (NSApplication's command loop) raises Activated or sends its action.</summary>
	public class NSMenuItem : NSObject
	{
		public NSMenuItem() : this(string.Empty) { }

		public NSMenuItem(string title) : this(title, string.Empty) { }

		public NSMenuItem(string title, string charCode)
		{
			Title = title ?? string.Empty;
			KeyEquivalent = charCode ?? string.Empty;
		}

		public NSMenuItem(string title, EventHandler handler) : this(title, string.Empty, handler) { }

		public NSMenuItem(string title, string charCode, EventHandler handler) : this(title, charCode)
		{
			Activated += handler;
		}

		public NSMenuItem(string title, Selector selectorAction, string charCode) : this(title, charCode)
		{
			Action = selectorAction;
		}

		public NSMenuItem(IntPtr handle) : base(handle)
		{
			Title = string.Empty;
			KeyEquivalent = string.Empty;
		}

		public static NSMenuItem SeparatorItem => new NSMenuItem { IsSeparatorItem = true };

		public event EventHandler Activated;

		internal bool HasActivated => Activated != null;

		internal void RaiseActivated() => Activated?.Invoke(this, EventArgs.Empty);

		public string Title { get; set; }

		public string KeyEquivalent { get; set; }

		public NSEventModifierMask KeyEquivalentModifierMask { get; set; } = NSEventModifierMask.CommandKeyMask;

		public Selector Action { get; set; }

		public NSObject Target { get; set; }

		public nint Tag { get; set; }

		public bool Enabled { get; set; } = true;

		public bool Hidden { get; set; }

		public nint IndentationLevel { get; set; }

		public string ToolTip { get; set; }

		public NSObject RepresentedObject { get; set; }

		public NSImage Image { get; set; }

		/// <summary>What a person sees the item by: its title, or for an item with only a picture, the picture's file name.</summary>
		internal string ShownTitle => string.IsNullOrEmpty (Title) && Image?.FileName != null ? System.IO.Path.GetFileNameWithoutExtension (Image.FileName) : Title;

		public NSCellStateValue State { get; set; }

		public NSView View { get; set; }

		public NSAttributedString AttributedTitle { get; set; }

		public bool IsSeparatorItem { get; private set; }

		public NSMenu Menu { get; internal set; }

		public NSMenu Submenu { get; set; }

		public bool HasSubmenu => Submenu != null;

		public override string Description => IsSeparatorItem ? "<separator>" : Title;
	}
}
