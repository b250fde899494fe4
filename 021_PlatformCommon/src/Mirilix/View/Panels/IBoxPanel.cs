/*
 * Panel model with a title, used as the base of the camera and image-from-file box models.
 */
namespace Mirilix.View.Panels
{
	public interface IBoxPanel : IModel
	{
		string Title { get; set; }
	}
}
