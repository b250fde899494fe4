namespace Mirilix.View.Panels
{
	/// <summary>
	/// Tool strip of a panel; its command properties become the strip's buttons.
	/// </summary>
	public interface IPanelToolStrip
	{
	}
}
