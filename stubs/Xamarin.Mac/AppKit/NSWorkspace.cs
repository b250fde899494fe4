// Stand-in for Apple's AppKit (Xamarin.Mac): NSWorkspace.
using System;
using System.Collections.Generic;
using System.IO;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>No other applications are had here: opening prints what is opened (and with which application) and answers whether the file exists; showing files in the Finder prints them.</summary>
	public class NSWorkspace : NSObject
	{
		public NSWorkspace () : base () { }
		protected NSWorkspace (NSObjectFlag t) : base (t) { }
		protected internal NSWorkspace (IntPtr handle) : base (handle) { }

		public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace ();

		/// <summary>A file URL opens its file; any other URL is printed and answers whether it names a scheme.</summary>
		public virtual bool OpenUrl (NSUrl url)
		{
			if (url == null)
				return false;
			if (url.IsFileUrl)
				return OpenFile (url.Path);
			Console.Out.WriteLine ("Open " + url.AbsoluteString);
			return !string.IsNullOrEmpty (url.Scheme);
		}

		public virtual bool OpenFile (string fullPath) => OpenFile (fullPath, null);

		public virtual bool OpenFile (string fullPath, string appName)
		{
			Console.Out.WriteLine ("Open " + fullPath + (string.IsNullOrEmpty (appName) ? "" : " with " + appName));
			return fullPath != null && (File.Exists (fullPath) || Directory.Exists (fullPath));
		}

		/// <summary>Opens each file (printed with the application's identifier); true when every one exists.</summary>
		public virtual bool OpenUrls (NSUrl[] urls, string bundleIdentifier, NSWorkspaceLaunchOptions options, NSAppleEventDescriptor descriptor, string[] identifiers)
		{
			bool opened = urls != null;
			foreach (var url in urls ?? new NSUrl[0])
				opened &= url.IsFileUrl && OpenFile (url.Path, bundleIdentifier);
			return opened;
		}

		/// <summary>The Finder is not had here: prints each file it is asked to show selected.</summary>
		public virtual void ActivateFileViewer (NSUrl[] fileUrls)
		{
			foreach (var url in fileUrls)
				Console.Out.WriteLine ("Show in Finder " + (url.IsFileUrl ? url.Path : url.AbsoluteString));
		}

		readonly Dictionary<string, NSUrl> m_oDefaultApplications = new Dictionary<string, NSUrl> ();

		/// <summary>The application set here for the URL's scheme, null when none is; a file's is this application, the only one
		/// had here (files are not matched to kinds here).</summary>
		public virtual NSUrl UrlForApplication (NSUrl url)
			=> url == null ? null : url.IsFileUrl ? NSUrl.FromFilename (NSBundle.MainBundle.BundlePath) : UrlForApplication (url.Scheme);

		/// <summary>The application set here for the content type or URL scheme; null when none is.</summary>
		public virtual NSUrl UrlForApplication (string contentType)
			=> contentType != null && m_oDefaultApplications.TryGetValue (contentType, out var app) ? app : null;

		/// <summary>Only this application is had here: its bundle's URL for its own identifier, null for any other.</summary>
		public virtual NSUrl UrlForApplicationWithBundleIdentifier (string bundleIdentifier)
			=> bundleIdentifier != null && bundleIdentifier == NSBundle.MainBundle.BundleIdentifier ? NSUrl.FromFilename (NSBundle.MainBundle.BundlePath) : null;

		/// <summary>Sets the application for a content type or URL scheme.</summary>
		public virtual void SetDefaultApplication (NSUrl applicationUrl, string contentType)
		{
			m_oDefaultApplications [contentType] = applicationUrl;
		}

		/// <summary>No icons are had here: an image of no size.</summary>
		public virtual NSImage IconForFileType (string fileType) => new NSImage ();
	}
}
