// Stand-in for Apple's Foundation (Xamarin.Mac): NSDistributedLock.
using System;
using System.IO;

namespace Foundation
{
	/// <summary>A lock shared between processes: held while its directory exists at the path (made atomically).</summary>
	public class NSDistributedLock : NSObject
	{
		readonly string m_path;

		NSDistributedLock(string path) { m_path = path; }

		public static NSDistributedLock FromPath(string path)
		{
			var dir = Path.GetDirectoryName(path);
			return string.IsNullOrEmpty(dir) || Directory.Exists(dir) ? new NSDistributedLock(path) : null;
		}

		public bool TryLock()
		{
			if (Directory.Exists(m_path) || File.Exists(m_path))
				return false;
			try
			{
				// Creating the directory is the atomic test-and-set: only one process can make it.
				var info = Directory.CreateDirectory(m_path);
				return info.CreationTimeUtc >= DateTime.UtcNow.AddSeconds(-5);
			}
			catch (IOException)
			{
				return false;
			}
		}

		public void Unlock()
		{
			if (Directory.Exists(m_path))
				Directory.Delete(m_path);
		}

		public void BreakLock() => Unlock();

		public NSDate LockDate => Directory.Exists(m_path) ? (NSDate)Directory.GetCreationTimeUtc(m_path) : null;
	}
}
