// Stand-in for Apple's Foundation (Xamarin.Mac): NSBundle.
using System;
using System.IO;
using System.Linq;

namespace Foundation
{
	/// <summary>The program's bundle is the folder the program runs from: its Info.plist and resources sit beside it.</summary>
	public class NSBundle : NSObject
	{
		static NSBundle s_main;

		readonly string m_path;
		NSDictionary m_info;

		NSBundle(string path)
		{
			m_path = path.TrimEnd('/', '\\');
		}

		public static NSBundle MainBundle => s_main ??= new NSBundle(AppContext.BaseDirectory);

		public static NSBundle FromPath(string path) => Directory.Exists(path) ? new NSBundle(path) : null;

		public string BundlePath => m_path;

		public string ResourcePath => m_path;

		public NSDictionary InfoDictionary => m_info ??= NSDictionary.FromFile(Path.Combine(m_path, "Info.plist")) ?? new NSDictionary();

		public NSObject ObjectForInfoDictionary(string key) => InfoDictionary.ObjectForKey(new NSString(key));

		public string BundleIdentifier => ObjectForInfoDictionary("CFBundleIdentifier")?.ToString();

		public string LocalizedString(string key, string value) => key;

		public string LocalizedString(string key, string value, string table) => key;

		public string LocalizedString(string key, string value, string table, string localization) => key;

		public string PathForResource(string name, string ofType) => PathForResource(name, ofType, null);


		public string PathForResource(string name, string ofType, string subpath)
		{
			if (name == null)
				return null;
			string file = string.IsNullOrEmpty(ofType) ? name : name + "." + ofType.TrimStart('.');
			string dir = string.IsNullOrEmpty(subpath) ? ResourcePath : Path.Combine(ResourcePath, subpath);
			// A name that starts with "/" ("/Database/RevuDB") is still inside the resource folder.
			string path = Path.Combine(dir, file.TrimStart('/'));
			if (File.Exists(path) || Directory.Exists(path))
				return path;
			return null;
		}

		/// <summary>The resource under the subpath of the named localization's folder (&lt;localization&gt;.lproj at the
		/// resources' top, where the callers look for a language), or null.</summary>
		public string PathForResource(string name, string ofType, string subpath, string localization)
			=> string.IsNullOrEmpty(localization) ? PathForResource(name, ofType, subpath)
				: PathForResource(name, ofType, Path.Combine(localization + ".lproj", subpath ?? string.Empty));

		/// <summary>The files with that extension in the subpath (of the localization's folder when one is named).</summary>
		public string[] PathsForResources(string fileExtension, string subpath, string localization)
		{
			string dir = Path.Combine(ResourcePath, string.IsNullOrEmpty(localization) ? string.Empty : localization + ".lproj", subpath ?? string.Empty);
			return Directory.Exists(dir)
				? Directory.GetFiles(dir, "*." + fileExtension.TrimStart('.')).OrderBy(f => f, StringComparer.Ordinal).ToArray()
				: new string[0];
		}

		public string[] PathsForResources(string fileExtension)
		{
			return Directory.Exists(ResourcePath)
				? Directory.GetFiles(ResourcePath, "*." + fileExtension.TrimStart('.')).OrderBy(f => f, StringComparer.Ordinal).ToArray()
				: new string[0];
		}

		public NSUrl GetUrlForResource(string name, string fileExtension)
		{
			var path = PathForResource(name, fileExtension);
			return path == null ? null : NSUrl.FromFilename(path);
		}

		public NSUrl GetUrlForResource(string name, string fileExtension, string subdirectory)
		{
			var path = PathForResource(name, fileExtension, subdirectory);
			return path == null ? null : NSUrl.FromFilename(path);
		}

		/// <summary>The image resource of that name (with or without its extension), or null when there is none.</summary>
		public AppKit.NSImage ImageForResource(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			string path = Path.HasExtension(name) ? PathForResource(name, null) : null;
			foreach (var ext in new[] { "png", "tiff", "tif", "jpg", "jpeg", "pdf", "gif", "bmp", "svg", "icns" })
				path = path ?? PathForResource(name, ext);
			return path == null ? null : new AppKit.NSImage(path);
		}

		public bool LoadNibNamed(string nibName, NSObject owner, out NSArray topLevelObjects)
		{
			bool loaded = AppKit.NibLoader.Load(this, nibName, owner, out var objects);
			topLevelObjects = NSArray.FromNSObjects(objects);
			return loaded;
		}
	}
}
