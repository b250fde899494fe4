// Stand-in for the PDF engine: XFAFactoryImp, the engine's own XFA factory.
namespace Mirilix.Core.XFA
{
	public class XFAFactoryImp : XFAFactory
	{
	}
}
