/*
 * One way to resolve a sync operation, with display text and a comment-prompt flag.
 */
using Mirilix.PDF.Sync.Operation;

namespace Mirilix.PDF
{
    public interface ISyncResolution
    {
        string Name { get; }
        void Execute(ISyncOperation pOperation);
        bool PromptForComment { get; }
        string Description { get; }
        string SpinnerLabel { get; }
    }

}
