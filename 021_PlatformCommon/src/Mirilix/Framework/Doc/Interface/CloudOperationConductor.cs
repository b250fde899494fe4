/*
 * Runs any cloud operation inside a fixed login check and error policy, so callers get either the
 * operation's result or null. It first resets the account's state, and only when the account is
 * reachable requires a successful login; a failed login on a reachable account throws the stored
 * exception or a generic connector exception, which the handlers below catch. Every failure path
 * logs the error and deletes the monitored partial file. Except for a revoked token, which revokes
 * the account's token instead, failures are recorded in the account's CurrentState, which callers
 * can read after a null result.
 */
using System;
using TelbeNix;
using Mirilix.PDF.Util;

namespace Mirilix.Framework.Doc.Interface
{
	public class CloudOperationConductor
	{
		private static readonly string UnableToLoginMessage = "Unable to Login to Account";

	    public CloudOperationConductor()
		{}

		public Result Execute<Result>(ICloudOperation<Result> pOperation, bool pSkipLoginCheck = false) where Result : class
		{
			try
			{
                pOperation.Account.CurrentState.Reset();
				// When the account is unreachable the login check is skipped and Execute still
				// runs.
				if (pOperation.Account.CheckReachability())
				{
					if (!pOperation.EnsureLoggedIn(pSkipLoginCheck))
					{
						// Reachability is checked again; if it was lost meanwhile, the failed
						// login is not raised and Execute is attempted anyway.
						if (pOperation.Account.CheckReachability())
						{
							if (pOperation.Account.CurrentState.State == CloudStorageStateType.Exception)
							{
								throw pOperation.Account.CurrentState.Exception;
							}
							else
							{
								throw new CloudConnectorException(UnableToLoginMessage);
							}
						}
					}
				}
				return pOperation.Execute();
			}
			catch (AuthenticationTokenRevokedException tex)
			{
				// Handled before the broader clauses; the token is revoked and no exception state
				// is stored.
				PDFUtil.Report.MsgSilent(tex.ToString());
				PDFUtil.Report.Err(tex);
				pOperation.Account.RevokeAuthenticationToken();
				CloudOperation<Result>.Cleanup(pOperation.FileMonitor);
			}
	        catch (CloudConnectorException ccex)
			{
				PDFUtil.Report.MsgSilent(ccex.ToString());
				PDFUtil.Report.Err(ccex);
				CloudOperation<Result>.Cleanup(pOperation.FileMonitor);
				pOperation.Account.CurrentState.State = CloudStorageStateType.Exception;
				pOperation.Account.CurrentState.Message = ACloudStorageAccount.GetMessage(ccex);
				pOperation.Account.CurrentState.Exception = ccex;
			}
		    catch (Exception ex)
		    {
			    if (ex is AggregateException)
			    {
					AggregateException aex = ex as AggregateException;
					// Only the first inner exception is logged and stored.
					ex = aex.InnerExceptions[0];
			    }

			    PDFUtil.Report.MsgSilent(ex.ToString());
				PDFUtil.Report.Err(ex);
				CloudOperation<Result>.Cleanup(pOperation.FileMonitor);
				pOperation.Account.CurrentState.State = CloudStorageStateType.Exception;
				pOperation.Account.CurrentState.Message = ex.Message;
				pOperation.Account.CurrentState.Exception = ex;
		    }
			// Reached only after a handled failure; for the reference-type Result this is null.
			return default(Result);
		}
	}
}
