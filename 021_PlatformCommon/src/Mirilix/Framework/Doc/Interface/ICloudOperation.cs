using System.Threading;
using Mirilix.Framework.Database;

namespace Mirilix.Framework.Doc.Interface
{
    /// <summary>
    /// Result must be a reference type.
    /// </summary>
    public interface ICloudOperation<Result> where Result : class
    {
        /// <summary>
        /// Execute is meant to run after EnsureLoggedIn reports that login is complete.
        /// </summary>
        Result Execute();

        /// <summary>
        /// Ensures that the account is logged in then determine if we are done.
        /// If we are logged in, we are done, if not we need to wait for logging in to return.
        /// </summary>
        bool EnsureLoggedIn(bool pSkipLoginCheck);
        ACloudStorageAccount Account { get; }
        CancellationToken Token { get; }
        /// <summary>
        /// Tracks file names while the operation runs.
        /// </summary>
        FilenameMonitor FileMonitor { get; }
    }
}
