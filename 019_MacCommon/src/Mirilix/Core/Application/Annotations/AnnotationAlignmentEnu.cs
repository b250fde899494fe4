namespace Mirilix.Core.Application.Annotations
{
	/// <summary>
	/// How selected markups are lined up, sized alike, spread out or centred on their page.
	/// </summary>
	public enum AnnotationAlignmentEnu
	{
		Left,
		Center,
		Right,
		Top,
		Middle,
		Bottom,
		Width,
		Height,
		Size,
		DistributeHorizontally,
		DistributeVertically,
		CenterInPage,
	}
}
