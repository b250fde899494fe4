namespace Mirilix.View.Panels
{
	/// <summary>
	/// Model of a panel nested in another panel; its own properties become the nested controls.
	/// </summary>
	public interface ISubPanel : IModel
	{
	}
}
