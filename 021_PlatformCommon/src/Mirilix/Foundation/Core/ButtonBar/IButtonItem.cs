/*
 * Declares a keyed, sized button that is given its parent group through AttachParent and handles
 * mouse-up and mouse-move at a point.
 */
using Mirilix.Core.Graphics;

namespace Mirilix.Foundation.Core.ButtonBar
{
	public interface IButtonItem
	{
		string Key { get; }
		IButtonGroup Parent { get; }
		BBSizeF Size { get; }
		bool Enabled { get; }
		void AttachParent (IButtonGroup pParent);
		void DoMouseUp (BBPointF pLocation);
		void DoMouseMove (BBPointF pLocation);
	}
}
