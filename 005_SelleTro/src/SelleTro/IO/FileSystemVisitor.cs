using System.IO;

namespace SelleTro.IO
{
	/// <summary>
	/// Path is the containing location, Name is the last segment, and FullName is the two combined.
	/// </summary>
	public interface IPathBreakdown
	{
		string Path 
		{ 
			get;
		}

		string Name
		{
			get;
		}

		string FullName
		{
			get;
		}
	}

	/// <summary>
	/// Instead of returning collections of child items under a particular path as done by <see cref="System.IO.Directory"/>
	/// Visitors iteratively visit under a given path
	/// </summary>
	public interface IFileSystemVisitor
	{
		/// <summary>
		/// Called once for each file or directory reached during the walk.
		/// </summary>
		void Visit(FileSystemInfo pInfo);
	}
}
