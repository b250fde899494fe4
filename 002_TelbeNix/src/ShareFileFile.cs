/*
 * Marks a ShareFile entry as a file; all of its data comes from CloudFileEntry.
 */
namespace TelbeNix
{
    public class ShareFileFile : CloudFileEntry, ICloudFile
    {
        public ShareFileFile()
        { }
    }
}
