/*
 * Supplies the toolsets that can be offered as targets for adding a tool, filtered from a list the
 * caller passes in.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.PDF.Util;
using Mirilix.Types.Core.Enums;
using PlatformCommon.ToolChest;

namespace Mac.Common
{
	public class AddToToolchestDataSource
	{
		private readonly List<ToolSet> _allToolsetsList;

		public AddToToolchestDataSource(List<ToolSet> pAllToolsetsList)
		{
			_allToolsetsList = pAllToolsetsList;
		}

		public List<ToolSet> Items
		{
			get
			{
				// The filter runs on each read, so it follows later changes to the shared list;
				// hidden sets and the recents set are left out.
				return _allToolsetsList.Where(toolset => !toolset.Hidden && toolset.GetType() != typeof(ToolSetRecents)).ToList();
			}
		}
	}
}
