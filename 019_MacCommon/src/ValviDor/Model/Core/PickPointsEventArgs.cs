using System;
using Mirilix.Core.Graphics;

namespace ValviDor.Model.Core
{
	/// <summary>
	/// The points (in PDF points) picked on the page with the given index.
	/// </summary>
	public class PickPointsEventArgs : EventArgs
	{
		public PickPointsEventArgs(int pPageIndex, BBPointF[] pPoints)
		{
			PageIndex = pPageIndex;
			Points = pPoints;
		}

		public int PageIndex { get; private set; }

		public BBPointF[] Points { get; private set; }
	}
}
