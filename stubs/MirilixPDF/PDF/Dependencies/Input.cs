// Stand-in for the PDF engine: the mouse event arguments the engine's input handlers take.
using Mirilix.Core.Graphics;

namespace Mirilix.PDF.Dependencies
{
	public enum BBMouseButtons { None, Left, Right, Middle }

	public partial class BBMouseEventArgs
	{
		public BBMouseEventArgs (BBMouseButtons pButton, int pClicks, int x, int y, int pDelta)
		{
			Button = pButton; Clicks = pClicks; X = x; Y = y; Delta = pDelta;
		}

		public BBMouseButtons Button { get; }
		public int Clicks { get; }
		public int X { get; }
		public int Y { get; }
		public int Delta { get; }
		public BBPoint Location => new BBPoint (X, Y);
	}
}
