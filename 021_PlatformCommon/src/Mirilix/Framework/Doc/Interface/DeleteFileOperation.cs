/*
 * Deletes one cloud file through the account's callback API and returns null on success; the error
 * callback throws a connector exception for the conductor to handle, and the empty response type
 * serves only as the generic result.
 */
using System.Threading;

using Mirilix.PDF;
using Mirilix.PDF.Util;
using TelbeNix;

namespace Mirilix.Framework.Doc.Interface
{
	public class DeleteFileOperationResponse : CloudOperationResponse
	{
	}

	public class DeleteFileOperation : CloudOperation<DeleteFileOperationResponse>
	{
		private readonly ICloudEntry m_oFile;

		public DeleteFileOperation(ACloudStorageAccount pAccount, ICloudEntry pFile, CancellationToken pToken) : base(pAccount, pToken)
		{
			this.m_oFile = pFile;
		}

		public override DeleteFileOperationResponse Execute()
		{
			Account.DeleteFile(m_oFile, 
				(response) => 
			{
			}, 
				(code, error) =>
			{
				CloudUtilities.ThrowConnectorException(code, error);
			}, 
				Token);
            return default(DeleteFileOperationResponse);
		}
	}
}
