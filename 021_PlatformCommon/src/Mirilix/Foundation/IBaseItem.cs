namespace Mirilix.Foundation
{
	/// <summary>
	/// Abstract base for items that require a path.
	/// </summary>
	public interface IBaseItem
	{
		string Name  { get; }
		string Path { get; }
		string FullPathSimple { get; }
	}
}
