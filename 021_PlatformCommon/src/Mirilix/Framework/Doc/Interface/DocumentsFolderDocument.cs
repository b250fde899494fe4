/*
 * Document for a file in the local Documents folder; it is marked local-only, is never added to a
 * session and has no cloud entry behind it.
 */
using Mirilix.PDF.Util;
using TelbeNix;

namespace Mirilix.Framework.Doc.Interface
{
    public class DocumentsFolderDocument : ACloudStorageDocument
    {
        public DocumentsFolderDocument(ACloudStorageAccount pAccount, string pServerPath)
            : base(pAccount, pServerPath)
        {
            this.IsLocalOnly = true;
        }
        /// <summary>
        /// Uses whichever account the manager returns first for the name Documents.
        /// </summary>
        public DocumentsFolderDocument(string pServerPath)
            : this(Mirilix.Framework.Redline.Core.DocumentInterfaceManager.GetAccountFromName(DocumentsFolderService.Documents), pServerPath)
        {
        }


        private const string DocumentsFolder = "Documents";

        public override string ServiceFilePathSimple
        {
            get { return this.ServerPath; }
        }

        /// <summary>
        /// Always reports true; a value that is set still passes to the base class but does not
        /// change what this getter returns.
        /// </summary>
        public override bool IsLocal
        {
            get
            {
                return true;
            }
            set
            {
                base.IsLocal = value;
            }
        }

        public override string FirstThumbnailFilePath
        {
            get
            {
                // Example: a ServerPath of "/a.pdf" gives the thumbnail root followed by
                // "Documents/a.pdf".
                return PlatformCommon.PlatformCommonUtilities.FirstThumbnailRootPath + DocumentsFolder + ServerPath;
            }
        }

        public override bool CanBeAddedToSession
        {
            get { return false; }
        }

        /// <summary>
        /// A file in the local Documents folder has no cloud entry behind it.
        /// </summary>
        public override ICloudEntry GetCloudDocument()
        {
            return null;
        }
    }
}
