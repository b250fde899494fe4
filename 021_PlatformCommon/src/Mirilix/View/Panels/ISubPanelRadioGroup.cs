namespace Mirilix.View.Panels
{
	/// <summary>
	/// Sub panel whose command properties form one radio group (alignment, font style, count
	/// symbol).
	/// </summary>
	public interface ISubPanelRadioGroup : IModel
	{
	}
}
