namespace Mirilix.Foundation.Core.FileAccess
{
	/// <summary>
	/// A titled section of the file access panel whose rows are rebuilt on Update.
	/// </summary>
	public interface IFileAccessSectionNode
	{
		string Label { get; set; }
		void Update();
	}
}
