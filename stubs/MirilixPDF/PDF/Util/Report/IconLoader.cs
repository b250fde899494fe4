// Stand-in for the PDF engine: IconLoader, an icon image that the report builder reads when it needs it.
using System;

namespace Mirilix.PDF.Util.Report
{
	public class IconLoader
	{
		public IconLoader (Func<byte[]> pLoader) { Loader = pLoader; }

		public Func<byte[]> Loader { get; }
	}
}
