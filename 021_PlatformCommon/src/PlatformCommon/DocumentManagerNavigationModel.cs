namespace PlatformCommon
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using Mirilix.Apple.PDF;
	using Mirilix.Framework.Doc.Interface;
	using Mirilix.PDF;

	/// <summary>
	/// classname: DocumentManagerNavigationModel
	/// purpose: to isolate all business logic from GetFolder(path)
	/// having to do with populating the current directory in the DocumentManager
	/// </summary>
	public static class DocumentManagerNavigationModel
	{
		/// <summary>
		/// getFolder- populate the current directory in the DocumentManager
		/// by pulling this directory's files, directories, and metadata from the server
		/// </summary>
		/// <returns>The folder.</returns>
		/// <param name="pDocument">P document.</param>
		/// <param name="pAccount">P account.</param>
		/// <param name="pToken">P token.</param>
		public static ACloudStorageFolder GetFolder(ACloudStorageDocument pDocument, CloudStorageMode pMode, ACloudStorageAccount pAccount, CancellationToken pToken)
		{
			var parameters = new GetDocumentsParameters();
			parameters.Document = pDocument;
			parameters.Token = pToken;
			parameters.Extensions = new HashSet<string>();
			parameters.Mode = pMode;
			parameters.SortOrder = ((ApplePreferences.Keg.DocumentManagerNaturalSortOrder ? Mirilix.Framework.Doc.Interface.SortOrder.Natural : Mirilix.Framework.Doc.Interface.SortOrder.None));
			return pAccount.GetDocuments(parameters);
		}
	}
}
