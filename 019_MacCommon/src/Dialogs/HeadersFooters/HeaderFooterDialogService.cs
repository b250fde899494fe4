/*
 * Implements the header/footer dialog service on macOS by mapping each request to an AppKit
 * presentation. Yes/no and message prompts go through the application core's alert helpers. Input,
 * page number, date, Bates number and insert-item requests each construct their dialog and run it
 * modally. The injected manager goes to the page number, date and Bates dialogs. Callers get
 * results only through the delegates they pass in, since every method returns void.
 */
using System;

using CoreGraphics;
using AppKit;
using Foundation;

using Mac.Common.Application;

using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModel;

using PlatformCommon;
using PlatformCommon.HeaderFooter;
using Mirilix.Apple.Resources;

namespace Mac.Common.Dialogs.HeadersFooters
{
	public class HeaderFooterDialogService : IHeaderFooterDialogService
	{
		public HeaderFooterDialogService(IHeaderFooterManager pManager)
		{
			this.Manager = pManager;
		}

		public IHeaderFooterManager Manager { get; private set; }

		#region IHeaderFooterDialogService Implementation

		public void PresentYesNoDialog(string pTitle, string pQuestion, Action pYesAction)
		{
			// pYesAction is handed to the core alert helper, which decides when to invoke it.
			AApplicationMac.Core.PresentAlertViewYesNo(pTitle, pQuestion, pYesAction);
		}

		public void PresentMessageDialog(string pTitle, string pMessage)
		{
			AApplicationMac.Core.PresentAlertView(pTitle, pMessage, Mirilix.Apple.Resources.Resources.StrOk);
		}

		public void PresentInputDialog(string pTitle, Action<string> pCompletionAction, string pInputText)
		{
			// The entered text reaches the caller only through pCompletionAction, which is given
			// to the dialog.
			var inputDialog = new InputDialog(pTitle, pCompletionAction, pInputText);
			inputDialog.RunModal();
		}

		public void PresentPageNumberDialog(Action<string> pCompletion)
		{
            var pageDialog = new PageNumberDialog(Mirilix.Apple.Resources.Resources.StrPageNumberFormat, Manager, pCompletion);

			pageDialog.RunModal();
		}

		public void PresentDateDialog(Action<string> pCompletion)
		{
            var dateDialog = new DateDialog(Mirilix.Apple.Resources.Resources.StrDateFormat, Manager, pCompletion);
			
            dateDialog.RunModal();
		}

		public void PresentBatesNumberDialog(Action<string> pCompletion)
		{
			var batesNumberDialog = new BatesNumberDialog(Mirilix.Apple.Resources.Resources.StrBatesNumberFormat, Manager, pCompletion);
			
            batesNumberDialog.RunModal();
		}

		public void PresentSelectItemToInsertDialog(Func<string, string> pPreview, Action<string> pCompletion)
		{
			// pPreview is passed through unchanged to the dialog together with the completion
			// delegate.
			var itemToInsertDialog = new SelectItemToInsertDialog(Mirilix.Apple.Resources.Resources.StrSelectItemToInsert, pPreview, pCompletion);
			
            itemToInsertDialog.RunModal();			
		}
		#endregion
    }
}
