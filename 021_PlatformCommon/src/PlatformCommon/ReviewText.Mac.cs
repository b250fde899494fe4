using System;
using Mirilix.Framework.Views;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Fonts.TextData;
using Mirilix.PDF.Security;
using Mirilix.PDF.Dependencies;

namespace PlatformCommon {
	/// <summary>
	/// Tool that puts a caret or replace-text markup where the user clicks in text flow.
	/// </summary>
	public class ReviewText : SelectText {

		private bool m_bStartedWidthKeystroke;

		/// <summary>
		/// Cursor kept from the last insertion so it can be restored on Init and so a repeat click
		/// at the same spot adds nothing twice.
		/// </summary>
		private PDFTextChar m_oCachedCursor;
		private bool m_bCachedPhantomCursor;

		private AnnotationMarkup m_oCaret;

		private IReviewTextPolicy m_oPolicy;

		public ReviewText (String pKey) : base (pKey) {
			m_bStartedWidthKeystroke = false;
			m_oCachedCursor = null;
			m_bCachedPhantomCursor = false;
		}

		private IReviewTextPolicy PlatformPolicy {
			get {
				if( m_oPolicy == null ) {
					// Created on first use, because the input manager needs this tool as its
					// argument.
					m_oPolicy = AApplicationBase.Core.InputManagerInterface.CreateReviewTextPolicy( this );
				}
				return m_oPolicy;
			}
		}

		public override bool ValidateSecurity (DocSecurityFlags pDocSecurityFlags) {
			return pDocSecurityFlags?.CanComment == true;
		}

		public override void Init () {
			base.Init ();

			PlatformPolicy.Init();

			// For preserving the insertion point when we start review text mode after having just typed some
			// text into a free text annotation
			if (m_oCachedCursor != null && m_oCachedCursor.TextCommand.PDFTextData == CursorNode.TextCommand.PDFTextData) {
				CursorNode = m_oCachedCursor;
				PhantomCursor = m_bCachedPhantomCursor;
			}
			m_oCachedCursor = null;
			m_bCachedPhantomCursor = false;

			// Scrolling stays off while this tool is active and comes back on in Reset.
			DocumentCanvas.DisableScrolling ();
		}

		public override void Reset () {
			base.Reset ();

			m_oCaret = null;
			DocumentCanvas.EnableScrolling ();
		}

		protected override bool AllowBaseKeyDown {
			get {
				return false;
			}
		}

		protected override bool SupportTextBoxSelection {
			get {
				return false;
			}
		}

		public AnnotationMarkup Caret {
			get {
				return m_oCaret;
			}
		}

		internal bool StartedWithKeystroke {
			get {
				return m_bStartedWidthKeystroke;
			}
			set {
				m_bStartedWidthKeystroke = value;
			}
		}

		public override void TouchesEnded (BBMouseEventArgs e, Annotation pAnn) {
			InputUp ();
		}

		public override void MouseUpLeft (BBMouseEventArgs e, Annotation pAnnotation) {
			InputUp ();
		}

		private void InputUp () {
			IDocumentCanvas oCanvas = DocumentCanvas;
			if (oCanvas?.DocumentContext == null) {
				return;
			}

			// Only text-flow selections insert; other selection types are ignored.
			if (m_eActiveSelectionType != SelectionTypeEnu.TextFlow) {
				return;
			}

			// An input that began from a keystroke is taken up once here and inserts nothing.
			if (m_bStartedWidthKeystroke) {
				m_bStartedWidthKeystroke = false;
				return;
			}

			// A second release at the same cursor adds no duplicate caret. This check is
			// before the try, so no End runs without its Begin.
			if (m_oCachedCursor == CursorNode) {
				return;
			}

			try {

				m_oCachedCursor = CursorNode;
				m_bCachedPhantomCursor = PhantomCursor;

				// Groups the insertion and popup into one batch. The finally block runs End even
				// when the insertion throws.
				Redline.Core.BatchAnnotationManager.Begin (oCanvas.DocumentContext.Document, "Review Text");

				m_oCaret = AApplicationBase.Core.InsertOrReplaceText (false, false);
				AApplicationBase.Core.ShowPopup (m_oCaret, false);
			} finally {
				Redline.Core.BatchAnnotationManager.End (oCanvas.DocumentContext.Document, "Review Text");
			}
		}
	}
}
