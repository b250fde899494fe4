/*
 * Forces authentication with the account. EnsureLoggedIn returns true so the usual login check is
 * bypassed, and Execute then calls Authenticate directly and returns no response.
 */
namespace Mirilix.Framework.Doc.Interface
{
    using System.Threading;

    public class LoginOperationResponse : CloudOperationResponse
    {
        public LoginOperationResponse() : base()
        {
        }
    }

    public class LoginOperation : CloudOperation<LoginOperationResponse>
    {
        public LoginOperation(ACloudStorageAccount pAccount, CancellationToken pToken) : base(pAccount, pToken, null)
        {
        }

        /// <summary>
        /// Empty because we need to force login here.
        /// </summary>
        /// <param name="pSkipLoginCheck"><see cref="CloudOperation{T}.EnsureLoggedIn"/>.</param>
        /// <returns><see cref="CloudOperation{T}.EnsureLoggedIn"/>.</returns>
        public override bool EnsureLoggedIn(bool pSkipLoginCheck)
        {
            return true;
        }

        public override LoginOperationResponse Execute()
        {
            // Any exception from Authenticate propagates out of Execute, since nothing here
            // catches it; success yields null.
            Account.Authenticate(Token);
            return null;
        }
    }
}
