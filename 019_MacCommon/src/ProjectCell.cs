using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.MacCommon.Properties;
using MacUIControls;

namespace Mac.Common
{
	/// <summary>
	/// Row showing one project's icon, name and ID. The project info is kept in Project for later
	/// lookup.
	/// </summary>
	public class ProjectCell : ImageLabelCell
	{
		public ProjectCell(StudioProjectInfo pProjectInfo)
			: base()
		{
			Project = pProjectInfo;

			ImageView.Image = ImageUtilities.GetImage(ResourcesMac.ProjectsIcon);
			NameView.StringValue = pProjectInfo.Name ?? string.Empty;
			IDView.StringValue = pProjectInfo.Id?.ProjectId ?? string.Empty;
		}

		public StudioProjectInfo Project { get; private set; }
	}
}
