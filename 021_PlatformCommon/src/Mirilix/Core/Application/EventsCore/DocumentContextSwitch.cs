using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF.Dependencies;

namespace Mirilix.Core.Application.EventsCore
{
	/// <summary>
	/// The active document context changed; the payload carries the new context, null when the
	/// last document closed. Reached through the engine's events, GetEvent&lt;DocumentContextSwitch&gt;().
	/// </summary>
	public class DocumentContextSwitch : BBEvent<DocumentContextSwitchEventArgs>
	{
		/// <summary>
		/// Notifies the subscribers of this event, then the Dispatcher's OnDocumentContextSwitch.
		/// </summary>
		public void Raise(IDocumentContextCore pDocumentContext)
		{
			Raise(new DocumentContextSwitchEventArgs(pDocumentContext));
			Dispatcher.RaiseDocumentContextSwitch(pDocumentContext);
		}
	}
}
