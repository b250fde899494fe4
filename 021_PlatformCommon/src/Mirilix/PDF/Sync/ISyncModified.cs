/*
 * Name and path of a modified item in sync.
 */
namespace Mirilix.PDF.Sync
{
    public interface ISyncModified
    {
        string Name { get; set; }

        string Path { get; set; }
    }
}
