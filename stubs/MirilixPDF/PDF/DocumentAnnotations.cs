// Stand-in for the PDF engine: a document's annotations as one collection, with comment import, export and rebuild.
using System.Collections;
using System.Collections.Generic;
using Mirilix.PDF.Annotations;

namespace Mirilix.PDF
{
	/// <summary>All annotations of a document's pages. The stand-in reads and writes no comment files (FDF/XFDF) and
	/// parses no annotation text: importing, exporting and rebuilding change nothing and report false.</summary>
	public partial class DocumentAnnotations : IEnumerable<Annotation>
	{
		readonly Document m_oDocument;
		readonly IEnumerable<Annotation> m_oAnnotations;

		public DocumentAnnotations (Document pDocument, IEnumerable<Annotation> pAnnotations)
		{
			m_oDocument = pDocument;
			m_oAnnotations = pAnnotations;
		}

		public bool ImportComments (string pPath, bool pFlag1, bool pFlag2, HandlerPromptPassword pPromptPassword) => false;
		public bool ExportComments (string pPath, bool pFlag1, bool pFlag2) => false;
		public bool Rebuild (string pText) => false;

		public IEnumerator<Annotation> GetEnumerator () => m_oAnnotations.GetEnumerator ();
		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();
	}
}
