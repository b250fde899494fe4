/*
 * A tab header view that shows one PDF document's title, a dirty asterisk, a document-type icon, a
 * progress bar and, when selected, a close button. After construction, SetDocument must run to
 * create the DocumentContext and hook document events, and Cleanup undoes that together with the
 * context-switch subscription made in the constructor. Dirty notifications are moved onto the main
 * thread; each handler only updates Dirty and requests a redraw. DrawTab then draws the progress,
 * icon, name and close box in that order. DrawCloseIcon records CloseBox, which MouseUp and
 * MouseMoved hit-test later.
 */
using System;
using AppKit;
using CoreGraphics;
using PlatformCommon;
using Foundation;
using System.IO;
using Mirilix.Framework;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Application.EventsCore;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Remote;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.PDF.Attributes.Dependencies;
using Mirilix.MacCommon.Properties;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.Dependencies;
using MacUIControls;
using Mac.Common.Application;
using Mac.Common.Dock.Properties;
using Mac.Common.Util;

namespace Mac.Common.Windows.View
{
	public class PDFDocumentTab : ADocumentTab
	{
		#region Constants
		/// <summary>
		/// Width of the strip kept free at the right edge for the close button; the filename
		/// rectangle subtracts it and the close box is centred inside it.
		/// </summary>
		const int CLOSE_BOX_OFFSET = 25;
		const int CLOSE_BOX_XOFFSET = 3;
		static readonly CGSize CloseBoxSize = new CGSize (11, 11);
		/// <summary>
		/// Used both as the icon height for vertical centring and as the filename's start offset
		/// when an icon is shown (18 + 5 margin = 23).
		/// </summary>
		const int IMAGE_OFFSET = 18;
		#endregion
		#region Members
		private DocumentContext m_oDocumentContext;
		/// <summary>
		/// Hover flag for the close button: set by MouseMoved, cleared when the close box is
		/// clicked, and read by DrawCloseIcon to fill rather than stroke the circle.
		/// </summary>
		private bool m_bMouseOverCloseButton;
		/// <summary>
		/// Kept so Cleanup can unsubscribe exactly this handler.
		/// </summary>
		BBEventToken _contextSwitchEventToken;
		#endregion
		#region Constructors
		public PDFDocumentTab ()
		{
			BackgroundColor = Constants.DARK_GREY;
			
			Frame = new CGRect (0, 0, 100, 32);

			// InVisibleRect makes AppKit track the current visible rect, so the area stays correct
			// after the initial 100x32 frame is resized.
			NSTrackingAreaOptions options = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect;

			NSTrackingArea area = new NSTrackingArea (Bounds, options, this, new NSDictionary ());

			AddTrackingArea (area);

			// A context switch can change which view manager is active, and ApplyStateStyle bolds
			// the title only for the active one, so the handler just requests a redraw.
			_contextSwitchEventToken = PDFFactory.Worker.GetEvents ().GetEvent<DocumentContextSwitch>().Subscribe(DocumentContextSwitch);
		}
		#endregion
		#region Methods

		private void DocumentContextSwitch(DocumentContextSwitchEventArgs e)
		{
			NeedsDisplay = true;
		}
		#endregion
		#region Properties
		public DocumentContext DocumentContext {
			get { return m_oDocumentContext; }
		}

		/// <summary>
		/// Throws NullReferenceException before SetDocument or after Cleanup, because the context
		/// is null then.
		/// </summary>
		public Mirilix.PDF.Document Document {
			get { return m_oDocumentContext.Document; }
		}

		public string DocumentFullFileName {
			get {
				if (Document == null)
					return String.Empty;

				return Document.FullFileName;
			}
		}

		public CoreGraphics.CGRect CloseBox { get; set; }
		/// <summary>
		/// Cached dirty flag that decides whether DrawFilename appends the asterisk.
		/// </summary>
		bool Dirty { get; set; }

		protected override string Title {
			// GetFileNameWithoutExtension strips only the last extension, e.g. "Report.v2.pdf"
			// becomes "Report.v2".
			get { return Path.GetFileNameWithoutExtension (DocumentContext.Document.FileName); }
		}
		#endregion
		#region Setup
		public void SetDocument(Mirilix.PDF.Document pDocument)
		{						
			// Depends on m_oViewManager already being set, since its DocumentCanvas hosts the new
			// context.
			m_oDocumentContext = FrameworkFactory.Worker
										.CreateDocumentContext (m_oViewManager.DocumentCanvas
															  , pDocument
															  , Mirilix.PDF.PageLayoutEnum.DoubleSpacedGap) as DocumentContext;

			// Tag links the context back to this tab; Cleanup clears it.
			m_oDocumentContext.Tag = this;
			AttachEvents();
			SetToolTip();
			// Seeds the flag from the document's current state, because the dirty events only
			// report later changes.
			Dirty = pDocument.IsDirty;
        }
		
		void SetToolTip ()
		{
			// DMS-backed documents show their remote path and others show the local file name;
			// recomputed after each save.
			if (Document.DMSDocument != null)
				ToolTip = Document.DMSDocument.RemoteFilePath;
			else
				ToolTip = Document.LocalFileName;
		}
		void AttachEvents()
		{			
			DocumentContext.Document.OnDocDirty += Document_OnDocDirty;
			DocumentContext.Document.OnDocDirtyUpdate += Document_OnDocDirtyUpdate;
			DocumentContext.Document.OnDocSaved += Document_OnDocSaved;
            // Only project document sources raise read-only changes, so other sources get no extra
            // handler.
            var projectdoc = DocumentContext.Document.DMSDocument as ProjectDocumentSource;
			if (projectdoc != null)
			{
				projectdoc.OnReadOnlyChanged += DocSource_ReadonlyChanged;
			}
		}
		
		/// <summary>
		/// Must mirror AttachEvents exactly, otherwise the document's events keep references to
		/// this tab's handlers.
		/// </summary>
		void DetachEvents()
		{
			DocumentContext.Document.OnDocDirty -= Document_OnDocDirty;
			DocumentContext.Document.OnDocDirtyUpdate -= Document_OnDocDirtyUpdate;
			DocumentContext.Document.OnDocSaved -= Document_OnDocSaved;
            var projectdoc = DocumentContext.Document.DMSDocument as ProjectDocumentSource;
			if (projectdoc != null)
			{
				projectdoc.OnReadOnlyChanged -= DocSource_ReadonlyChanged;
			}
		}

		/// <summary>
		/// Looks up the properties dock tab by key and refreshes it if present, so the read-only
		/// state shown there updates.
		/// </summary>
		private void DocSource_ReadonlyChanged()
		{
			//An update to the properties dock would be nice, but this really should be handled better via bindings
			var tab = Mirilix.Framework.Redline.Core.DockTabs["Properties"] as PropertiesTab;
			if (tab != null)
				tab.RefreshDisplay();
		}

		void Document_OnDocSaved(Mirilix.PDF.Document pDocument)
		{
			// A save clears the dirty mark.
			ProcessOnDocDirty(false, true);
			SetToolTip ();
		}

		void Document_OnDocDirtyUpdate(Mirilix.PDF.Document pDocument, bool pDirty, bool pForceRefresh)
		{
			// Dirty events can arrive off the main thread, and NeedsDisplay is AppKit state, so
			// the update is queued to the main thread.
			Mirilix.Framework.Util.MainThreadInvoker.ExecuteOnMainThread(()=> ProcessOnDocDirty(pDirty, pForceRefresh));
		}

		void Document_OnDocDirty(Mirilix.PDF.Document pDocument)
		{
			Mirilix.Framework.Util.MainThreadInvoker.ExecuteOnMainThread(()=> ProcessOnDocDirty(true, false));
		}

		internal void ProcessOnDocDirty(bool pDirty, bool pForceRefresh)
	    {
			// Studio documents ignore dirty changes, so Dirty keeps the value set in SetDocument.
			if (IsStudioDocument)
				return;
				
			Dirty = pDirty;
			NeedsDisplay = true;
		}
		
		bool IsStudioDocument {
			get {
				return Document.RemoteDocument is StudioRemoteDocument;
			}
		}
		
		bool IsProjectDocument			
		{
			get {
				return Document.DMSDocument is ProjectDocumentSource;
			}
		}

		bool IsStampDocument
		{
			get { return Document.IsStamp; }
		}
		#endregion
		#region AppKit Events
		public override void MouseUp (NSEvent theEvent)
		{
			// Activates the owning view manager first so the close or selection below acts within
			// the right pane.
			AApplicationMac.Core.DocumentViewManager.DoActivate (ViewManager);
			base.MouseUp (theEvent);

			Window.MakeFirstResponder(this);
			// A null view converts from window coordinates into this view's coordinates.
			var oPointInView = ConvertPointFromView(theEvent.LocationInWindow, null);
			
			// The close box is hit-tested only on a selected tab, matching DrawCloseIcon, which
			// draws and records CloseBox only when selected.
			if (IsSelected) 
			{
				if (CloseBox.Contains (oPointInView)) 
				{
					m_bMouseOverCloseButton = false;
					NeedsDisplay = true;
					AApplicationMac.Core.DocumentViewManager.Close (this);
					return;
				}
			}			
			// A click outside the close box is handled as a selection.
			AApplicationMac.Core.ActiveViewManager.PostProcessMouseDown (this);
		}

		public override void OtherMouseUp (NSEvent theEvent)
		{
			AApplicationMac.Core.DocumentViewManager.DoActivate (ViewManager);
			base.OtherMouseUp (theEvent);
			
			Window.MakeFirstResponder(this);
			// A middle or other-button click closes the tab wherever it lands.
			AApplicationMac.Core.DocumentViewManager.Close (this);
		}

		public override void DrawRect (CGRect dirtyRect)
		{
			DrawTab (Bounds);
		}

		void DrawTab (CGRect pBounds)
		{
			// Drawing errors are reported and swallowed, so a failure leaves the tab partly drawn
			// instead of propagating out of DrawRect.
			try {
				var fileName = InitializeDrawing (out NSMutableDictionary attrs);
		
				// Progress is filled first so the icon and text are drawn on top of the bar.
				DrawProgress ();

				ApplyStateStyle (attrs);
				DrawIcon (pBounds);
				DrawFilename (pBounds, attrs, fileName);
				DrawCloseIcon	(pBounds);
			}
            catch (Exception oExcept)
            {
				Mirilix.PDF.Util.PDFUtil.Report.Err(oExcept);
            }
		}

		private void DrawProgress ()
		{
			// Progress is a percentage; e.g. a 200-wide frame at 40 gives an 80-wide bar from the
			// left edge. A mode with no case keeps the context's existing fill colour.
			if (Progress > 0) {
				CGContext gc = NSGraphicsContext.CurrentContext.GraphicsPort;

				switch (ProgressMode) {
					case ProgressModeEnu.Determinate:
						gc.SetFillColor (new CGColor (112 / 255f, 185 / 255f, 38 / 255f));
						break;
					case ProgressModeEnu.Indeterminate:
						gc.SetFillColor (new CGColor (78 / 255f, 138 / 255f, 190 / 255f));
						break;
					case ProgressModeEnu.IndeterminateError:
						gc.SetFillColor(NSColor.Red.CGColor);
						break;
					case ProgressModeEnu.Success:
						gc.SetFillColor (new CGColor (112 / 255f, 185 / 255f, 38 / 255f));
						break;
				}

				var rect = new CGRect (0, 0, Frame.Width * Progress / 100f, Frame.Height);
				gc.FillRect (rect);
			}
		}

		void DrawFilename (CGRect pBounds, NSMutableDictionary attrs, NSString fileName)
		{
			const int margin  = 5;
			// The measured size centres the text vertically and positions the asterisk.
			var fileNameRect = TextRenderingUtilities.MeasureText ((string)fileName, attrs);
			
			var pBeginX = HasIcon ?  IMAGE_OFFSET + margin : margin;
			
			// For a 200-wide tab with an icon the text gets 200 - 25 - 23 = 152 points; longer
			// names are truncated in the middle by the paragraph style.
			var rect =  new CGRect (pBeginX, (pBounds.Height - fileNameRect.Height) / 2, pBounds.Width - CLOSE_BOX_OFFSET - pBeginX, fileNameRect.Height);
			fileName.DrawString (rect, attrs);

			if (Dirty) 
			{
				const int offset = 3;
				NSString s = new NSString ("*");
				// The asterisk sits 3 points after the text, e.g. left 23 + width 60 + 3 = 86, or
				// at the rect's right edge when the name was truncated.
				var newX = (fileNameRect.Width > rect.Width) ? rect.Right : (fileNameRect.Width + rect.Left + offset);

				s.DrawString (new CGRect (newX, (pBounds.Height - fileNameRect.Height) / 2, 10, fileNameRect.Height), attrs);
			}
		}

		void DrawIcon (CGRect pBounds)
		{
			if (IsProjectDocument)
			{
				var icon = CommonUtilities.GetProjectDocumentStatusIcon(Document);
				if (icon != null)
				{
					// The 18x18 icon is centred vertically; in a 32-high tab, y = (32 - 18) / 2 =
					// 7.
					icon.Draw(new CGRect(2, (int)((pBounds.Height - IMAGE_OFFSET) / 2), 18, 18));
				}
			}
			else if (IsStudioDocument)
			{
				var icon = ImageUtilities.GetImage(ResourcesMac.Studio);
				if (icon != null)
				{
					icon.Draw(new CGRect(2, (int)((pBounds.Height - IMAGE_OFFSET) / 2), 18, 18));
				}
			}
			else if (IsStampDocument)
			{
				var icon = ImageUtilities.GetImage(ResourcesMac.StampDocTabIcon);
				if (icon != null)
				{
					icon.Draw(new CGRect(2, (int)((pBounds.Height - IMAGE_OFFSET) / 2), 18, 18));
				}
			}
		}

		protected override bool HasIcon 
		{
			get {
				// DrawIcon tests the same three cases in the order project, studio, stamp, so the
				// first match wins.
				return IsStudioDocument || IsProjectDocument || IsStampDocument;
			}
		}

		void DrawCloseIcon (CGRect pBounds)
		{
			if (!IsSelected)
				return;
			
			NSColor.White.SetStroke ();
			var gc = NSGraphicsContext.CurrentContext.GraphicsPort;
			
			// For a 200x32 tab: x = 200 - 25 + (25 - 11) / 2 = 182, y = (32 - 11) / 2 = 10.5, an
			// 11x11 box.
			CloseBox = new CGRect (pBounds.Width    - CLOSE_BOX_OFFSET    + ((float) CLOSE_BOX_OFFSET- CloseBoxSize.Width) / 2, 
									    (pBounds.Height - CloseBoxSize.Height) / 2, CloseBoxSize.Width, CloseBoxSize.Height);
			
			if (m_bMouseOverCloseButton) {
				Constants.JUICY_BLUE.SetFill ();
				gc.FillEllipseInRect (CloseBox);
			} else {
				gc.StrokeEllipseInRect (CloseBox);
			}
			
			// The corners are inset by 3, so the cross is the two diagonals of a 5x5 square inside
			// the circle.
			var pt1 = new CGPoint (CloseBox.X 	+ 3, 
								   CloseBox.Y 	+ 3);
			
			var pt2 = new CGPoint (CloseBox.Right - 3,
			                       CloseBox.Y 	+ 3);
			
			var pt3 = new CGPoint (CloseBox.X + 3, 
			                       CloseBox.Bottom - 3);
			
			var pt4 = new CGPoint (CloseBox.Right - 3,
								   CloseBox.Bottom- 3);
			
			gc.MoveTo (pt1.X, pt1.Y);
			gc.AddLineToPoint (pt4.X, pt4.Y);
			gc.MoveTo (pt2.X, pt2.Y);
			gc.AddLineToPoint (pt3.X, pt3.Y);
			gc.StrokePath ();
		}

		void ApplyStateStyle (NSMutableDictionary attrs)
		{
			if (IsSelected) 
			{
				BackgroundColor = Constants.LIGHTEST_GREY;
				
				var boldFont = NSFont.BoldSystemFontOfSize (NSFont.SystemFontSize);
				
				// The bold title marks the selected tab in the active pane only; selected tabs in
				// other panes keep the regular weight.
				if (m_oViewManager == AApplicationMac.Core.DocumentViewManager.ActiveViewManager) 
				{
					attrs.Add (NSStringAttributeKey.Font, boldFont);
				}
			}
			else
				BackgroundColor = NSColor.Black;

		}

		NSString InitializeDrawing (out NSMutableDictionary attrs)
		{
			var fileName = new NSString (Title);
			// Fresh attributes on every draw: white text with middle truncation, to which
			// ApplyStateStyle may add a bold font.
			attrs = NSMutableDictionary.FromObjectAndKey (NSColor.White, NSStringAttributeKey.ForegroundColor);

			var paragraphStyle = new NSMutableParagraphStyle ();
			paragraphStyle.LineBreakMode = NSLineBreakMode.TruncatingMiddle;
			attrs.Add (NSStringAttributeKey.ParagraphStyle, paragraphStyle);
			return fileName;
		}
		#endregion
		#region Conveniences
		public override void MouseMoved (NSEvent theEvent)
		{
			var pPointInView = ConvertPointFromView (theEvent.LocationInWindow, null);
			
			var wasSelected = m_bMouseOverCloseButton;
			
			// Redraws only when the hover state flips, avoiding a repaint on every mouse move.
			m_bMouseOverCloseButton = CloseBox.Contains (pPointInView);
			
			if (wasSelected != m_bMouseOverCloseButton) 
				NeedsDisplay = true;
		}
		#endregion
		#region Context Menu		
		public override NSMenu MenuForEvent (NSEvent theEvent)
		{
			AApplicationMac.Core.DocumentViewManager.DoActivate (ViewManager);
			// A right-click on an unselected tab selects it first, so the context menu applies to
			// this document.
			if (!IsSelected)
			{
				AApplicationMac.Core.ActiveViewManager.PostProcessMouseDown(this);
			}
			return (AApplicationMac.Core.MenuManager.CreateDocumentTabContextMenu() as NativeMenu).Menu;
		}
		#endregion
		#region Cleanup
		public override void Cleanup ()
		{
			// Order matters: DetachEvents still needs the context, so the context is cleared last.
			// Afterwards Document and Title throw.
			PDFFactory.Worker.GetEvents().GetEvent<DocumentContextSwitch>().Unsubscribe(_contextSwitchEventToken);
			DetachEvents();
			m_oDocumentContext.Tag = null;
			m_oDocumentContext = null;
		}
		#endregion
		#region Drag/Drop
		public override void MouseDragged (NSEvent theEvent)
		{
			// A drag activates and selects the tab before the view manager takes over the header
			// drag.
			AApplicationMac.Core.DocumentViewManager.DoActivate (ViewManager);
			base.MouseDragged (theEvent);

			Window.MakeFirstResponder (this);
			AApplicationMac.Core.ActiveViewManager.PostProcessMouseDown (this);
			AApplicationMac.Core.DocumentViewManager.HeaderDragged (this, theEvent);
		}
		#endregion

		public override NSImage GetImage ()
		{
			// Renders the tab into an offscreen image. A light grey fill is painted first because
			// the view's background is not part of this offscreen drawing, and finally releases
			// focus even if drawing throws.
			var img = new NSImage (Bounds.Size);
			try {
				img.LockFocus ();
				var gc = NSGraphicsContext.CurrentContext.GraphicsPort;
				gc.SetFillColor (Constants.LIGHTEST_GREY.CGColor);
				gc.FillRect (Bounds);

				DrawTab (this.Bounds);
			} finally {
				img.UnlockFocus ();
			}

			return img;
		}
	}
}
