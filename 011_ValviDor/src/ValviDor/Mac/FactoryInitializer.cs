using Mirilix.Framework.Util;
using Mirilix.PDF.Adapter;
using Mirilix.PDF.Dependencies;
using ValviDor.Mac;
using Mac.Common;
using MacMirilixPDF;

namespace ValviDor.Mac
{
  public class FactoryInitializer
  {
    /// <summary>
    /// Factory setup is run on the main thread, and any exception it throws is passed on to
    /// the caller.
    /// </summary>
    public FactoryInitializer()
    {
      MainThreadInvoker.ExecuteInvokeOnMainThread(() => {
        PDFFactory.Create(new MacXUnitFactory());
        Adapters.PlatformAdapter = new ElriLio.PDF.Adapter.PlatformAdapterMac();
        Mirilix.Framework.Redline.Factory = new ValviDor.Mac.RevuFactory();

        ElriLio.Utilities.FactoryUtilitiesMac.Create(true);
        MacFrameworkFactory.Create();
      });
    }
  }
}
