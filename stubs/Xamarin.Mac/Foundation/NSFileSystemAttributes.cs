// Stand-in for Apple's Foundation (Xamarin.Mac): NSFileSystemAttributes and NSFileAttributes.
using System;

namespace Foundation
{
	/// <summary>The volume holding a path: its size and free space, from System.IO.DriveInfo.</summary>
	public class NSFileSystemAttributes
	{
		internal NSFileSystemAttributes(System.IO.DriveInfo drive)
		{
			Size = (ulong)drive.TotalSize;
			FreeSize = (ulong)drive.AvailableFreeSpace;
		}

		public ulong Size { get; }

		public ulong FreeSize { get; }
	}

	/// <summary>A file's attributes, from System.IO.</summary>
	public class NSFileAttributes
	{
		internal NSFileAttributes(System.IO.FileSystemInfo info)
		{
			ModificationDate = (NSDate)info.LastWriteTimeUtc;
			CreationDate = (NSDate)info.CreationTimeUtc;
			Size = info is System.IO.FileInfo f ? (ulong)f.Length : 0;
			Immutable = (info.Attributes & System.IO.FileAttributes.ReadOnly) != 0;
		}

		public NSDate ModificationDate { get; }

		public NSDate CreationDate { get; }

		public ulong? Size { get; }

		public bool? Immutable { get; }
	}
}
