/*
 * A panel for editing a hyperlink's action, with an ActionView laid out between the title and the
 * buttons. When the view asks for a rectangle, this panel closes and input switches to rectangle
 * picking. When picking completes, a fresh panel opens with the same completion handler. OK builds
 * the action from the view and hands it to the handler only if building succeeds.
 */
using System;

using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Annots;
using Mirilix.Framework.Views;

using AppKit;
using Foundation;

using Mirilix.Core.Framework.DocumentView;

using Mac.Common.Application;
using PlatformCommon;
using Mirilix.Apple.Resources;

using MacUIControls;

namespace Mac.Common
{
	public class HyperlinkEditActionDialog : BBPanel
	{
		public HyperlinkEditActionDialog (Document pDocument, AAction pAction, HandlerAAction pCompletion) : base (Resources.StrEditHyperlinkAction)
		{
			Document = pDocument;
			CompletionHandler = pCompletion;

			this.ActionView = new ActionView (pAction, pDocument);
			// Wired before the panel is shown so the view's rectangle button can start the picking
			// flow below.
			this.ActionView.OnGetRectangle += new Handler (HandleOnGetRectangle);

			ContentView.AddSubview (this.ActionView);
			this.ContentView.ApplyEqualWidthConstraint (ActionView, ContentView);
			LayoutViewBelowTitle (ActionView);
			LayoutViewAboveButtons (ActionView);
		}

		public HandlerAAction CompletionHandler { get; private set; } // can be null
		public Document Document{ get; private set; }

		public ActionView ActionView { get; private set; }

		protected override bool HasCancelButton
		{
			get {
				return true;
			}
		}

		protected override int Height
		{
			get {
				return 250;
			}
		}

		protected override int Width
		{
			get
			{
				return 700;
			}
		}

		public void SetRectangle (BBRectangleF pRect, Page pPage)
		{
			this.ActionView.SetRectangle (pRect, pPage);
		}

		void HandleOnGetRectangle ()
		{
			// The interaction is switched first, and CurrentInteraction is then read back and cast
			// to the rectangle picker.
			AApplicationMac.Core.InputManager.SetCurrentInteraction ("GetRectangle");
			GetPDFRectangle rectangler = AApplicationMac.Core.InputManager.CurrentInteraction as GetPDFRectangle;

			// Captured now because picking may move focus to another document, and the completion
			// switches back to this one.
			var activeDocContext = AApplicationMac.Core.ActiveDocumentContext;

			rectangler.SetCompletion (delegate(BBRectangleF pRectangle, Page pPage) {
				var continueModal = new HyperlinkEditActionDialog (Document, null, CompletionHandler);
				var canSetRectangle = true;

				if (pPage.Document.Equals (Document) == false) // at this point we should always have a valid document since it either existed at the beginning of this function, or we clicked setup on the links page.
				{
					// Links are refused when either side is new (unsaved). The replacement panel
					// still opens, just without a rectangle.
					if (pPage.Document.IsNew || Document.IsNew)
					{
						string errorMessage = null;

						if (Document.IsNew) {
							errorMessage = Resources.ErrMsgCannotSetLinkFromNewDoc + "\n" + Resources.ErrMsgSaveDocumentFirst;
						} else {
							errorMessage = Resources.ErrMsgCannotSetLinkToNewDoc + "\n" + Resources.ErrMsgSaveDocumentFirst;
						}

						NSAlert.WithMessage(Resources.StrError, Resources.StrOk, null, null, errorMessage).RunModal();
						canSetRectangle = false;
					}
				}

				if (canSetRectangle) {
					continueModal.SetRectangle (pRectangle, pPage);
				}
				AApplicationMac.Core.InputManager.SetCurrentInteraction ("AddLink");

				if (activeDocContext != AApplicationMac.Core.ActiveDocumentContext) {
					AApplicationMac.Core.ActivateDocument(activeDocContext.Document, true);
				}

				continueModal.RunModal ();
			});

			// This panel closes right away, and the completion opens a new panel instead of
			// reusing this one.
			Close ();
		}

		public override void OkPressed ()
		{
			AAction action = this.ActionView.CreateAction ();

			// A null action keeps the panel open and shows the view's error message instead of
			// calling the handler.
			if (action != null) {
				base.OkPressed ();
				if (CompletionHandler != null) {
					this.CompletionHandler(action);
				}
			} else {
				NSAlert.WithMessage (Resources.StrError, Resources.StrOk, null, null, ActionView.ErrorMsg).RunModal ();
			}
		}
	}
}
