// Stand-in for Apple's Foundation (Xamarin.Mac): NSFileManager.
using System;
using System.IO;

namespace Foundation
{
	/// <summary>Hands on to System.IO.</summary>
	public class NSFileManager : NSObject
	{
		public static NSFileManager DefaultManager { get; } = new NSFileManager();

		public static string HomeDirectory => Environment.GetFolderPath(Environment.SpecialFolder.UserProfile, Environment.SpecialFolderOption.DoNotVerify);

		public static string TemporaryDirectory => Path.GetTempPath();

		public NSData Contents(string path) => NSData.FromFile(path);

		public bool FileExists(string path) => File.Exists(path) || Directory.Exists(path);

		public bool FileExists(string path, ref bool isDirectory)
		{
			isDirectory = Directory.Exists(path);
			return isDirectory || File.Exists(path);
		}

		/// <summary>
		/// The attributes argument is ignored in this stub, so no permissions or other attributes
		/// are applied as Foundation would apply them.
		/// </summary>
		public bool CreateFile(string path, NSData data, NSDictionary attr)
		{
			try
			{
				File.WriteAllBytes(path, data?.ToArray() ?? new byte[0]);
				return true;
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
			{
				return false;
			}
		}

		public bool CreateDirectory(string path, bool createIntermediates, NSDictionary attributes, out NSError error)
		{
			return Try(() =>
			{
				if (!createIntermediates && !Directory.Exists(Path.GetDirectoryName(path)))
					throw new DirectoryNotFoundException(path);
				// An existing directory passes silently here even when createIntermediates is
				// false, where Foundation reports an error, and the attributes argument is
				// ignored.
				Directory.CreateDirectory(path);
			}, out error);
		}

		public bool Remove(string path, out NSError error)
		{
			return Try(() =>
			{
				if (Directory.Exists(path))
					Directory.Delete(path, true);
				else if (File.Exists(path))
					File.Delete(path);
				else
					throw new FileNotFoundException(path);
			}, out error);
		}

		public bool Remove(NSUrl url, out NSError error) => Remove(url.Path, out error);

		/// <summary>
		/// Only files are copied in this stub, and a directory source fails, whereas Foundation
		/// copies directories recursively.
		/// </summary>
		public bool Copy(string srcPath, string dstPath, out NSError error) => Try(() => File.Copy(srcPath, dstPath), out error);

		public bool Move(string srcPath, string dstPath, out NSError error)
		{
			return Try(() =>
			{
				if (Directory.Exists(srcPath))
					Directory.Move(srcPath, dstPath);
				else
					File.Move(srcPath, dstPath);
			}, out error);
		}

		public string[] GetDirectoryContent(string path, out NSError error)
		{
			string[] result = null;
			Try(() =>
			{
				result = Array.ConvertAll(Directory.GetFileSystemEntries(path), Path.GetFileName);
				// Entries are sorted ordinally in this stub, while Foundation returns them in no
				// set order.
				Array.Sort(result, StringComparer.Ordinal);
			}, out error);
			return result;
		}

		public string CurrentDirectory => Directory.GetCurrentDirectory();

		/// <summary>The user's folders for the directory asked for (the home's Library, Documents, Desktop…).</summary>
		public NSUrl[] GetUrls(NSSearchPathDirectory directory, NSSearchPathDomain domains)
		{
			string home = HomeDirectory;
			string path;
			switch (directory)
			{
				case NSSearchPathDirectory.LibraryDirectory: path = Path.Combine(home, "Library"); break;
				case NSSearchPathDirectory.ApplicationSupportDirectory: path = Path.Combine(home, "Library", "Application Support"); break;
				case NSSearchPathDirectory.CachesDirectory: path = Path.Combine(home, "Library", "Caches"); break;
				case NSSearchPathDirectory.DocumentDirectory: path = Path.Combine(home, "Documents"); break;
				case NSSearchPathDirectory.DesktopDirectory: path = Path.Combine(home, "Desktop"); break;
				case NSSearchPathDirectory.DownloadsDirectory: path = Path.Combine(home, "Downloads"); break;
				case NSSearchPathDirectory.PicturesDirectory: path = Path.Combine(home, "Pictures"); break;
				case NSSearchPathDirectory.MoviesDirectory: path = Path.Combine(home, "Movies"); break;
				case NSSearchPathDirectory.MusicDirectory: path = Path.Combine(home, "Music"); break;
				case NSSearchPathDirectory.TrashDirectory: path = Path.Combine(home, ".Trash"); break;
				case NSSearchPathDirectory.UserDirectory: path = Path.GetDirectoryName(home); break;
				default: return new NSUrl[0];
			}
			// Only the user domain is answered in this stub, and any other domain gives an empty
			// array, whereas Foundation also returns the local and system folders.
			return (domains & NSSearchPathDomain.User) != 0 ? new[] { NSUrl.FromFilename(path) } : new NSUrl[0];
		}

		public NSFileAttributes GetAttributes(string path)
		{
			if (File.Exists(path))
				return new NSFileAttributes(new FileInfo(path));
			return Directory.Exists(path) ? new NSFileAttributes(new DirectoryInfo(path)) : null;
		}

		public NSFileAttributes GetAttributes(string path, out NSError error)
		{
			var attributes = GetAttributes(path);
			error = attributes == null ? new NSError(NSError.CocoaErrorDomain, 260, NSDictionary.FromObjectAndKey(new NSString("No such file: " + path), NSError.LocalizedDescriptionKey)) : null;
			return attributes;
		}

		/// <summary>The volume that holds the path (the longest mount point it lies under).</summary>
		public NSFileSystemAttributes GetFileSystemAttributes(string path)
		{
			string full = Path.GetFullPath(path);
			DriveInfo best = null;
			foreach (var d in DriveInfo.GetDrives())
			{
				if (!d.IsReady || !full.StartsWith(d.RootDirectory.FullName, StringComparison.Ordinal))
					continue;
				if (best == null || d.RootDirectory.FullName.Length > best.RootDirectory.FullName.Length)
					best = d;
			}
			return best == null ? null : new NSFileSystemAttributes(best);
		}

		static bool Try(Action action, out NSError error)
		{
			error = null;
			try
			{
				action();
				return true;
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
			{
				error = new NSError(NSError.CocoaErrorDomain, ex is FileNotFoundException || ex is DirectoryNotFoundException ? 4 : 512,
					NSDictionary.FromObjectAndKey(new NSString(ex.Message), NSError.LocalizedDescriptionKey));
				return false;
			}
		}
	}
}
