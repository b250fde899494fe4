/*
 * Provides the base interaction for editing an annotation's rich text in place through a platform
 * text input view. Init records whether the text uses white, starts queuing style changes and
 * picks the interaction to return to. ShowEditor creates the view through the platform policy,
 * begins editing and subscribes to document context updates, which keep the view's frame over the
 * text area. A press outside the text area switches to the return interaction and forwards the
 * press to it. Reset and OnDocSave commit dirty text and end editing, and the two Convert methods
 * map points between screen space and rich text space.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.PDF.Fonts.RichText.Renderers;
using Mirilix.Framework.Support.Annotations.RichText;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Framework.Support;
using System.Collections.Generic;
using Mirilix.PDF.Annotations;
using Mirilix.Fonts;
using Mirilix.Framework.Views;
using Mirilix.Framework.Util;
using Mirilix.Apple.PDF;
using System.Drawing;
using Mirilix.PDF.PDFGraphics.Fonts;
using Mirilix.Framework.View.Input;
using Mirilix.PDF.Defaults;
using Mirilix.PDF.Util;
using Mirilix.PDF.Security;

namespace PlatformCommon
{
	public abstract class AEditRichText : AInteractionBase, IRichTextEditorContainer
	{
		public enum CommitModeEnu
		{
			Mouse,
			Enter,
			Tab
		}
		/// <summary>
		/// Screen margin in pixels added on every side of the text input view's frame around the
		/// text area.
		/// </summary>
		public const int TEXT_VIEW_BUFFER = 6;

		private bool m_bContainsWhiteText=false;
		protected CommitModeEnu m_eCommitMode = CommitModeEnu.Mouse;
		protected ITextInputView m_oTextInputView = null;
		protected string m_sReturnInteractionMode = null;
		private IAEditRichTextPolicy m_oPolicy = null;
		public event RichTextEditor.RichTextHandler OnResize;
		private List<RichTextStyleItem> m_oStyleQueue;

		protected AEditRichText (string pKey) : base(pKey)
		{
			if (OnResize == null)
			{
				OnResize = null;
			}

			m_bContainsWhiteText = false;

			ForceContainsOnMouseDown = false;
			m_eCommitMode = CommitModeEnu.Mouse;

		}

		//abstract

		protected abstract Annotation Annotation{ get; }
		public abstract BBRectangleF TextArea { get; }
		public abstract PDFRichText RichText { get; }
		public abstract BBColor InteriorColor { get; }
		public abstract bool CommitText();
		public abstract ARTRenderer.DisplayModeEnu DisplayMode { get; }
		public abstract ARTRenderer.WordWrapModeEnu WordWrapMode { get; }

		public override ICursor Cursor
		{
			get
			{
				// The cursor shown is the cursor of the interaction this mode returns to, not one
				// of its own.
				return AApplicationBase.Core.InputManagerInterface.GetInteraction(m_sReturnInteractionMode).Cursor;
			}
		}
		public IAEditRichTextPolicy PlatformPolicy
		{
			get
			{
				// The policy is created on first access and reused for the lifetime of this
				// interaction.
				if (m_oPolicy == null)
				{
					m_oPolicy = AApplicationBase.Core.InputManagerInterface.CreateAEditRichTextPolicy (this);
				}
				return m_oPolicy;
			}
		}
		

		public override bool ValidateSecurity (DocSecurityFlags pDocSecurityFlags)
		{
			// Missing security flags deny editing; otherwise editing follows the document's
			// comment permission.
			return pDocSecurityFlags != null ? pDocSecurityFlags.CanComment : false; 
		}
		private void m_oRichTextEditor_OnForceUnregister ()
		{
			AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
		}
		
		public override void OnDocumentContextPageSwitch (Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
		{
			AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
		}
		
		public override void OnBeforeDocumentContextSwitch (Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContextOld, Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContextNew)
		{
			AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
		}

		public override void OnDocSave (Mirilix.PDF.Document pDocument)
		{
			PDFRichText oRichText = RichText;
			// Pending edits are committed only when the edited text belongs to the document being
			// saved, but the text view's editing is ended for any save.
			if ((oRichText != null) && (oRichText.Host.Document == pDocument))
			{
				if (Dirty)
				{
					CommitText();
				}
			}
			if (m_oTextInputView != null)
			{
				m_oTextInputView.EndEditing();
			}
		}

		public override bool AllowAnnotationSelection
		{
			get
			{
				return false;
			}
		}

		public override bool DrawAnnotationSelection
		{
			get
			{
				return false;
			}
		}

		public override bool InterceptShift
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Marks edits not yet written back by CommitText; Reset and OnDocSave commit when it is
		/// set.
		/// </summary>
		public bool Dirty { get; set; }
		
		public virtual Boolean Locked
		{
			get
			{
				return false;
			}
		}

		public virtual Boolean ShowContextMenuProperties
		{
			get
			{
				return true;
			}
		}

		public virtual void ShowProperties()
		{
	
		}
		
		public virtual Boolean SupportCopy
		{
			get
			{
				return true;
			}
		}
		

		public virtual Int32 VScrollOffset
		{
			get
			{
				return 0;
			}
		}
		
		public virtual Int32 HScrollOffset
		{
			get
			{
				return 0;
			}
		}

		public void SetReturnInteractionMode(String pInteractionMode)
		{
			m_sReturnInteractionMode = pInteractionMode;
		}

		/// <summary>
		/// Expects RichText to be non-null, because it is read without a check.
		/// </summary>
		public override void Init()
		{
			base.Init();

			m_oStyleQueue = new List<RichTextStyleItem>();

			PDFRichText oRichText = RichText;
			BBColor oWhite = BBColor.White;
			m_bContainsWhiteText = false;

			// With characters present, the flag is set as soon as one character's style color
			// equals white; empty text falls back to the default color.
			if (oRichText.Count > 0)
			{
				foreach (RTChar oChar in oRichText)
				{
					if (oChar.Parent.Color == oWhite)
					{
						m_bContainsWhiteText = true;
						break;
					}
				}
			}
			else
			{
				m_bContainsWhiteText = oRichText.DefaultColor == oWhite;
			}
			
			m_sReturnInteractionMode = AApplicationBase.Core.InputManagerInterface.DefaultInteractionMode;
			m_eCommitMode = CommitModeEnu.Mouse;
			// Every style added to the text from now on is appended to StyleQueue until Reset
			// detaches the handler.
			oRichText.OnStyleAdded += HandleOnStyleAdded;
		}

		void HandleOnStyleAdded (RichTextStyleItem pStyleItem)
		{
			m_oStyleQueue.Add(pStyleItem);
		}

		public override void Reset()
		{
			PDFRichText oRichText = RichText;

			// Detached first so that styles added while the final commit runs are not queued.
			oRichText.OnStyleAdded -= HandleOnStyleAdded;

			if (m_oTextInputView != null)
			{
				m_oTextInputView.EndEditing();
				if (m_oTextInputView != null)
				{
					m_oTextInputView.RemoveFromSuperview();
					m_oTextInputView = null;
				}
			}

			// Dirty text is committed after the text view has ended editing.
			if (Dirty)
			{
				CommitText();
			}

			// Stops the frame updates that ShowEditor subscribed to.
			Mirilix.Core.Application.EventsCore.Dispatcher.OnDocumentContextUpdate -= Redline_OnDocumentContextUpdated;
			base.Reset();
		}


		public bool ForceContainsOnMouseDown { get; set; }

		public List<RichTextStyleItem> StyleQueue
		{
			get
			{
				return m_oStyleQueue;
			}
		}

		public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
		{
			// A double click opens the editor; any other click is handled as a plain press.
			if (e.Clicks == 2)
			{
				ShowEditor(pAnnotation);
			}
			else
			{
				InputDown(e, pAnnotation);
			}
		}

		public override void TouchesBegan(BBMouseEventArgs e, Annotation pAnnotation)
		{
			InputDown(e, pAnnotation);
		}

		/// <summary>
		/// Decides whether a press keeps this mode or leaves it; the return value of LeaveMode lets
		/// subclasses refuse to leave.
		/// </summary>
		void InputDown(BBMouseEventArgs e, Annotation pAnnotation)
		{
			IDocumentContext oContext = DocumentCanvas.DocumentContext as IDocumentContext;

			if (oContext == null)
			{
				return;
			}

			BBPointF oScreenPoint = DocumentCanvas.ScreenToPDF ((BBPointF)e.Location);
			

			BBRectangleF oScreenTextArea = DocumentCanvas.ScreenToPDF (ScreenTextArea);

			
			// SelectionBuffer widens the hit area on each side; the base value of 0 leaves it
			// unchanged.
			oScreenTextArea.Inflate(SelectionBuffer, SelectionBuffer);

			CoreGraphics.CGPath oSelectableRegion = new CoreGraphics.CGPath();
			oSelectableRegion.AddRect(oScreenTextArea.ToRect());

            var oHost = RichText.Host as Annotation;
            if (oHost != null)
            {
                oSelectableRegion.AddPath(oContext.GetAnnotationSelectableRegion(oHost));
            }

			// A press inside the text area, on the host annotation or with
			// ForceContainsOnMouseDown set keeps editing active; any other press switches to the
			// return interaction and replays the press there.
			if (ForceContainsOnMouseDown || oScreenTextArea.Contains(oScreenPoint) || (pAnnotation != null && pAnnotation == oHost))
			{

			}
			else if (LeaveMode(m_sReturnInteractionMode))
			{
				CallRootMouseDown(e, pAnnotation);
			}
		}

		/// <summary>
		/// Always leaves in the base class; overrides that return false keep the press from being
		/// forwarded.
		/// </summary>
		protected virtual bool LeaveMode(string pNewInteractionMode)
		{
			Mirilix.Core.Application.EventsCore.Dispatcher.OnDocumentContextUpdate -=	Redline_OnDocumentContextUpdated;
			AApplicationBase.Core.InputManagerInterface.SetCurrentInteraction(pNewInteractionMode);
			return true;
		}

		protected virtual void CallRootMouseDown (BBMouseEventArgs e, Annotation pAnnotation)
		{
			if (DocumentCanvas != null) {
				Mirilix.Core.Framework.DocumentView.IDocumentContextCore oContext = DocumentCanvas.DocumentContext;
				var oOffset = oContext.ScreenOffset;

				float fWidth = oContext.GetScaledWidth ();
				float fHeight = oContext.GetScaledHeight ();

				var oRect = new BBRectangleF (oOffset.X, oOffset.Y, fWidth, fHeight);
				
				// A press outside the scaled page rectangle at the screen offset is passed to
				// PageClick as well.
				if (!oRect.Contains ((BBPointF)e.Location)) {
					DocumentCanvas.PageClick (BBPoint.Round ((BBPointF)e.Location));
				}
			}
			// After LeaveMode this is the newly selected interaction, so it receives the same
			// press.
			AApplicationBase.Core.InputManagerInterface.CurrentInteraction.InputStart (e, pAnnotation);


		}
		protected virtual float  SelectionBuffer
		{
			get
			{
				return 0;
			}
		}

        /// <summary>
        /// Screen rectangle of the text area with its width and height swapped for 90 and 270
        /// degree rotations, centered where the converted rectangle was.
        /// </summary>
        public BBRectangleF ScreenTextArea
		{
			get
			{
				
                BBRectangleF rect = TextArea;//pdf bounds

                var canvas = DocumentCanvas;

				BBRectangleF oScreenRect = canvas.PDFToScreen(rect);//screen bounds
				var oContext = canvas.DocumentContext;

				if (oContext == null)
				{
					return oScreenRect;
				}


				BBPointF oCenter = GraphicUtil.FindCenter(oScreenRect);
				float fWidth = oScreenRect.Width;
				float fHeight = oScreenRect.Height;
				switch (oContext.Rotation % 360)
				{
				case 90:
				case 270:
					float fTemp = fWidth;
					fWidth = fHeight;
					fHeight = fTemp;
					break;
				}
						
				// Example: a 100 by 40 rectangle centered at (50, 20) at 90 degrees becomes 40 by
				// 100 around the same center.
				oScreenRect = new BBRectangleF(oCenter.X - fWidth / 2, oCenter.Y - fHeight / 2, fWidth, fHeight);
				
				return oScreenRect;
			}
		}

        /// <summary>
        /// Maps a screen point to rich text coordinates: subtract the text area's screen origin,
        /// adjust for rotation and scroll, then divide by the base scale times the zoom.
        /// </summary>
        public BBPointF ConvertScreenToRichText(float pX, float pY)
		{
			
            var oContext = DocumentCanvas.DocumentContext;

			if (oContext == null)
			{
				return new BBPointF(pX, pY);
			}

			float fScaleX = Mirilix.Framework.Redline.BaseScaleX;
			float fScaleY = Mirilix.Framework.Redline.BaseScaleY;

			if (SupportsScale)
			{
				fScaleX *= oContext.Scale;
				fScaleY *= oContext.Scale;
			}

			int iRotater = oContext.Rotation % 360;

			BBRectangleF oBounds = DocumentCanvas.PDFToScreen(TextArea);
			float fDeltaX = -oBounds.X;
			float fDeltaY = -oBounds.Y;

			// Only 90 and 270 shift the origin; 0, 180 and any other value leave it at the bounds
			// corner.
			switch (iRotater)
			{
			case 0:
				break;
			case 90:
			case 270:
				// Example: bounds 100 wide and 200 high give a delta of 50, moving x by +50 and y
				// by -50.
				float fDelta = (oBounds.Height - oBounds.Width) / 2;
				fDeltaX += fDelta;
				fDeltaY += -fDelta;
				break;
			case 180:
				break;

			}

			// Scroll offsets are added, so a scrolled view maps a screen point further into the
			// text.
			fDeltaY += VScrollOffset;
			fDeltaX += HScrollOffset;

			pX += fDeltaX;
			// Example at 0 degrees with no scroll, bounds X 100 and total scale 2: screen x 140
			// becomes (140 - 100) / 2 = 20.
			pX /= fScaleX;
			pY += fDeltaY;
			pY /= fScaleY;

			return new BBPointF(pX, pY);
		}
		/// <summary>
		/// Inverse of ConvertScreenToRichText: scale first, then add the origin, with the rotation
		/// shift and scroll offsets applied with the opposite signs.
		/// </summary>
		protected BBPointF ConvertRichTextToDocumentView(float pX, float pY)
		{
			var oContext = DocumentCanvas.DocumentContext;

			if (oContext == null)
			{
				return new BBPointF(pX, pY);
			}

			float fScaleX = Mirilix.Framework.Redline.BaseScaleX;
			float fScaleY = Mirilix.Framework.Redline.BaseScaleY;

			if (SupportsScale)
			{
				fScaleX *= oContext.Scale;
				fScaleY *= oContext.Scale;
			}

			int iRotater = oContext.Rotation % 360;

			BBRectangleF oBounds = DocumentCanvas.PDFToScreen(TextArea);
			float fDeltaX = oBounds.X;
			float fDeltaY = oBounds.Y;

			switch (iRotater)
			{
			case 0:
				break;
			case 90:
			case 270:
				float fDelta = (oBounds.Height - oBounds.Width) / 2;
				fDeltaX += -fDelta;
				fDeltaY += fDelta;
				break;
			case 180:
				break;

			}

			fDeltaY -= VScrollOffset;
			fDeltaX -= HScrollOffset;

			pX *= fScaleX;
			pX += fDeltaX;
			pY *= fScaleY;
			pY += fDeltaY;

			return new BBPointF(pX, pY);
		}
		public override bool InterceptEscape
		{
			get
			{
				return true;
			}
		}

		protected virtual void OnTabKey(bool pShift, bool pCTRL)
		{
			
		}

		public virtual BBRectangleF RectangleF
		{
			get
			{
				Annotation oAnnotation = RichText.Host as Annotation;

				BBRectangleF oRect = TextArea;

				// Gives the text area's size at the origin, rotated through the host annotation;
				// the host must be an Annotation.
				return oAnnotation.RotateRectangle(new BBRectangleF(0, 0, oRect.Width, oRect.Height));
			}
		}

		protected virtual bool FlipPenInputLauncherPosition
		{
			get
			{
				return false;
			}
		}

		public void InvalidateRichText(bool pForCursor)
		{
		}


		public void Redline_OnDocumentContextUpdated (Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext, bool pActive)
		{
			UpdateTextViewFrame();
		}

		protected virtual void UpdateTextViewFrame ()
		{
			// Runs on the main thread because it moves a view.
			MainThreadInvoker.ExecuteOnMainThread(() => 
			{
				BBRectangleF rect = ScreenTextArea;
				// X and Y are truncated to whole pixels before the buffer is subtracted, e.g. 10.7
				// becomes 4, while the width and height each grow by 12.
				rect.X = (int)rect.X - TEXT_VIEW_BUFFER;
				rect.Y = (int)rect.Y - TEXT_VIEW_BUFFER;
				rect.Width = rect.Width + TEXT_VIEW_BUFFER * 2;
				rect.Height = rect.Height + TEXT_VIEW_BUFFER * 2;
				SetTextViewFrame(rect); 
				return;  
			}, false);
		}

		/// <summary>
		/// Does nothing until ShowEditor has created the view; otherwise it also reapplies text
		/// properties and insets for the new frame.
		/// </summary>
		protected void SetTextViewFrame (BBRectangleF pRect)
		{
			if (m_oTextInputView != null)
			{
				m_oTextInputView.Frame = pRect.ToRect ();
				
				m_oTextInputView.SetTextProperties ();
				m_oTextInputView.SetInsets ();

			}
		}
		public ITextInputView TextInputView
		{
			get
			{
				return m_oTextInputView;
			}
		}
		protected virtual void ProcessInvalidateRichText(BBRectangleF pInvalidRegion, bool pForCursor)
		{
		}


		public void FocusJump()
		{
		}

		public virtual bool TransformText (bool pShift, bool pCtrl, ref string pText, ref IRichTextCopyItem pRichText, ref int pSelStart, ref int pSelEnd)
		{
			return true;
		}

		public virtual bool SupportRichTextTransform
		{
			get
			{
				return false;
			}
		}

		public virtual void PostTransformText ()
		{

		}

		protected virtual bool ClipInsideBorder
		{
			get
			{
				return false;
			}
		}
		
		protected virtual bool DrawBorder
		{
			get
			{
				return false;
			}
		}
		
		protected virtual BBColor BorderColor
		{
			get
			{
				return BBColor.Black;
			}
		}
		
		protected virtual float BorderWidth
		{
			get
			{
				return 1;
			}
		}

		protected virtual bool SupportsScale
		{
			get
			{
				return true;
			}
		}

		protected virtual bool ClipSpellCheckUnderlines
		{
			get
			{
				return false;
			}
		}

		protected virtual void ProcessDrawBorder(APDFGraphics pGraphics, BBRectangleF pBorderRect, float pBorderWidth)
		{
			pGraphics.StrokeWidth = pBorderWidth;
			pGraphics.DrawRectangle(pBorderRect);
		}
		
		
		
		public void ShowEditor(Mirilix.PDF.Annotations.Annotation pAnn)
		{
			// A view left from an earlier call is taken off screen before it is replaced.
			if (m_oTextInputView != null)
			{
				m_oTextInputView.RemoveFromSuperview(); 
			}

			m_oTextInputView = PlatformPolicy.CreateTextInputView(BBRectangleF.Empty, this);

			//Add buffer for borders for the frame
            m_oTextInputView.Frame = new CoreGraphics.CGRect(0, 0, ScreenTextArea.Width + TEXT_VIEW_BUFFER * 2, ScreenTextArea.Height + TEXT_VIEW_BUFFER * 2);
            
			PlatformPolicy.AddTextInputView(m_oTextInputView);
			m_oTextInputView.EditRichText = this;
			m_oTextInputView.BeginEditing();

			// Scrolls the page to the annotation before the frame is computed, so the frame
			// matches the new position.
			DocumentCanvas.DocumentContext.JumpToMarkup(pAnn);
			UpdateTextViewFrame();

			DocumentCanvas.RefreshDisplay();


			// Keeps the frame aligned on zoom or scroll; LeaveMode and Reset unsubscribe.
			Mirilix.Core.Application.EventsCore.Dispatcher.OnDocumentContextUpdate +=	Redline_OnDocumentContextUpdated;
		}

		public BBSizeF GetPreferredSize()
		{
			return m_oTextInputView.GetPreferredSize ();
		}

		public virtual bool CanInsertTextAt(int pPosition)
		{
			return true;
		}
		
		public override int GetTextSelectionStart()
		{
			
			// Without an open editor the selection is reported as 0.
			if (m_oTextInputView == null)
			{
				return 0;
			}
			
			return m_oTextInputView.GetTextSelectionStart ();
		}
		
		public override int GetTextSelectionEnd(Mirilix.PDF.Annotations.AnnotationMarkup pAnnotation)
		{

			if (m_oTextInputView == null)
			{
				return 0;
			}

			return m_oTextInputView.GetTextSelectionEnd ();
		}
		

		
		/// <summary>
		/// Needs the text view created by ShowEditor, since its text properties are reapplied right
		/// away.
		/// </summary>
		public void SetDirty()
		{

			Dirty = true;
			m_oTextInputView.SetTextProperties ();
		}

		public override bool InterceptsUndoRedo
		{
			get
			{
				return true;
			}
		}
		
		public override bool InterceptUndo()
		{	
			return true;
		}

		public override bool InterceptRedo()
		{	
			return true;
		}
	}
}
