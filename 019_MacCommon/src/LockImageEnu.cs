/*
 * Internal by default because it has no access modifier; four states numbered zero to three.
 */
namespace Mac.Common
{
    enum LockImageEnu
    {
        Unlock,
        Open,
        Owner,
        Both
    }
}
