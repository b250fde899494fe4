using System.Collections.Generic;
using Mirilix.PDF.Sync.Operation;

namespace Mirilix.Foundation.Core
{
	/// <summary>
	/// an object that represents a class of sync operations with common attributes.
	/// 
	/// <para>example categories:
	/// <list type="Bullet">
	/// <item><description>FileDownload</description></item>
	/// <item><description>ServerRespond</description></item>
	/// <item><description>BookmarkSave</description></item>
	/// </list></para> 
	/// 
	/// <para> example attributes:
	/// <list type="Bullet">
	/// <item><description>Name</description></item>
	/// <item><description>Description</description></item>
	/// <item><description>CategoryType</description></item>
	/// <item><description>ResolveOnce</description></item>
	/// </list></para>
	/// </summary>
	public interface ISyncCategory
	{
		/// <summary>
		/// ISyncCategory groups operations under one type and priority.
		/// </summary>
		string Name { get; }

		string Description { get; }

		SyncCategoryType CategoryType { get; }

		SyncOperationPriority Priority { get; }

		/// <summary>
		/// GetPossibleResolutions lists the resolutions the user can choose from.
		/// </summary>
		List<ISyncResolution> GetPossibleResolutions ();
	}
}
