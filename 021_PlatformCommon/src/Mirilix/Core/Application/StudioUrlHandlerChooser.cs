using Mirilix.Core.Application.ViewModels.Studio;

namespace Mirilix.Core.Application
{
	/// <summary>
	/// Picks the handler for a Studio link. The platform gives the handler for links to a project
	/// file.
	/// </summary>
	public abstract class StudioUrlHandlerChooser
	{
		public abstract StudioUrlHandler CreateProjectFileUrlHandler(string pUrlPath, string pStudioID, string pStudioPath, int pIndex, StudioViewModel pViewModel);
	}
}
