/*
 * Supplies the Mac versions of the shared utilities: logger, product information, analytics, save
 * and open dialogs, image info, mutexes, timers and file sources. Create can register the instance
 * as the shared UtilitiesFactory worker or return one that is not registered. The logger, product
 * information, analytics and save/open helpers are built lazily, once per factory instance. Image
 * info, mutexes, timers and source factories are new on every call. Path resolving and the
 * converter are unsupported and throw.
 */
using System;
using System.Net;
using Mirilix.Apple.Utilities;
using Mirilix.Common.Utilities.Dependencies;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Path;
using Mirilix.Core.Utilities.Stamp;
using Mirilix.PDF.Util;
using ElriLio.Utilities.Dependencies;
using ElriLio.Utilities.IO;

namespace ElriLio.Utilities
{
    public class FactoryUtilitiesMac : AUtilitiesFactory
    {
        /// <summary>
        /// By default Lazy builds each member only once, even under concurrent first access.
        /// </summary>
        private Lazy<ProductInformationMac> _productInfo = new Lazy<ProductInformationMac>(() => { return new ProductInformationMac(); });
        private Lazy<LoggerMac> _logger = new Lazy<LoggerMac>(() => { return new LoggerMac(); });
        private Lazy<AnalyticsMac> _analytics = new Lazy<AnalyticsMac>(() => { return new AnalyticsMac(); });
        private Lazy<SaveOpenUtilitiesMac> _saveOpenUtilities = new Lazy<SaveOpenUtilitiesMac>(() => { return new SaveOpenUtilitiesMac(); });

        /// <summary>
        /// Protected, so outside callers go through Create.
        /// </summary>
        protected FactoryUtilitiesMac()
        {
        }

        public static FactoryUtilitiesMac Create(bool pInitializeSingleton = true)
        {
            if (pInitializeSingleton)
            {
                // Reuses the registered worker when it is already this type, so repeated calls
                // return the same factory.
                if (UtilitiesFactory.Worker is FactoryUtilitiesMac)
                {
                    return UtilitiesFactory.Worker as FactoryUtilitiesMac;
                }

                FactoryUtilitiesMac notepadFactoryUtilities = new FactoryUtilitiesMac();
                // Registers the new instance as the shared worker that UtilitiesFactory hands out.
                UtilitiesFactory.Create(notepadFactoryUtilities);
                return notepadFactoryUtilities;
            }

            // Returns an unregistered factory with its own lazy members on each call.
            return new FactoryUtilitiesMac();
        }

        public override IProductInformation GetProductInformation()
        {
            return this._productInfo.Value;
        }

        public override ILogger GetLogger()
        {
            return this._logger.Value;
        }

        public override IAnalytics GetAnalytics()
        {
            return this._analytics.Value;
        }

        public override IPathResolver GetPathResolver()
        {
            throw new NotImplementedException();
        }

        public override IBBMutex CreateBBMutex(string mutexKey, bool storeForCleanup = true)
        {
            // Returns the in-process lock rather than BBMutexMac and ignores storeForCleanup; each
            // call makes a new lock object, so two calls with the same key do not exclude each
            // other.
            return new BBMutexMacNoCrossProcessLock(mutexKey);
        }

        public override ISaveOpenUtilities GetSaveOpenUtilities()
        {
            return this._saveOpenUtilities.Value;
        }


        public override IBBImageInfo GetImageInfo(string pFilepath)
        {
            return new BBImageInfoMac(pFilepath);
        }

        public override IBBImageInfo GetImageInfo(System.IO.Stream pStream)
        {
            return new BBImageInfoMac(pStream);
        }

        public override ABrxToPdfConverter CreateBrxToPdfConverter()
        {
            throw new InvalidOperationException("This is not supported on the Mac.");
        }

        public override WebRequest CreateWebRequest(Uri pUri, int pOverrideTimeout = -1, long pOverrideContentLength = -1, string pOverrideUserAgent = null)
        {
            WebRequest webRequest = WebRequest.Create(pUri);

            //Set the proxy credentials.
            if (WebUtil.ProxyRequired)
            {
                IWebProxy webProxy = WebRequest.DefaultWebProxy;
                webProxy.Credentials = CredentialCache.DefaultCredentials;
                webRequest.Proxy = webProxy;
            }
            else
            {
                webRequest.Proxy = null;
            }

            HttpWebRequest httpRequest = webRequest as HttpWebRequest;
            if (httpRequest != null)
            {
                var environmentVersion = CreateEnvironmentHelper().GetEnvironmentVersion();
                // The user agent reports the runtime version, for example ".NET/4.0" for major 4
                // and minor 0.
                httpRequest.UserAgent = ".NET/" + environmentVersion.Major + "." + environmentVersion.Minor;
            }

            // Zero or negative overrides keep the request's default timeout and content length.
            if (pOverrideTimeout > 0)
            {
                webRequest.Timeout = pOverrideTimeout;
            }

            if (pOverrideContentLength > 0)
            {
                webRequest.ContentLength = pOverrideContentLength;
            }

            // Every request built here uses POST.
            webRequest.Method = "POST";
            return webRequest;
        }

        public override ISynchronousTimer CreateSynchronousTimer()
        {
            return new AppleSynchronousTimer();
        }

        public override IDirectorySourceFactory CreateDirectorySourceFactory()
        {
            return new DirectorySourceFactory();
        }

        public override IFileSourceFactory CreateFileSourceFactory()
        {
            return new FileSourceFactory();
        }
    }
}
