/*
 * Service for the local Documents folder. It has no icons, creates DocumentsFolderAccount objects
 * whatever credentials are passed, and can count the documents an account lists at its top level.
 */
using Mirilix.Apple.PDF;
using Mirilix.PDF;
using Mirilix.PDF.Util;
using System;
using System.Threading;

namespace Mirilix.Framework.Doc.Interface
{
    public class DocumentsFolderService : ACloudStorageService
    {
        public const string Documents = "Documents";

        public DocumentsFolderService()
        {
        }

        public override string Name
        {
            get { return Documents; }
        }

        public override string IconFile
        {
            get { return string.Empty; }
        }

        public override string IconPinnedFolder
        {
            get { return string.Empty; }
        }

        public override ACloudStorageAccount CreateAccount()
        {
            return new DocumentsFolderAccount() { Service = this };
        }

        public override ACloudStorageAccount CreateAccount(CloudStorageServiceCredentials pCreds)
        {
            return this.CreateAccount();
        }

        /// <summary>
        /// Lists the top-level folder in Browse mode, using the sort order chosen by the
        /// natural-sort preference, and returns the number of entries. Any exception, including one
        /// from a null account, is reported and gives 0.
        /// </summary>
        public static int GetDocumentsCount(ACloudStorageAccount pAccount)
        {
            try
            {
                GetDocumentsParameters parameters = new GetDocumentsParameters
                {
                    Document = null,
                    Folder = string.Empty,
                    Token = CancellationToken.None,
                    Extensions = new System.Collections.Generic.HashSet<string>(),
                    Mode = CloudStorageMode.Browse,
                    SortOrder = (ApplePreferences.Keg.DocumentManagerNaturalSortOrder ? SortOrder.Natural : SortOrder.Ordinal)
                };
                return pAccount.GetDocuments(parameters).Contents.Count;
            }
            catch(Exception pException)
            {
                PDFUtil.Report.Err(pException);
            }

            return 0;
        }
    }
}
