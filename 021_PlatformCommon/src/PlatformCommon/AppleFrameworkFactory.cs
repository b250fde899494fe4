using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF;

namespace PlatformCommon
{
	/// <summary>
	/// Platforms supply the document context; all Apple platforms share one command manager type.
	/// </summary>
	public abstract class AppleFrameworkFactory : Mirilix.Core.Framework.Dependencies.IFrameworkFactory
	{
		public abstract IDocumentContextCore CreateDocumentContext(IDocumentCanvasCore pDocumentCanvas, Document pDocument, PageLayoutEnum pDefaultPageLayout);
		
		/// <summary>
		/// Apple platforms drag and drop through their views, so there is no shared provider.
		/// </summary>
		public Mirilix.Core.Framework.DragDrop.IDragDropProvider GetDragDropProvider ()
		{
			return null;
		}

		public Mirilix.Core.Framework.ICommandManager CreateCommandManager ()
		{
			// Returns a new manager on each call.
			return new AppleCommandManager ();
		}
	}
}
