namespace Mirilix.Foundation.Core.FileAccess
{
	/// <summary>
	/// A row of the file access panel: a recent item or a placeholder, with its row height in points.
	/// </summary>
	public interface IFileAccessPanelNode
	{
		float Height { get; }
	}
}
