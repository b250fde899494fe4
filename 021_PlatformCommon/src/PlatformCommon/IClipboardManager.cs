/*
 * Clipboard operations: copy and cut return a boolean, and paste works by mode or at a point, with
 * optional centering.
 */
using Mirilix.Framework;
using Mirilix.Core.Graphics;

namespace PlatformCommon
{
	public interface IClipboardManager
	{
		bool CopyItem ();
		bool CutItem ();
		void PasteItem (PasteModeEnum pMode, bool pCenter = true);
		void PasteItem (BBPointF pPoint);
		void PasteItem (BBPointF pPoint, bool pCenter);
	}
}
