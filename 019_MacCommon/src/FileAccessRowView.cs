/*
 * Empty table row view subclass with only a default constructor.
 */
namespace Mac.Common
{
    using AppKit;

    public class FileAccessRowView : NSTableRowView
    {
        public FileAccessRowView()
        {}
    }
}
