using AppKit;

namespace MacUIControls
{
	/// <summary>
	/// Button that shows the given cursor while the pointer is over it, as links do.
	/// </summary>
	public class ButtonWithCursor : NSButton
	{
		private readonly NSCursor m_oCursor;

		public ButtonWithCursor(NSCursor pCursor) : base()
		{
			m_oCursor = pCursor;
		}

		public override void ResetCursorRects()
		{
			AddCursorRect(Bounds, m_oCursor);
		}
	}
}
