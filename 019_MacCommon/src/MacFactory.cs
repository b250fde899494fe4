/*
 * Supplies the Mac versions of the components the core asks its factory for. Registration checks
 * go through one RegistrationModel that the constructor creates. Showing the registration dialog
 * is handed to subscribers of OnShowRegistration. The JavaScript app provider is made lazily, and
 * the same one is returned on every call. Each call for a form utility, an attachment previewer or
 * a report factory creates a new object.
 */
using System;
using System.Linq;
using Mirilix.Core.Registration;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.JavaScript;
using Mirilix.PDF.Util.Report;

using Mac.Common.Application;
using PlatformCommon;

namespace Mac.Common
{
    /// <summary>
    /// Implements all required components for initializing the core.
    /// </summary>
    public class MacFactory : AppleFactory
    {
        public MacFactory()
        {
            m_oRegistrationVM = RegistrationModel.Create(false, false, ApplicationContextType.Revu);
        }

        #region Public Members

        public event HandlerRetBool OnShowRegistration;

        #endregion

        #region AFactoryComponents implementation

        public override bool RegistrationCheck()
        {
            // Checks registration against every key in the application's product-code table at
            // once.
            return m_oRegistrationVM.ProcessIsRegistered(AApplicationMac.ProductCodes.Keys.ToArray());
        }

        public override bool RegistrationShow()
        {
            // With no subscriber the null-conditional call yields null, and ?? turns that into
            // true. With several subscribers, only the return value of the last handler invoked is
            // used.
            return OnShowRegistration?.Invoke() ?? true;
        }

        public override IJSAppProvider GetJSAppProvider()
        {
            // Lazy builds the provider on the first request and hands back that same instance
            // afterwards. Its default mode lets only one thread run the factory.
            return m_oJSAppProviderResolver.Value;
        }

        public override IFormUtility GetFormUtility()
        {
            return new MacFormUtility(new AlerterMac());
        }

        public override void RebuildDocEvent(Document pDoc, string pText)
        {
            // Forwards to the platform's RebuildDocEvent unchanged.
            PlatformRedlineBase.Platform.RebuildDocEvent(pDoc, pText);
        }

        public override IFileAttachmentPreviewer CreateFileAttachmentPreviewer()
        {
            return new MacFileAttachmentPreviewer();
        }
        
        public override IReportFactory GetReportFactory()
        {
            return new MacReportFactory();
        }

        #endregion

        #region Instance Variables

        private readonly Lazy<MacJSAppProvider> m_oJSAppProviderResolver = new Lazy<MacJSAppProvider>(() => new MacJSAppProvider());

        #endregion

        #region Instance Variables

        private readonly RegistrationModel m_oRegistrationVM;

        #endregion
    }
}
