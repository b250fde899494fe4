/*
 * Shows one session document as a row with a name, a delete button and a green progress bar drawn
 * from the left while the document transfers. It listens to the document info for progress and
 * transfer-name changes, and to the delete command's CanExecuteChanged to show or hide the button.
 * UnhookEvents, also called from Dispose, detaches both handlers.
 */
using System;
using Foundation;
using CoreGraphics;
using AppKit;
using System.ComponentModel;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Util;
using Mirilix.Studio.Client.SDK.Sessions;
using Mac.Common;

namespace Mac.Common
{
    public class DocumentCell : ImageLabelButtonCell
	{
        public DocumentCell(StudioSessionDocument pDocument, StudioSessionViewModel pViewModel ) : base(Mirilix.MacCommon.Properties.ResourcesMac.EditDelete, Resources.Delete )
		{
            Viewmodel = pViewModel;
	        Document = pDocument;
            ImageView.Image = ImageUtilities.GetImage(Mirilix.MacCommon.Properties.ResourcesMac.FileAccessRecentsIcon);
            SetDocumentName();
	        Document.Info.PropertyChanged += HandlePropertyChanged;
            Viewmodel.DeleteDocumentCommand.CanExecuteChanged += Viewmodel_DeleteDocumentCommand_CanExecuteChanged;
            // Sets the initial visibility; the CanExecuteChanged handler refreshes it later with
            // the same null-parameter check.
            ButtonCanBeShown = Viewmodel.DeleteDocumentCommand.CanExecute( null );
		}

		public StudioSessionViewModel Viewmodel { get; private set; }

		public StudioSessionDocument Document { get; private set; }

		public float PercentProgress { get; private set; }

		void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
            // Both branches touch the view, so the work is posted to the main thread in case the
            // info raises changes elsewhere.
            MainThreadInvoker.ExecuteOnMainThread(() => {
				switch (e.PropertyName) {
					case "TransferProgress":
						PercentProgress = Document.Info.TransferProgress;
						NeedsDisplay = true;
						break;
					case "TransferName":
						SetDocumentName();
						break;
					default:
						break;
				}
			});
		}

		private void SetDocumentName()
		{
            // While a transfer name is set, the label becomes the document name, " - " and that
            // transfer name, in grey; an empty transfer name restores the plain name in white.
            var formatAddon = String.Empty;
            var color = NSColor.White;

            if (!String.IsNullOrEmpty(Document.Info.TransferName))
            {
                formatAddon = " - " + Document.Info.TransferName;
                color = NSColor.Gray;
            }

            NameView.TextColor = color;
            NameView.StringValue = Document.Id.name + formatAddon;
		}

        public override void DrawRect(CGRect dirtyRect)
        {
            CGContext context = NSGraphicsContext.CurrentContext.GraphicsPort;
            context.SetFillColor(NSColor.Green.CGColor);
            // The bar width is the frame width times PercentProgress, e.g. 200 × 0.25 = 50 points,
            // so a progress of zero draws nothing visible.
            var rect = new CGRect(0, 0, Frame.Width * PercentProgress, Frame.Height);
            context.FillRect(rect);
        }

        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );
            UnhookEvents();
        }

        public void UnhookEvents()
        {
            Document.Info.PropertyChanged -= HandlePropertyChanged;
            Viewmodel.DeleteDocumentCommand.CanExecuteChanged -= Viewmodel_DeleteDocumentCommand_CanExecuteChanged;
        }

        public override string IDWidthConstraint { get { return String.Empty; } }

        protected override void Button_Activated( object sender, EventArgs e )
        {
            // Deletion targets this cell's document, while the visibility check passes null.
            Viewmodel.DeleteDocumentCommand.Execute( Document );
        }

        void Viewmodel_DeleteDocumentCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            ButtonCanBeShown = Viewmodel.DeleteDocumentCommand.CanExecute( null );
        }
	}
}
