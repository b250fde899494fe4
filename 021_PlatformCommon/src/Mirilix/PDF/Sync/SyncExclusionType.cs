/*
 * Sync exclusion kinds; None is value 0, so it is the default.
 */
namespace Mirilix.PDF.Sync
{
    public enum SyncExclusionType
    {
        None,
        Explicit,
        Implicit
    }

}
