using System;
using Mirilix.Core.Framework.DocumentView;

namespace Mirilix.Core.Application.EventsCore
{
	/// <summary>
	/// The payload of DocumentContextSwitch.
	/// </summary>
	public class DocumentContextSwitchEventArgs : EventArgs
	{
		public DocumentContextSwitchEventArgs(IDocumentContextCore pDocumentContext)
		{
			DocumentContext = pDocumentContext;
		}

		/// <summary>
		/// The context that became active, or null.
		/// </summary>
		public IDocumentContextCore DocumentContext { get; private set; }
	}
}
