// Stand-in for the PDF engine: XFAFactory, the factory the XFA forms code is created through, set once at start.
namespace Mirilix.Core.XFA
{
	public abstract class XFAFactory
	{
		public static XFAFactory Factory { get; set; }
	}
}
