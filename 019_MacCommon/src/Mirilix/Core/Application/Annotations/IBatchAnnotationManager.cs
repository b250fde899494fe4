using Mirilix.PDF;

namespace Mirilix.Core.Application.Annotations
{
	/// <summary>
	/// Gathers annotation edits on a document into one transaction: Begin opens it, End commits it
	/// and Cancel drops it.
	/// </summary>
	public interface IBatchAnnotationManager
	{
		void Begin(Document pDoc, string pTransaction);

		void End(Document pDoc);

		void Cancel(Document pDoc);
	}
}
