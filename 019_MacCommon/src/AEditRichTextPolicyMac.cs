/*
 * Creates the Mac text input view for rich-text editing from a given frame and places it as a
 * subview of the active document's canvas view. For form fields it styles the view with a
 * one-point black layer border and a white background.
 */
using System;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using Mirilix.Core.Framework.DocumentView;
using AppKit;
using ValviDor.Model.Core;
using PlatformCommon;
using PlatformCommon.Input;
using Mac.Common.Application;
using Mac.Common.Windows.View;
using Quartz;

namespace Mac.Common
{
	public class AEditRichTextPolicyMac : IAEditRichTextPolicy
	{
		/// <summary>
		/// Holds the interaction weakly, so this policy does not keep it alive.
		/// </summary>
		private WeakReference<AEditRichText> m_oInteraction;

		public AEditRichTextPolicyMac(AEditRichText pInteraction)
		{
			m_oInteraction = new WeakReference<AEditRichText>(pInteraction);
		}

		public ITextInputView CreateTextInputView(BBRectangleF pFrame, AEditRichText pInteraction)
		{
			return new MacTextInputView(pFrame.ToRect(), pInteraction);
		}

		public void AddTextInputView(ITextInputView pView)
		{
			// The casts require the active canvas to be a DocumentCanvas whose DocumentCanvasView
			// is an NSView.
			var dc = AApplicationMac.Core.ActiveDocumentContext;
			((dc.DocumentCanvas as DocumentCanvas).DocumentCanvasView as NSView).AddSubview(pView as NSView);
		}

		public void SetupViewForForms(ITextInputView pView)
		{
			var view = pView as MacTextInputView;
			view.Layer.BorderWidth = 1;
			view.Layer.BorderColor = NSColor.Black.CGColor;
			view.SetBackgroundColor(NSColor.White);
		}
	}
}
