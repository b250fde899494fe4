using Mirilix.Core.Framework.DocumentView;

namespace PlatformCommon
{
	/// <summary>
	/// Raised with a document context whose view changed (scale, page layout), or handed one
	/// when it is about to become active.
	/// </summary>
	public delegate void HandlerDocumentContext(IDocumentContextCore pDocumentContext);
}
