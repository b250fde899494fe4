/*
 * A CloudFileEntry marked as a file, with no members of its own.
 */
namespace TelbeNix
{
    public class BoxFile : CloudFileEntry, ICloudFile
    {
    }
}
