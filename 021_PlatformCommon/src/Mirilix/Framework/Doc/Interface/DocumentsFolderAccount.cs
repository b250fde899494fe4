/*
 * Account for the local Documents folder. Its Name matches the Documents service key, so
 * RegisterAccount attaches it there, and its DataStoreLocation is the platform Documents folder
 * that GetAccountFromLocalPath compares paths against.
 */
using TelbeNix;

namespace Mirilix.Framework.Doc.Interface
{
    public class DocumentsFolderAccount : LocalFileFolderAccount
    {
        public static readonly string Documents = "Documents";

        public DocumentsFolderAccount() {}

        public override string Name
        {
            get { return Documents; }
        }

        public override string DataStoreLocation
        {
            get
            {
                return PlatformCommon.PlatformCommonUtilities.DocumentsFolder;
            }
        }
    }
}
