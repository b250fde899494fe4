/*
 * Sets up the Mac application's shared factories and platform adapter by assigning static members
 * in one main-thread delegate when an instance is constructed.
 */
using System;

namespace ValviDor.Mac
{
    using Mirilix.Framework;
    using Mirilix.PDF.Dependencies;
    using Mirilix.PDF.Adapter;
    using ElriLio.PDF.Adapter;
    using ValviDor.Mac;
    using ElriLio.Utilities;
    using Mirilix.Framework.Util;
    using global::Mac.Common;

    public class FactoryInitializer
    {
        public FactoryInitializer()
        {
            try
            {
                // All factories are created on the main thread, and any exception is passed on to
                // the caller.
                MainThreadInvoker.ExecuteInvokeOnMainThread(() =>
                {
                    PDFFactory.Create(new MacXUnitFactory());
                    Adapters.PlatformAdapter = new PlatformAdapterMac();
                    // Redline.Factory is set to a RevuFactory here; RevuApplication.GetFactory
                    // returns it, and RegisterDockTabs casts it back to RevuFactory.
                    Redline.Factory = new RevuFactory();
                    FactoryUtilitiesMac.Create(true);
                    MacFrameworkFactory.Create(); 
                });
            }
            catch (Exception) { throw; }
        }
    }
}
