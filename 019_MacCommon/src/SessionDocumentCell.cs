/*
 * Shows one shared document: a PDF icon, the document name with any transfer name appended, and a
 * green progress bar drawn from the transfer progress. The hover button deletes the document, and
 * whether it may appear follows the delete command's CanExecute. Changes to the document info are
 * applied on the main thread, and UnhookEvents, also called from Dispose, removes both
 * subscriptions.
 */
using System;
using AppKit;
using Mirilix.Framework.Util;
using Mirilix.MacCommon.Properties;
using Mirilix.Studio.Client.SDK.Sessions;
using CoreGraphics;
using Foundation;
using Mirilix.Core.Application.ViewModels.Studio;
using ElriLio.UIControls;
using AppleResources = Mirilix.Apple.Resources.Resources;

namespace Mac.Common
{
	public class SessionDocumentCell : ImageDoubleLabelButtonCell
	{
		private StudioSessionViewModel _viewModel;
		public StudioSessionDocument Document {get;}
		private readonly ThemedIcon _iconPdfFile = new ThemedIcon (ResourcesMac.IconPDFFile_Dark, ResourcesMac.IconPDFFile_Light);
		public float PercentProgress { get; private set; }
		
		#region constructor
		/// <summary>
		/// This cell is displayed next to a document view showing the document name on the view and
		/// will have a button displayed when moused over that will delete the doc
		/// </summary>
		public SessionDocumentCell(StudioSessionDocument pDocument, StudioSessionViewModel pViewModel) 
			: base (new ThemedIcon (ResourcesMac.EditDeleteDark, ResourcesMac.EditDeleteLight).GetImagePath (), AppleResources.Delete)
		{
			_viewModel = pViewModel;
			Document = pDocument;
			ImageView.Image = ImageUtilities.GetImage(_iconPdfFile.GetImagePath ());
			// The PDF icon replaces the image set by the base constructor, and the name label is
			// filled before any change events arrive.
			SetDocumentName ();
			
			Document.Info.PropertyChanged += OnPropertyChanged;
			_viewModel.DeleteDocumentCommand.CanExecuteChanged += OnDeleteDocumentCanExecuteChanged;
			// CanExecute is asked with null rather than with this document.
			ButtonCanBeShown = _viewModel.DeleteDocumentCommand.CanExecute(null);
		}
		#endregion

		private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			MainThreadInvoker.ExecuteOnMainThread(() => 
			{
				switch (e.PropertyName)
				{
					// Only these two property names are handled; all other property changes are
					// ignored.
					case "TransferProgress":
						// DrawRect multiplies this value by the frame width, so it acts as a
						// fraction: 0.25 on a 200-point cell fills 50 points.
						PercentProgress = (float)Document.Info.TransferProgress;
						NeedsDisplay = true;
						break;
					case "TransferName":
						SetDocumentName();
						break;
				}
			},
			false);
		}

		private void SetDocumentName()
		{
			string titleAppend = string.Empty;
			if (!string.IsNullOrEmpty (Document.Info.TransferName))
			{
				titleAppend = " - " + Document.Info.TransferName;
			}
			// A document named "Report" with transfer name "upload" reads "Report - upload"; with
			// no transfer name, only the document name appears.
			LeftView.StringValue = $"{Document.Id.name}{titleAppend}";
		}

		public override void DrawRect (CGRect dirtyRect)
		{
			var g = NSGraphicsContext.CurrentContext.GraphicsPort;
			g.SetFillColor (DefaultColors.Singleton.Green.CGColor);
			
			// The bar always starts at the left origin, spans the full height and grows only in
			// width.
			var progressRect = new CGRect (0, 0, Frame.Width * PercentProgress, Frame.Height);
			g.FillRect (progressRect);
		}
		
		public void OnColorThemeChanged ()
		{
			ImageView.Image = ImageUtilities.GetImage (_iconPdfFile.GetImagePath ());
		}

		protected override void Dispose (bool disposing)
		{
			UnhookEvents ();
			base.Dispose (disposing);
		}

		public void UnhookEvents ()
		{
			Document.Info.PropertyChanged -= OnPropertyChanged;
			_viewModel.DeleteDocumentCommand.CanExecuteChanged -= OnDeleteDocumentCanExecuteChanged;
		}
		
		protected override string RightWidth {get {return "";}}

		protected override void Button_Activated (object sender, EventArgs e)
		{
			// The delete command receives the document itself, unlike CanExecute, which receives
			// null.
			_viewModel.DeleteDocumentCommand.Execute(Document);
		}

		void OnDeleteDocumentCanExecuteChanged (object sender, EventArgs e)
		{
			// Updates on each change event; the constructor sets the initial state.
			ButtonCanBeShown = _viewModel.DeleteDocumentCommand.CanExecute(null);
		}
	}
}
