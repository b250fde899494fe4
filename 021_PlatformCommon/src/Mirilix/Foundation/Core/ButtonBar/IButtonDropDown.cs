namespace Mirilix.Foundation.Core.ButtonBar
{
	/// <summary>
	/// A bar button that opens a drop-down of the features of a group.
	/// </summary>
	public interface IButtonDropDown
	{
	}
}
