// Stand-in for the PDF engine: FormsUtil, the screen resolution the forms code lays out with.
using Mirilix.Core.Graphics;

namespace Mirilix.PDF
{
	public static class FormsUtil
	{
		/// <summary>72 per inch on each axis: one screen unit per PDF point, as no screen is measured here.</summary>
		public static BBSizeF GetScreenDPI
		{
			get { return new BBSizeF (72f, 72f); }
		}
	}
}
