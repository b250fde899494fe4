/*
 * Decides whether a given sync connection is skipped.
 */
namespace Mirilix.PDF.Sync
{
    using Mirilix.Framework.Doc.Interface;

    public interface ISyncManagerModel
    {
        bool IsSkipped(ISyncConnection pConnection);
    }
}
