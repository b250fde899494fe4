/*
 * Declares a titled list of recent items with a count and an Update call.
 */
using System.Collections.Generic;
using Mirilix.Foundation.Core.FileAccess;

namespace Mirilix.Foundation
{
	public interface IFileAccessModel
	{
		string Title { get; }
		int Count { get; }
		List<IRecentItem> Recents { get; }
		void Update();
	}
}
