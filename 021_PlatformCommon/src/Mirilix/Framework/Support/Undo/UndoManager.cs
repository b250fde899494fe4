using Mirilix.PDF;
using SelleTro;
using Mirilix.Framework.Database;
using Mirilix.PDF.Database;
using Mirilix.PDF.Framework;
using SelleTro;

namespace Mirilix.Framework.Support.Undo
{
    /// <summary>
    /// Ties one document to its undo history and its recovery copy.
    /// </summary>
    public interface IUndoDocument
    {
        /// <summary>
        /// the document associated with this undo manager
        /// </summary>
        Document Document { get; }

        /// <summary>
        /// Attaches the recover document.
        /// </summary>
        /// <param name="pDoc"></param>
        void RecoverDocumentAttach(Recovery.RecoverDocument pDoc);

        /// <summary>
        /// Add an undo transaction to the recover document
        /// </summary>
        /// <param name="pTransaction"></param>
        void AddUndoRecover(DocumentTransaction pTransaction);
        /// <summary>
        /// Redo last Undo
        /// </summary>
        /// <returns>do we have more to redo?</returns>
        bool Redo();
    }
    /// <summary>
    /// Represents a dynamic undo or redo operation of a document
    /// </summary>
    public interface IUndoItem
    {
        /// <summary>
        /// Each undo or redo step wraps one document transaction.
        /// </summary>
        DocumentTransaction DocumentTransaction { get; }
    }

    public interface IUndoManager
    {
        /// <summary>
        /// Sets up recovery tracking for the document; call it before any edit is recorded.
        /// </summary>
        void DocumentRecoverInit(Document pDocument);
        /// <summary>
        /// Clears the undo and redo history for this document only.
        /// </summary>
        void Clear(Document pDocument);

        Recovery.RecoverManager RecoveryManager { get; }

        /// <summary>
        /// The overloads without a document apply to the active one.
        /// </summary>
        bool CanUndo();
        bool CanUndo(Document pDocument);

        bool CanRedo();
        bool CanRedo(Document pDocument);
    }
}
