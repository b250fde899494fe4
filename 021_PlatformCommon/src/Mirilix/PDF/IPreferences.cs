namespace Mirilix.PDF
{
	/// <summary>The preferences an interaction reads, handed to it instead of the static keg.</summary>
	public interface IPreferences
	{
		float MarkupDimFraction { get; }
	}
}
