/*
 * Creates a named folder under a parent folder and returns it. The account reports through
 * callbacks: success stores the new directory in a local, and the error callback turns the code
 * and message into a thrown connector exception for the conductor to catch.
 */
using System.Threading;

using Mirilix.PDF;
using Mirilix.PDF.Util;
using TelbeNix;

namespace Mirilix.Framework.Doc.Interface
{
	public class CreateFolderOperation : CloudOperation<ICloudDirectory>
	{
		private readonly string m_oFolderName;
		private readonly ICloudDirectory m_oParentFolder;

		public CreateFolderOperation(ACloudStorageAccount pAccount, ICloudDirectory pParentFolder, string pFolderName, CancellationToken pToken) : base(pAccount, pToken)
		{
			this.m_oFolderName = pFolderName;
			this.m_oParentFolder = pParentFolder;
		}
	
		public override ICloudDirectory Execute()
		{
			ICloudDirectory directory = null;
			Account.CreateFolder(m_oParentFolder, 
				m_oFolderName,
				(dir) => 
			{
				directory = dir;
			}, 
				(code, error) =>
			{
				CloudUtilities.ThrowConnectorException(code, error);
			}, 
				Token);
			// Stays null if the success callback was never invoked.
			return directory;
		}
	}
}
