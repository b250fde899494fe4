using System;
using System.Collections.Generic;
using Mirilix.PDF;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// Saves documents to places the user picks.
    /// </summary>
    public interface IPDFSaver
    {
        /// <summary>
        /// Asks for a file and saves the document there; pAllowSave may refuse the chosen path, and
        /// pOnComplete hears the path and whether the save succeeded.
        /// </summary>
        bool SaveAs(Document pDocument, HandlerDocumentStringRetBool pAllowSave, HandlerStringBool pOnComplete, string pDialogTitle);

        /// <summary>
        /// Asks for a folder and saves each document into it under its own file name. For a path
        /// that pFileExists reports, pAllowSave decides; pOnComplete gets the saved paths and
        /// whether every document was saved.
        /// </summary>
        void SaveAllToFolder(List<Document> pDocuments, HandlerStringRetBool pFileExists, HandlerDocumentStringRetBool pAllowSave, Action<List<string>, bool> pOnComplete, string pDialogTitle);
    }
}
