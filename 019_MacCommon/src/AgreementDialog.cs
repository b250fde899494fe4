/*
 * Builds an abstract panel that shows an agreement text file read-only, with Accept and Decline
 * buttons whose handling is left to a subclass. The constructor stores the file path and the
 * accept callback, centers the panel and loads the file into a scrolling text view. The base panel
 * gets its buttons through the Buttons override, which creates them once and points their actions
 * at the exported Accept and Decline selectors on this instance.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AppKit;
using Mirilix.Apple.Resources;
using Foundation;
using MacUIControls;
using CoreGraphics;
using ObjCRuntime;

namespace Mac.Common
{
	public abstract class AgreementDialog : BBPanel
	{
		/// <summary>
		/// Run by subclasses after acceptance. It may be null, as when the EULA command only
		/// displays the agreement.
		/// </summary>
		protected Func<Task> _agreementCallback;
		protected string _agreementFilePath;

		protected AgreementDialog(string pTitle, string pAgreementFilePath, Func<Task> pAcceptCallback) : base(pTitle) 
		{
			_agreementCallback = pAcceptCallback;
			_agreementFilePath = pAgreementFilePath;
			Center();
			CreateScrollView();
		}

		public NSButton AcceptButton { get; protected set; }
		public NSButton DeclineButton { get; protected set; }
		public NSTextView Agreement { get; protected set; }

		[Export("Accept")]
		public abstract void AcceptAgreement();

		[Export("Decline")]
		public abstract void DeclineAgreement();

		private void CreateScrollView()
		{
			// This frame is only a starting size. Autoresizing translation is off, so the fill
			// constraint at the end sets the final layout: 10 points in from the content view,
			// with 40 at the bottom.
			var agreementScrollView = new NSScrollView(new CGRect(ContentView.Frame.X, ContentView.Frame.Y, ContentView.Frame.Width, ContentView.Frame.Height - 150));
			var scrollViewSize = agreementScrollView.ContentSize;
			agreementScrollView.BorderType = NSBorderType.NoBorder;
			agreementScrollView.HasVerticalScroller = true;
			agreementScrollView.HasHorizontalScroller = false;
			agreementScrollView.TranslatesAutoresizingMaskIntoConstraints = false;
			agreementScrollView.HasVerticalScroller = true;
			agreementScrollView.BackgroundColor = NSColor.Clear;

			var agreementFile = NSData.FromFile(_agreementFilePath);

			// The text view wraps at the scroll view's width and grows vertically without limit,
			// so long text scrolls. MinSize keeps short text filling the visible height.
			Agreement = new NSTextView(new CGRect(0, 0, scrollViewSize.Width, scrollViewSize.Height));
			Agreement.Value = agreementFile.ToString();
			Agreement.TextColor = NSColor.Black;
			Agreement.BackgroundColor = NSColor.Clear;
			Agreement.MinSize = new CGSize(0, scrollViewSize.Height);
			Agreement.MaxSize = new CGSize(float.MaxValue, float.MaxValue);
			Agreement.VerticallyResizable = true;
			Agreement.HorizontallyResizable = false;
			Agreement.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			Agreement.TextContainer.ContainerSize = new CGSize(scrollViewSize.Width, float.MaxValue);
			Agreement.TextContainer.WidthTracksTextView = true;
			Agreement.Editable = false;
			agreementScrollView.DocumentView = Agreement;
			ContentView.AddSubview(agreementScrollView);
			MakeFirstResponder(Agreement);
			ConstraintUtilities.ApplyFillConstraint(ContentView, agreementScrollView, padding: 10, bottomPadding: 40);
		}

		protected override List<NSButton> Buttons 
		{ 
			get
			{
				// Buttons are created on the first read and reused after that. Each read returns a
				// new list holding Accept, then Decline.
				CreateAcceptDecline();

				var buttons = new List<NSButton>();
				buttons.Add(AcceptButton);
				buttons.Add(DeclineButton);
				return buttons;
			}
		}

		private void CreateAcceptDecline()
		{
			if(AcceptButton == null)
			{
				AcceptButton = new NSButton();
				AcceptButton.Title = Resources.StrAccept;
				AcceptButton.TranslatesAutoresizingMaskIntoConstraints = false;
				AcceptButton.BezelStyle = NSBezelStyle.Rounded;
				// The selector matches the Export name on AcceptAgreement, so a click runs the
				// subclass override on this panel.
				AcceptButton.Action = new Selector("Accept");
				AcceptButton.Target = this;
			}
			if(DeclineButton == null)
			{
				DeclineButton = new NSButton();
				DeclineButton.Title = Resources.StrDecline;
				DeclineButton.TranslatesAutoresizingMaskIntoConstraints = false;
				DeclineButton.BezelStyle = NSBezelStyle.Rounded;
				DeclineButton.Action = new Selector("Decline");
				DeclineButton.Target = this;
			}
		}
	}
}
