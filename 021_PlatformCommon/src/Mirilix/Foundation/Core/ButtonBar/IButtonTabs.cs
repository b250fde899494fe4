namespace Mirilix.Foundation.Core.ButtonBar
{
	/// <summary>
	/// The tab strip above the button bar.
	/// </summary>
	public interface IButtonTabs
	{
	}
}
