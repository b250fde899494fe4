namespace Mirilix.Types.Core.Enums
{
	/// <summary>
	/// Where a printed page goes on the paper: centred, or at the offset the user types.
	/// </summary>
	public enum PrintAlignmentTypes
	{
		CenterOnPaper,
		Custom
	}
}
