using Mirilix.Core.Application.ViewModels.Studio;

namespace Mirilix.Core.Application
{
	/// <summary>
	/// Picks the handler for a Studio link. The platform gives the handler for links to a project
	/// file.
	/// </summary>
	public abstract class StudioUrlHandlerChooser
	{
		/// <summary>
		/// A link's path is "/{Studio ID}/{path in the project}"; a link of the Studio ID alone
		/// opens the project. Null for a path without a Studio ID.
		/// </summary>
		public StudioUrlHandler ChooseUrlHandler(string pUrlPath, StudioViewModel pViewModel)
		{
			var path = (pUrlPath ?? string.Empty).TrimStart('/');
			if (path.IndexOf('/') < 0)
			{
				path += "/";
			}
			var index = path.IndexOf('/');
			if (index <= 0)
			{
				return null;
			}
			var studioID = path.Substring(0, index);
			var studioPath = path.Substring(index + 1);
			return CreateProjectFileUrlHandler(path, studioID, studioPath, index, pViewModel);
		}

		public abstract StudioUrlHandler CreateProjectFileUrlHandler(string pUrlPath, string pStudioID, string pStudioPath, int pIndex, StudioViewModel pViewModel);
	}
}
