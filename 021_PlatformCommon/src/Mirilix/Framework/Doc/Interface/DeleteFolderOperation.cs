/*
 * Deletes one cloud folder through the account's callback API and returns null on success; the
 * error callback throws a connector exception for the conductor to handle, and the empty response
 * type serves only as the generic result.
 */
using System.Threading;

using Mirilix.PDF;
using Mirilix.PDF.Util;
using TelbeNix;

namespace Mirilix.Framework.Doc.Interface
{
	public class DeleteFolderOperationResponse : CloudOperationResponse
	{
	}

	public class DeleteFolderOperation : CloudOperation<DeleteFolderOperationResponse>
	{
		private readonly ICloudEntry m_oFolder;

		public DeleteFolderOperation(ACloudStorageAccount pAccount, ICloudEntry pFolder, CancellationToken pToken) : base(pAccount, pToken)
		{
			this.m_oFolder = pFolder;
		}

		public override DeleteFolderOperationResponse Execute()
		{
			Account.DeleteFolder(m_oFolder, 
				(response) => 
			{
			}, 
				(code, error) =>
			{
				CloudUtilities.ThrowConnectorException(code, error);
			}, 
				Token);
            return default(DeleteFolderOperationResponse);
		}
	}
}
