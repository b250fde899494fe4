/*
 * Holds a service's display name with its icon and pinned-folder icon;
 * SupportedCloudStorageServices.Register fills one per service.
 */
using Mirilix.Apple.PDF;

namespace Mirilix.Framework.Doc.Interface
{
    public class CloudStorageServiceInfo
    {
        public CloudStorageServiceInfo()
        {
        }

        public string Name { get; set; }
        public IBBImage Icon { get; set; }
        public IBBImage PinnedFolderIcon {get; set;}
    }
}
