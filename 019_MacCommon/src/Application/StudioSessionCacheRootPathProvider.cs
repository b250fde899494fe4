/*
 * Three path providers give the SDK cache root and its session and project subfolders. Each one
 * appends a fixed suffix to the user's home folder on every call, so the session and project roots
 * are always inside the general root.
 */
using System;
using Mirilix.Studio.Client.SDK;

namespace Mac.Common.Application
{
	public class StudioSessionCacheRootPathProvider : ICacheRootPathProvider
	{
		public string GetBasePath()
		{
			// Plain string concatenation with '/' separators, so the result is a macOS-style path
			// under the user's Library/Caches folder.
			return Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "/Library/Caches/Mirilix/SDKCache/SessionCache";
		}
	}

	public class StudioProjectCacheRootPathProvider : ICacheRootPathProvider
	{
		public string GetBasePath()
		{
			return Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "/Library/Caches/Mirilix/SDKCache/ProjectCache";
		}
	}

	public class StudioCacheRootPathProvider : ICacheRootPathProvider
	{
		public string GetBasePath()
		{
			return Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "/Library/Caches/Mirilix/SDKCache";
		}
	}
}
