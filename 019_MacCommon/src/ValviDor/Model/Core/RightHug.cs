using Mirilix.Core.Graphics;

namespace ValviDor.Model.Core
{
	/// <summary>
	/// Tightens an area to the changed pixels inside it, so that a cloud hugs the change rather
	/// than the grid cells it was found in.
	/// </summary>
	public class RightHug
	{
		/// <summary>
		/// The smallest pixel rectangle within the area holding all its changed pixels, or null
		/// when none is changed.
		/// </summary>
		public BBRectangle? Hug(bool[] pChanged, int pWidth, BBRectangle pArea)
		{
			int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
			for (int y = pArea.Y; y < pArea.Y + pArea.Height; y++)
			{
				for (int x = pArea.X; x < pArea.X + pArea.Width; x++)
				{
					if (!pChanged[y * pWidth + x])
					{
						continue;
					}
					if (x < left) left = x;
					if (x > right) right = x;
					if (y < top) top = y;
					if (y > bottom) bottom = y;
				}
			}
			if (right < 0)
			{
				return null;
			}
			return new BBRectangle(left, top, right - left + 1, bottom - top + 1);
		}
	}
}
