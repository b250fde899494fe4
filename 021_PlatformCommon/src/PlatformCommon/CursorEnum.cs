/*
 * Cursor kinds that IAInteractionPolicy.GetCursor turns into an ICursor, covering wheel zoom and
 * scroll, point editing, markup tools and text selection. The members take implicit values in
 * declaration order, so reordering them changes their numbers.
 */
namespace PlatformCommon
{
	public enum CursorEnum
	{
		HandWheelZoom,
		HandWheelScroll,
		Drag,
		Hyperlink,
		Sign,
		Crosshair,
		Denied,
		MarkupSelect,
		Measure,
		IBeam,
		IBeamBox,
		MovePointAll,
		MovePointLeftRight,
		MovePointUpDown,
		MovePointRotation,
		PointAdd,
		PointSubtract,
		PointConvert,
		ZoomIn,
		ZoomOut,
		Ellipse,
		Rectangle,
		Cloud,
		CloudPlus,
		Polygon,
		LeaderLine,
		Callout,
		FreeText,
		Typewriter,
		Highlight,
		Pen,
		Default,
		SelectText,
		Note,
		Snapshot,
		Stamp
	};
}
