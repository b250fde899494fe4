/*
 * Holds a page-deletion request and carries it out on the active document through the application
 * core. DeletePages returns without doing anything when the list is null or empty, when
 * ShowRegistration returns false, or when there is no active document context.
 */
using System.Collections.Generic;
using Mac.Common.Application;
using ValviDor.Model.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interface;
using Foundation;

namespace Mac.Common.User
{
    public class DeletePagesViewModel 
    {
        public DeletePagesViewModel()
        {
        }

        internal PageRangeFlags RangeType { get; set; }

        public int CurrentPageCount { get; set; } = 0;

        public int CurrentPageIndex { get; set; } = 0;

        public List<int> PagesToDelete { get; set; }

        public void DeletePages()
        {
            if (PagesToDelete == null || PagesToDelete.Count == 0)
                return;

            // This check comes after the list check, so an empty request never triggers the
            // registration prompt.
            if (!AApplicationMac.Core.ShowRegistration())
                return;

            var documentContexts = AApplicationMac.Core.ActiveDocumentContext;
            if (documentContexts == null)
                return;

            AApplicationMac.Core.DeletePages(documentContexts, PagesToDelete);
        }
    }
}
