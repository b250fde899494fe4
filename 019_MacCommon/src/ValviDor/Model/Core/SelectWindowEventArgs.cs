using System;
using Mirilix.Core.Graphics;

namespace ValviDor.Model.Core
{
	/// <summary>
	/// The rectangle (in PDF points) picked on the page with the given index.
	/// </summary>
	public class SelectWindowEventArgs : EventArgs
	{
		public SelectWindowEventArgs(int pPageIndex, BBRectangleF pRectangle)
		{
			PageIndex = pPageIndex;
			Rectangle = pRectangle;
		}

		public int PageIndex { get; private set; }

		public BBRectangleF Rectangle { get; private set; }
	}
}
