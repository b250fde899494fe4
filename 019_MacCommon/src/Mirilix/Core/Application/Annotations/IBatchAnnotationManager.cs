using Mirilix.PDF;
using Mirilix.Framework.Support.Annotations;

namespace Mirilix.Core.Application.Annotations
{
	/// <summary>
	/// Gathers annotation edits on a document into one transaction: Begin opens it, End commits it
	/// and Cancel drops it.
	/// OnEndBatch hands on the changes the batch gathered.
	/// </summary>
	public interface IBatchAnnotationManager
	{
		void Begin(Document pDoc, string pTransaction);

		void End(Document pDoc);

		void Cancel(Document pDoc);

		/// <summary>
		/// Raised when a batch ends, with the annotation changes it gathered.
		/// </summary>
		event AnnotationListHandler OnEndBatch;
	}
}
