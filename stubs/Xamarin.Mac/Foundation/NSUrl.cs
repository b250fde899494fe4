// Stand-in for Apple's Foundation (Xamarin.Mac): NSUrl.
using System;

namespace Foundation
{
	public class NSUrl : NSObject
	{
		readonly Uri m_uri;
		readonly string m_text;

		public NSUrl(string urlString)
		{
			m_text = urlString ?? throw new ArgumentNullException(nameof(urlString));
			Uri.TryCreate(urlString, UriKind.RelativeOrAbsolute, out m_uri);
		}

		public NSUrl(string path, bool isDir) : this(new Uri(System.IO.Path.GetFullPath(path) + (isDir && !path.EndsWith("/") ? "/" : "")).AbsoluteUri) { }

		public static NSUrl FromString(string s) => s != null && Uri.TryCreate(s, UriKind.Absolute, out _) ? new NSUrl(s) : null;

		public static NSUrl FromFilename(string path) => new NSUrl(path, System.IO.Directory.Exists(path));

		public static readonly NSString IsExcludedFromBackupKey = new NSString("NSURLIsExcludedFromBackupKey");

		public string AbsoluteString => m_uri != null && m_uri.IsAbsoluteUri ? m_uri.AbsoluteUri : m_text;

		public bool IsFileUrl => m_uri != null && m_uri.IsAbsoluteUri && m_uri.IsFile;

		public string Scheme => m_uri != null && m_uri.IsAbsoluteUri ? m_uri.Scheme : null;

		public string Host => m_uri != null && m_uri.IsAbsoluteUri ? m_uri.Host : null;

		public NSNumber Port => m_uri != null && m_uri.IsAbsoluteUri && !m_uri.IsDefaultPort ? NSNumber.FromInt32(m_uri.Port) : null;

		public string Query => m_uri != null && m_uri.IsAbsoluteUri && m_uri.Query.Length > 0 ? m_uri.Query.Substring(1) : null;

		public string Path
		{
			get
			{
				if (m_uri == null || !m_uri.IsAbsoluteUri)
					return m_text;
				var path = IsFileUrl ? m_uri.LocalPath : Uri.UnescapeDataString(m_uri.AbsolutePath);
				return path.Length > 1 ? path.TrimEnd('/') : path;
			}
		}

		public string RelativePath => Path;

		public string LastPathComponent => System.IO.Path.GetFileName(Path);

		public string PathExtension => System.IO.Path.GetExtension(Path).TrimStart('.');

		public NSUrl Append(string pathComponent, bool isDirectory) => IsFileUrl
			? new NSUrl(System.IO.Path.Combine(Path, pathComponent), isDirectory)
			: new NSUrl(AbsoluteString.TrimEnd('/') + "/" + pathComponent + (isDirectory ? "/" : ""));

		/// <summary>
		/// Always reports success without storing anything or touching the file, whereas Apple sets
		/// the resource value on the URL's file.
		/// </summary>
		public bool SetResource(NSString key, NSObject value) => true;

		public bool SetResource(NSString key, NSObject value, out NSError error)
		{
			error = null;
			return true;
		}

		/// <summary>The URL the pasteboard holds (a file URL first, then any URL), or null.</summary>
		public static NSUrl FromPasteboard(AppKit.NSPasteboard pasteboard)
		{
			var text = pasteboard?.GetStringForType(AppKit.NSPasteboard.NSFileUrlType) ?? pasteboard?.GetStringForType(AppKit.NSPasteboard.NSUrlType);
			return text == null ? null : new NSUrl(text);
		}

		/// <summary>Puts the URL on the pasteboard (as a file URL too when it is one).</summary>
		public void WriteToPasteboard(AppKit.NSPasteboard pasteboard)
		{
			pasteboard.AddTypes(IsFileUrl ? new string[] { AppKit.NSPasteboard.NSUrlType, AppKit.NSPasteboard.NSFileUrlType } : new string[] { AppKit.NSPasteboard.NSUrlType }, null);
			pasteboard.SetStringForType(AbsoluteString, AppKit.NSPasteboard.NSUrlType);
			if (IsFileUrl)
				pasteboard.SetStringForType(AbsoluteString, AppKit.NSPasteboard.NSFileUrlType);
		}

		public override string Description => AbsoluteString;

		public override string ToString() => AbsoluteString;

		protected override bool IsEqualTo(NSObject other) => other is NSUrl u && u.AbsoluteString == AbsoluteString;

		public override int GetHashCode() => AbsoluteString.GetHashCode();

		public static implicit operator Uri(NSUrl url) => url?.m_uri;

		public static implicit operator NSUrl(Uri uri) => uri == null ? null : new NSUrl(uri.OriginalString);
	}
}
