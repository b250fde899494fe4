/*
 * Lasso selection policy that refreshes a given rectangle.
 */
using Mirilix.Core.Graphics;

namespace PlatformCommon
{
	public interface ISelectLassoPolicy
	{
		void RefreshRect (BBRectangleF pRect);
	}
}
