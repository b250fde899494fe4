namespace Mirilix.View.Panels
{
	/// <summary>
	/// Marker base of every panel model: the panel builder reflects over the properties of the
	/// model it is given to make its controls.
	/// </summary>
	public interface IModel
	{
	}
}
