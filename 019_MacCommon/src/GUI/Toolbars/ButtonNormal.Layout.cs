using Mirilix.Core.Graphics;

namespace Mac.Common.GUI.Toolbars
{
	public partial class ButtonNormal
	{
		/// <summary>
		/// Splits a button's bounds: the whole button, the image at its left edge centred
		/// vertically in the room left above the text, and the text centred under the image (of no
		/// size while the text is hidden).
		/// </summary>
		protected void GetButtonLayout(BBRectangleF pBounds, out BBRectangleF pButtonRect, out BBRectangleF pImageRect, out BBRectangleF pTextRect)
		{
			pButtonRect = pBounds;

			float fImageY = pBounds.Y + (pBounds.Height - m_oTextSize.Height - m_oImageSize.Height) / 2f;
			pImageRect = new BBRectangleF(pBounds.X, fImageY, m_oImageSize.Width, m_oImageSize.Height);

			pTextRect = new BBRectangleF(pBounds.X + (m_oImageSize.Width - m_oTextSize.Width) / 2f, pImageRect.Bottom, m_oTextSize.Width, m_oTextSize.Height);
		}
	}
}
