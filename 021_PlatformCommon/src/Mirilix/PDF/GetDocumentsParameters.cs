/*
 * Mutable struct of cloud document listing inputs, holding the document directly rather than
 * weakly.
 */
using Mirilix.Framework.Doc.Interface;
using System.Collections.Generic;
using System.Threading;

namespace Mirilix.PDF
{
        public struct GetDocumentsParameters
        {
            public string Folder;
            public ACloudStorageDocument Document;
            public CancellationToken Token;
            public HashSet<string> Extensions;
            public bool Recurse;
            public Mirilix.Apple.PDF.CloudStorageMode Mode;
            /// <summary>
            /// Ordinal is zero, so it is the default sort order.
            /// </summary>
            public SortOrder SortOrder;
        }
}
