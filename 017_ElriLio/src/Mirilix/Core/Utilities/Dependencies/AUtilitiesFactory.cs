using System;
using System.Net;
using System.Reflection;
using Mirilix.Common.Utilities;
using Mirilix.Common.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Path;
using Mirilix.Core.Utilities.Stamp;

namespace Mirilix.Core.Utilities.Dependencies
{
    /// <summary>
    /// The platform's utilities: each platform derives its factory from this class and registers
    /// it with UtilitiesFactory.Create, after which every part reaches it as UtilitiesFactory.Worker.
    /// </summary>
    public abstract class AUtilitiesFactory
    {
        public abstract IProductInformation GetProductInformation();

        public abstract ILogger GetLogger();

        public abstract IAnalytics GetAnalytics();

        public abstract IPathResolver GetPathResolver();

        public abstract IBBMutex CreateBBMutex(string mutexKey, bool storeForCleanup = true);

        public abstract ISaveOpenUtilities GetSaveOpenUtilities();

        public abstract IBBImageInfo GetImageInfo(string pFilepath);

        public abstract IBBImageInfo GetImageInfo(System.IO.Stream pStream);

        public abstract ABrxToPdfConverter CreateBrxToPdfConverter();

        public abstract WebRequest CreateWebRequest(Uri pUri, int pOverrideTimeout = -1, long pOverrideContentLength = -1, string pOverrideUserAgent = null);

        public abstract ISynchronousTimer CreateSynchronousTimer();

        public abstract IDirectorySourceFactory CreateDirectorySourceFactory();

        public abstract IFileSourceFactory CreateFileSourceFactory();

        /// <summary>
        /// The environment details of the running process; a platform overrides it where it knows
        /// more (its machine ID, for instance).
        /// </summary>
        public virtual EnvironmentHelper CreateEnvironmentHelper()
        {
            return new EnvironmentHelper();
        }

        /// <summary>
        /// The assembly that holds the program's code and resources.
        /// </summary>
        public virtual Assembly GetExecutingAssembly()
        {
            return typeof(AUtilitiesFactory).Assembly;
        }
    }
}
