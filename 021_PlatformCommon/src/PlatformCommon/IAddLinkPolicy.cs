/*
 * Link policy: it opens the action dialog for a document, optionally with an existing action, and
 * hands the resulting action to a completion callback, or takes a hyperlink from the selected
 * text.
 */
using Mirilix.PDF.Annotations;
using Mirilix.PDF;
using Mirilix.PDF.Actions;

namespace PlatformCommon
{
	public interface IAddLinkPolicy
	{
		void LaunchActionDialog(Document pDoc, HandlerAAction pCompletion);
		void LaunchActionDialog (Document pDoc, HandlerAAction pCompletion, AAction pAction);
		void GetHyperlinkFromSelectedText();
	}
}
