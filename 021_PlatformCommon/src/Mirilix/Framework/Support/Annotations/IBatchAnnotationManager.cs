/*
 * Groups annotation edits on a Document into a named batch: Begin opens it, optionally silent or
 * with a rebuild type, End or Cancel closes it, and GetQueueing and AnyQueueing report open
 * batches.
 */
using Mirilix.PDF;
using Mirilix.Core.Application;

namespace Mirilix.Framework.Support.Annotations
{
    public delegate void BatchHandler(Document pDoc);

    public interface IBatchAnnotationManager : Mirilix.Core.Application.Annotations.IBatchAnnotationManager
    {
        void Begin(Document pDoc, string pTransaction, bool pSilent);

        void Begin(Document pDoc, string pTransaction, bool pSilent, BatchAnnotationManager.BatchRebuildType pBuildType);

        void End(Document pDoc, string pText);
        void Cancel(Document pDoc);

        bool GetQueueing(Document pDoc);

        event BatchHandler OnBeginBatch;
        
        bool AnyQueueing { get; }
    }

}
