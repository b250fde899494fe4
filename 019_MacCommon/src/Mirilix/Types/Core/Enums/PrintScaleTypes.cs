namespace Mirilix.Types.Core.Enums
{
	/// <summary>
	/// How a page is scaled onto the paper when printed: to fit it, to fit it but never enlarged,
	/// to fill the paper, or by the scale the user types.
	/// </summary>
	public enum PrintScaleTypes
	{
		FitToPaper,
		ReduceToPaper,
		FillPaper,
		Custom
	}
}
