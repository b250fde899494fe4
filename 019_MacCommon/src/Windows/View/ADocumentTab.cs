using System;
using AppKit;
using Foundation;
using CoreGraphics;
using Mirilix.Framework;
using Mirilix.Framework.Util;
using Mirilix.Core.Registration;
using SelleTro.Framework;
using MacUIControls;

using VeldaTix.Cocoa.Mac; using MacGraphicsUtil = VeldaTix.Cocoa.Mac.MacGraphicsUtil;

namespace Mac.Common.Windows.View
{
    /// <summary>
    /// Base for document tabs. It holds the view manager plus progress state that subclasses read
    /// when drawing.
    /// </summary>
    public class ADocumentTab : BBViewLayerBacked
	{
		protected ViewManager m_oViewManager;

		public bool IsSelected { get; set; }

		protected int Progress { get; private set; }

		protected ProgressModeEnu ProgressMode { get; private set; }

		public ViewManager ViewManager { get { return m_oViewManager; } }

		public ADocumentTab ()
		{
            
		}

		/// <summary>
		/// Sets the view manager which the document canvas owns
		/// </summary>
		/// <param name="pViewManager">P view manager.</param>
		public void SetViewManager(ViewManager pViewManager)
		{
			m_oViewManager = pViewManager;
		}

		/// <summary>
		/// The update is applied on the main thread because it changes display state and requests a
		/// redraw. This lets callers report progress from any thread.
		/// </summary>
		public void SetProgress(ProgressModeEnu pProgressMode, int pProgress)
		{
			MainThreadInvoker.ExecuteOnMainThread (() => {
				this.Progress = pProgress;
				this.ProgressMode = pProgressMode;
				this.NeedsDisplay = true;
			});
		}

		public void ResetProgress()
		{
			// Only the value is reset, and ProgressMode keeps its last setting.
			MainThreadInvoker.ExecuteOnMainThread (() => {
				this.Progress = 0;
				this.NeedsDisplay = true;
			});
		}
        
		/// <summary>
		/// Get an image representation of the tab
		/// </summary>
		/// <returns>The image.</returns>
		public virtual NSImage GetImage ()
		{
			// The base tab has no image. Subclasses override this to supply one.
			return null;
		}

		public virtual void Cleanup()
		{
		}

		/// <summary>
		/// The name the tab shows, after its icon when it has one.
		/// </summary>
		protected virtual string Title
		{
			get { return string.Empty; }
		}

		protected virtual bool HasIcon
		{
			get { return false; }
		}

		protected virtual NSImage Icon
		{
			get { return null; }
		}

		/// <summary>
		/// Draws the icon and the title; the PDF document tab draws its own.
		/// </summary>
		public override void DrawRect(CGRect dirtyRect)
		{
			BackgroundColor = IsSelected ? Constants.LIGHTEST_GREY : NSColor.Black;
			nfloat x = 5;
			if (HasIcon && Icon != null)
			{
				Icon.Draw(new CGRect(2, (int)((Bounds.Height - 18) / 2), 18, 18));
				x = 23;
			}
			var attrs = NSMutableDictionary.FromObjectAndKey(NSColor.White, NSStringAttributeKey.ForegroundColor);
			var size = TextRenderingUtilities.MeasureText(Title, attrs);
			new NSString(Title).DrawString(new CGRect(x, (Bounds.Height - size.Height) / 2, Bounds.Width - x - 5, size.Height), attrs);
		}
	}
}
