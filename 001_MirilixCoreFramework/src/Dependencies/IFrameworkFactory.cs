using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Framework.DragDrop;
using Mirilix.PDF;

namespace Mirilix.Core.Framework.Dependencies
{
	/// <summary>
	/// Factory class for generating objects essential to Core.Framework's
	/// operation.
	/// </summary>
	public interface IFrameworkFactory
	{
		/// <summary>
		/// Builds the view context that binds a canvas to a document.
		/// </summary>
		IDocumentContextCore CreateDocumentContext( IDocumentCanvasCore pDocumentCanvas, Document pDocument, PageLayoutEnum pDefaultPageLayout );
		/// <summary>
		/// Supplies the platform drag-and-drop implementation.
		/// </summary>
		IDragDropProvider GetDragDropProvider();
        /// <summary>
        /// Creates the manager that raises command re-query events.
        /// </summary>
        ICommandManager CreateCommandManager();
	}
}
