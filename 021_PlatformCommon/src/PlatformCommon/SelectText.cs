/*
 * Implements a PDF text-selection tool that keeps a caret character, a selection anchor and the
 * Selected flag of every character in the active page's linked character list. MouseMove picks the
 * selection mode for the next press: TextFlow when the pointer is over or near a text command,
 * Generic when Shift is held or a rectangle is being dragged (if supported), otherwise the
 * default. A press places the caret, and drags or pans past a small dead zone call
 * UpdateSelection, which works out the direction and snaps to whole words once the selection
 * crosses a newline. The caret is cached per document context across context switches and restored
 * by InitNewPage. Editing and key hooks are virtual no-ops that return false, and Generic mode
 * hands rectangle work to the base class.
 */
using Mirilix;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Framework.View.Input;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Collections;
using Mirilix.PDF.Fonts;
using Mirilix.PDF.Fonts.CMaps;
using Mirilix.PDF.Fonts.TextData;
using Mirilix.PDF.Fonts.TextData.TextCommand;
using Mirilix.PDF.Markup;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Security;
using System;
using System.Collections.Generic;
using System.Drawing;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework.Views;
using Mirilix.PDF.Dependencies;
using Mirilix.Core.Framework;

namespace PlatformCommon
{
    /// <summary>
    /// Text selection tool; the SelectRectangleBase base supplies the rectangle dragging, painting
    /// and bounding rectangle used when the active mode is Generic.
    /// </summary>
    public class SelectText : SelectRectangleBase
    {
        /// <summary>
        /// Kind of selection the next press starts; MouseMove recomputes it on every move and
        /// Cursor, InputDown and PaintMarkup branch on it.
        /// </summary>
        public enum SelectionTypeEnu
        {
            None,
            TextFlow,
            TextBox,
            Image,
            Generic,
        };

        /// <summary>
        /// Screen point of the last press, rounded; Drag measures its 4-pixel dead zone from here,
        /// and it is reset to Empty when a rectangle selection completes.
        /// </summary>
        private BBPoint m_oCachedMousePosition = BBPoint.Empty;
        /// <summary>
        /// Text command last found under the pointer; while the pointer stays inside it, MouseMove
        /// skips the scan over all commands of the page.
        /// </summary>
        private APDFTextCommand m_oCachedMouseOverCommand = null;
        /// <summary>
        /// Caret character, or null when there is none; written through UpdateCursor or the
        /// CursorNode setter.
        /// </summary>
        protected PDFTextChar m_oCursorNode = null;
        /// <summary>
        /// While word snapping is active, the raw character last hit by the pointer;
        /// UpdateSelection compares against it instead of the snapped caret so snapping does not
        /// distort the movement direction.
        /// </summary>
        protected PDFTextChar m_oCursorSmart = null;
        /// <summary>
        /// Anchor of the current selection; null means no selection is in progress, and the first
        /// drag sets it to the caret.
        /// </summary>
        protected PDFTextChar m_oSelectionStartNode = null;
        /// <summary>
        /// Order of anchor versus caret from the last UpdateSelection; UpdateSelection compares it
        /// with the pointer's direction of movement.
        /// </summary>
        private PDFTextData.CharacterOrderEnum m_eSelectionOrder = PDFTextData.CharacterOrderEnum.Unknown;
        /// <summary>
        /// True once a selection has crossed a newline and switched to whole-word snapping; cleared
        /// on a new page and on a text press.
        /// </summary>
        protected bool m_bSmartSelectionProcessing = false;        
        /// <summary>
        /// Cached vertical position; -1 means none and it is reset to -1 whenever the caret is
        /// re-placed.
        /// </summary>
        protected float m_fCachedUpDownPosition = -1;
        /// <summary>
        /// When true, the character at the caret is itself part of the selection; UpdateSelection
        /// then marks the end character as selected too.
        /// </summary>
        protected bool m_bPhantomCursor = false;
        /// <summary>
        /// Same as the phantom cursor flag but for the anchor; in a forwards selection it makes
        /// UpdateSelection move the anchor one character on.
        /// </summary>
        protected bool m_bPhantomSelectionStart = false;
        /// <summary>
        /// Set when a text press cleared an existing selection.
        /// </summary>
        protected bool m_bCursorToggle = false;

        private BBPoint m_oAutoPanPosition = BBPoint.Empty;

        /// <summary>
        /// Mode chosen by the last MouseMove; starts as DefaultSelectionType.
        /// </summary>
        protected SelectionTypeEnu m_eActiveSelectionType;
        /// <summary>
        /// True between a press handled by InputDown and the matching release; InputUp uses it to
        /// ignore unpaired releases.
        /// </summary>
        protected bool m_bMouseLeftDown = false;
        
        /// <summary>
        /// Caret per document context, stored when leaving a context and looked up by InitNewPage
        /// on return.
        /// </summary>
        protected Dictionary<IDocumentContextCore, PDFTextChar> m_oCursorHash = new Dictionary<IDocumentContextCore, PDFTextChar>();

        /// <summary>
        /// Editing insert mode; Reset sets it back to true and subclasses read it through
        /// InsertMode.
        /// </summary>
        private bool m_bInsertMode = true;

        /// <summary>
        /// DefaultSelectionType reads virtual properties here, so any overrides already take effect
        /// in the constructor, before a derived constructor body has run; overrides must not depend
        /// on derived fields set there.
        /// </summary>
        public SelectText(string pKey)
            : base(pKey)
        {
            m_eActiveSelectionType = DefaultSelectionType;
        }


        /// <summary>
        /// TextFlow and TextBox show the text cursor, Generic the crosshair, and None or Image the
        /// default cursor.
        /// </summary>
        public override ICursor Cursor
        {
            get
            {
                switch (m_eActiveSelectionType)
                {
                    case SelectionTypeEnu.TextFlow:
                    case SelectionTypeEnu.TextBox:
                        return GetCursor(CursorEnum.SelectText);
                    case SelectionTypeEnu.Generic:
                        return GetCursor(CursorEnum.Crosshair);
                }
                return GetCursor(CursorEnum.Default);
            }
        }

        /// <summary>
        /// The tool is allowed only when the document permits copying; with no security flags it is
        /// refused.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            if (pDocSecurityFlags != null)
            {
                return pDocSecurityFlags.CanCopy;
            }

            return false;
        }

        public PDFTextChar CursorNode { get { return m_oCursorNode; } protected set { m_oCursorNode = value; } }
        /// <summary>
        /// Only code in the same assembly may set the anchor directly; others can clear it with
        /// SelectionStartNodeClear.
        /// </summary>
        public PDFTextChar SelectionStartNode { get { return m_oSelectionStartNode; } internal set { m_oSelectionStartNode = value; } }

        public bool PhantomCursor { get { return m_bPhantomCursor; } protected set { m_bPhantomCursor = value; } }
        public bool PhantomSelectionStart { get { return m_bPhantomSelectionStart; } }

        public void SelectionStartNodeClear()
        {
            m_oSelectionStartNode = null;
        }


        /// <summary>
        /// Drops the cached caret of a closed context so the dictionary keeps no entry for it.
        /// </summary>
        private void m_oRedline_OnDocumentContextClosed(Mirilix.Framework.Views.IDocumentContext pDocumentContext)
        {
            if (pDocumentContext != null && m_oCursorHash.ContainsKey(pDocumentContext))
            {
                m_oCursorHash.Remove(pDocumentContext);
            }
        }

        /// <summary>
        /// A finished rectangle drag clears the press position and reaches OnSelectGeneric only in
        /// Generic mode.
        /// </summary>
        private void SelectText_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
        {
            m_oCachedMousePosition = BBPoint.Empty;
            switch (m_eActiveSelectionType)
            {
                case SelectionTypeEnu.Generic:
                    OnSelectGeneric(pRectangle, pRightToLeft);
                    break;
            }
        }

        /// <summary>
        /// Subclasses turn this off to make None rather than TextBox the default mode when generic
        /// selection is unsupported.
        /// </summary>
        protected virtual bool SupportTextBoxSelection
        {
            get
            {
                return true;
            }
        }

        public virtual bool SupportTextContextMenu
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Empty hooks for subclasses that act on a finished selection of text, a generic rectangle
        /// or an image.
        /// </summary>
        protected virtual void OnSelectText(List<BBRectangleF> pSelectedText)
        {
        }

        protected virtual void OnSelectGeneric(BBRectangleF pRectangle, bool pRightToLeft)
        {
        }

        protected virtual void OnSelectImage(BBRectangleF pRectangle)
        {
        }

        /// <summary>
        /// Places the caret on the active page of the active context before the base class
        /// initialises.
        /// </summary>
        public override void Init()
        {
            InitNewPage(AApplicationBase.Core.ActiveDocumentContext);
            base.Init();
        }

        /// <summary>
        /// A page switch within a context re-places the caret on the new page.
        /// </summary>
        public override void OnDocumentContextPageSwitch(IDocumentContextCore pDocumentContext)
        {
            InitNewPage(pDocumentContext);
        }

        /// <summary>
        /// The outgoing context's caret is cached first so InitNewPage can restore it when that
        /// context becomes active again.
        /// </summary>
        public override void OnBeforeDocumentContextSwitch(IDocumentContextCore pDocumentContextOld, IDocumentContextCore pDocumentContextNew)
        {
            //Don't need to cache if we do not have a valid cursor
            if ((pDocumentContextOld != null) && (m_oCursorNode != null))
            {
                m_oCursorHash[pDocumentContextOld] = m_oCursorNode;
            }

            InitNewPage(pDocumentContextNew);


        }

        /// <summary>
        /// Subclasses return false to keep the context's active annotation when a page is
        /// initialised.
        /// </summary>
        protected virtual bool ClearAnnotationInInit { get { return true; } }

        /// <summary>
        /// Resets smart selection and restores the caret: the cached caret is kept only if it
        /// belongs to the page's current text data and is still in its list, otherwise the first
        /// character is used. A page without text data reverts to the default interaction and
        /// returns before the caret or phantom flags change; a context with no active page gets a
        /// null caret.
        /// </summary>
        protected virtual void InitNewPage(IDocumentContextCore pDocumentContext)
        {
            m_oCursorSmart = null;

            m_bSmartSelectionProcessing = false;
            if (pDocumentContext != null)
            {
                if (ClearAnnotationInInit)
                {
                    pDocumentContext.ActiveAnnotation = null;
                }
                PDFTextChar oCursor = null;
                Page oPage = pDocumentContext.ActivePage;
                if (oPage != null)
                {
                    PDFTextData oTextData = oPage.TextData;
                    if (oTextData == null)
                    {
                        AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
                        return;
                    }
                    PDFTextChar oCaretPos;

                    // With no cached caret for this context, the first character of the page
                    // becomes the caret.
                    if (m_oCursorHash.TryGetValue(pDocumentContext, out oCaretPos))
                    {
                        // A cached caret from other text data, such as another page, is not
                        // reused.
                        if (oCaretPos.TextCommand.PDFTextData == oTextData)
                        {
                            // Linear walk from the first character confirms the cached caret is
                            // still linked into this text data.
                            PDFTextChar oNode = oTextData.First;
                            while (oNode != null)
                            {
                                if (oNode == oCaretPos)
                                {
                                    oCursor = oCaretPos;
                                    break;
                                }
                                oNode = oNode.Next;
                            }
                            // The walk ended without a match, so the caret falls back to the first
                            // character.
                            if (oNode == null)
                            {
                                oCursor = oTextData.First;
                            }
                        }
                        else
                        {
                            oCursor = oTextData.First;
                        }
                    }
                    else
                    {
                        oCursor = oTextData.First;
                    }
                }
                // Goes through UpdateCursor with spell checking on so overrides react to the
                // restored caret.
                UpdateCursor(oCursor);

                m_bPhantomCursor = false;
                m_bPhantomSelectionStart = false;
                m_fCachedUpDownPosition = -1;
            }
        }

        /// <summary>
        /// Any optional content change ends this tool by switching to the default interaction.
        /// </summary>
        public override void OnOptionalContentBeforeChanged(Document pDocument)
        {
            AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
        }

        /// <summary>
        /// Reset restores insert mode and clears any text selection before the base reset.
        /// </summary>
        public override void Reset()
        {
            m_bInsertMode = true;
            DeselectAllText(true);
            base.Reset();
        }

        /// <summary>
        /// Clicks on annotations are not used to select them while this tool is active.
        /// </summary>
        public override bool AllowAnnotationSelection
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Shift is handled by this tool; MouseMove reads SHIFTDown to enter Generic mode.
        /// </summary>
        public override bool InterceptShift
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Read-only view of the insert mode for subclasses; only Reset changes it here.
        /// </summary>
        protected bool InsertMode
        {
            get
            {
                return m_bInsertMode;
            }
        }

        public virtual bool GenericSelectionSupported { get { return false; } }
        public virtual bool UseTextBoxAsDefault { get { return true; } }

        /// <summary>
        /// Generic wins when supported; otherwise TextBox when both TextBox flags are true, else
        /// None. With the defaults (generic false, text box true, use as default true) the result
        /// is TextBox.
        /// </summary>
        SelectionTypeEnu DefaultSelectionType { get { return GenericSelectionSupported ? SelectionTypeEnu.Generic : (SupportTextBoxSelection && UseTextBoxAsDefault) ? SelectionTypeEnu.TextBox : SelectionTypeEnu.None; } }

        /// <summary>
        /// Subclasses return false when no caret should be shown.
        /// </summary>
        public virtual bool IsCursorSupported { get { return true; } }
        

        /// <summary>
        /// Subclasses return false to keep key presses from reaching the base handling.
        /// </summary>
        protected virtual bool AllowBaseKeyDown { get { return true; } }

        #region Text Key Def

        /// <summary>
        /// Editing hooks return true when they handled the action; here none are handled.
        /// </summary>
        protected virtual bool Cut()
        {
            return false;
        }

        protected virtual bool SupportPaste { get { return false; } }

        protected virtual bool Paste()
        {
            return false;
        }

        /// <summary>
        /// Typed character hook; outputs whether the mode changed and the PDF area to repaint, both
        /// empty here.
        /// </summary>
        protected virtual bool GenericKey(char pChar, out bool pModeSwitched, out BBRectangleF pInvalidRectPDF)
        {
            pInvalidRectPDF = BBRectangleF.Empty;
            pModeSwitched = false;
            return false;
        }

        /// <summary>
        /// Delete and Backspace hooks report the PDF area to repaint; here it is empty and nothing
        /// happens.
        /// </summary>
        protected virtual bool DeleteKey(out BBRectangleF pInvalidRectPDF)
        {
            pInvalidRectPDF = BBRectangleF.Empty;
            return false;
        }

        protected virtual bool BackspaceKey(out BBRectangleF pInvalidRectPDF)
        {
            pInvalidRectPDF = BBRectangleF.Empty;
            return false;
        }

        protected virtual bool EnterKey()
        {
            return false;
        }

        protected virtual bool SetBold()
        {
            return false;
        }

        protected virtual bool SetItalic()
        {
            return false;
        }

        #endregion



        /// <summary>
        /// Updates the selection mode from the pointer position before the base class handles the
        /// move.
        /// </summary>
        public override void MouseMove(BBMouseEventArgs e, Annotation pAnnotation)
        {
            MouseMove(DocumentCanvas, e.Location, pAnnotation);
            base.MouseMove(e, pAnnotation);
        }

        /// <summary>
        /// In Generic mode nothing is hit-tested; otherwise the pointer is converted to PDF space
        /// and checked against text commands to decide between TextFlow and the default mode.
        /// </summary>
        public virtual void MouseMove(IDocumentCanvas pDocumentCanvas, Mirilix.Core.Graphics.BBPointF pPoint, Annotation pAnnotation)
        {
            if (GenericSelectionSupported && (SHIFTDown || m_bGettingRectangle))
            {
                m_eActiveSelectionType = SelectionTypeEnu.Generic;
            }
            else
            {
                BBPointF oNewMouse = new BBPointF(pPoint.X, pPoint.Y);
                BBPointF oNewMousePDF = pDocumentCanvas.ScreenToPDF(oNewMouse);
                // Staying inside the cached command keeps TextFlow without scanning all commands
                // again.
                bool bShowMark = m_oCachedMouseOverCommand != null ? m_oCachedMouseOverCommand.IsVisible(oNewMousePDF) : false;
                bool bEscapeHit = false;
                if (!bShowMark)
                {
                    // Square of 36 units centred on the point (18 each side) for near hits; it is
                    // built before TryFindPage maps the point to page coordinates.
                    BBRectangleF oPowerBall = new BBRectangleF(oNewMousePDF.X - 18, oNewMousePDF.Y - 18, 36, 36);
                    m_oCachedMouseOverCommand = null;
                    IDocumentContextCore oDocumentContext = pDocumentCanvas.DocumentContext;
                    if (oDocumentContext != null)
                    {
                        Page oPage;
                        // TryFindPage also overwrites oNewMousePDF with the point in the found
                        // page's coordinates.
                        if (oDocumentContext.TryFindPage(oNewMousePDF, out oPage, out oNewMousePDF))
                        {
                            PDFTextData oData = oPage.TextData;

                            APDFTextCommand oCurTextCommand = oData != null ? oData.FirstCommand : null;
                            // The first command containing the point is cached and ends the scan;
                            // commands only touching the square set bEscapeHit and the scan goes
                            // on.
                            while (oCurTextCommand != null)
                            {
                                BBPointF pnt;
                                BBRectangleF oPowerBall1;
                                // The default branch tests the square built before page mapping;
                                // vertical commands get a square rebuilt around the page-local
                                // point.
                                switch (oCurTextCommand.WritingMode)
                                {
                                    default:
                                        pnt = oNewMousePDF;
                                        oPowerBall1 = oPowerBall;
                                        break;
                                    case WritingModeEnum.Vertical:
                                        pnt = oNewMousePDF;
                                        oPowerBall1 = new BBRectangleF(pnt.X - 18, pnt.Y - 18, 36, 36);
                                        break;
                                }
                                if (oCurTextCommand.IsVisible(pnt))
                                {
                                    m_oCachedMouseOverCommand = oCurTextCommand;
                                    break;
                                }
                                else if (oCurTextCommand.IsVisible(oPowerBall1))
                                {
                                    bEscapeHit = true;
                                }
                                oCurTextCommand = oCurTextCommand.Next;
                            }
                        }
                        else
                        {
                            m_oCachedMouseOverCommand = null;
                        }
                    }
                }
                // A direct hit or a near hit selects TextFlow; otherwise the mode falls back to
                // the default.
                if (m_oCachedMouseOverCommand != null || bEscapeHit)
                {
                    m_eActiveSelectionType = SelectionTypeEnu.TextFlow;
                }
                else
                {
                    m_eActiveSelectionType = DefaultSelectionType;
                }
            }
        }

        /// <summary>
        /// Page that was active at the last press; Drag ignores movement once the active page
        /// differs.
        /// </summary>
        private Page _activePage;
        /// <summary>
        /// Shared by mouse and touch presses: refreshes the mode, records the press, and in
        /// TextFlow mode clears the selection and puts the caret under the pointer.
        /// </summary>
        private void InputDown(BBMouseEventArgs e, Annotation pAnnotation)
        {
            // Mode is recomputed first so the switch below uses the press position rather than the
            // last move.
            MouseMove(DocumentCanvas, e.Location, pAnnotation);

            // A press on an annotation leaves the selection, press position and pressed flag
            // untouched.
            if (pAnnotation != null)
            {
                return;
            }

            _activePage = DocumentCanvas.DocumentContext.ActivePage;

            m_oCachedMousePosition = BBPoint.Round(e.Location);

            m_bMouseLeftDown = true;

            // TextBox and Image have no case, so for them only the press position, page and
            // pressed flag change.
            switch (m_eActiveSelectionType)
            {
                case SelectionTypeEnu.TextFlow:
                    // Caret cleared without spell checking before any selection state is reset.
                    UpdateCursor(null, false);
                    m_oSelectionStartNode = null;
                    m_bPhantomCursor = false;
                    m_bPhantomSelectionStart = false;
                    m_fCachedUpDownPosition = -1;

                    // When DeselectAllText reports true, m_bCursorToggle is set below.
                    bool bRepaint = DeselectAllText(false);

                    // TextManager maps the rounded screen point to a character; a press away from
                    // text leaves the caret null.
                    PDFTextChar oNewCursor = AApplicationBase.Core.TextManager.GetCharFromPoint(m_oCachedMousePosition, true, out _);
                    if (oNewCursor != null)
                    {
                        UpdateCursor(oNewCursor);
                        // Fresh caret means order unknown and no word snapping until a drag
                        // crosses a newline.
                        m_eSelectionOrder = PDFTextData.CharacterOrderEnum.Unknown;
                        m_bSmartSelectionProcessing = false;
                    }

                    if (bRepaint)
                    {
                        m_bCursorToggle = true;
                    }

                    break;
                case SelectionTypeEnu.None:
                    m_oSelectionStartNode = null;
                    m_bPhantomSelectionStart = false;
                    DeselectAllText(true);
                    break;
                case SelectionTypeEnu.Generic:
                    m_oSelectionStartNode = null;
                    m_bPhantomSelectionStart = false;
                    DeselectAllText(true);
                    break;
            }
        }

        /// <summary>
        /// Touch presses share InputDown but never forward to the base rectangle handling.
        /// </summary>
        public override void TouchesBegan(BBMouseEventArgs e, Annotation pAnnotation)
        {
            InputDown(e, pAnnotation);
        }

        /// <summary>
        /// Only in Generic mode does the base class start a rectangle.
        /// </summary>
        public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            InputDown(e, pAnnotation);
            switch (m_eActiveSelectionType)
            {
                case SelectionTypeEnu.Generic:
                    base.MouseDownLeft(e, pAnnotation);
                    break;
            }
        }

        /// <summary>
        /// Text selection runs through Drag in every mode; the base rectangle drag runs only in
        /// Generic mode.
        /// </summary>
        public override void MouseDragged(BBMouseEventArgs e, Annotation pAnnotation)
        {
            Drag(e, pAnnotation);

            switch (m_eActiveSelectionType)
            {
                case SelectionTypeEnu.Generic:
                    base.MouseDragged(e, pAnnotation);
                    break;
            }
        }

        /// <summary>
        /// Returns false for a release without a matching handled press, so base handlers only see
        /// paired releases.
        /// </summary>
        private bool InputUp(BBMouseEventArgs e, Annotation pAnnotation)
        {
            if (!m_bMouseLeftDown)
                return false;

            m_bMouseLeftDown = false;

            AApplicationBase.Core.RefreshDisplay();
            return true;
        }

        public override void MouseUpLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            if (InputUp(e, pAnnotation))
            {
                base.MouseUpLeft(e, pAnnotation);
            }
        }

        public override void TouchesEnded(BBMouseEventArgs e, Annotation pAnnotation)
        {
            if (InputUp(e, pAnnotation))
            {
                base.TouchesEnded(e, pAnnotation);
            }
        }

        /// <summary>
        /// Subclasses return false to skip the refresh after a double click.
        /// </summary>
        protected virtual bool RefreshAfterDoubleClick { get { return true; } }

        /// <summary>
        /// Extends a TextFlow selection to the character under the pointer, provided the pointer
        /// left the dead zone and the page has not changed since the press.
        /// </summary>
        private void Drag(BBMouseEventArgs e, Annotation pAnn)
        {
            IDocumentCanvas oCanvas = DocumentCanvas;
            var oContext = oCanvas.DocumentContext;
            if (oContext == null)
            {
                return;
            }
            // Dead zone of under 4 pixels on both axes: a press at (100,100) ignores (103,98) but
            // handles (104,100).
            if (Math.Abs(m_oCachedMousePosition.X - e.X) < 4 && Math.Abs(m_oCachedMousePosition.Y - e.Y) < 4)
            {
                return;
            }
            Page oActive = oContext.ActivePage;
            // Dragging after the active page changed does nothing, keeping the selection on the
            // pressed page.
            if (oActive != _activePage)
            {
                return;
            }
            PDFTextData oTextData = oActive.TextData;

            if (m_eActiveSelectionType == SelectionTypeEnu.TextFlow)
            {
                // First real movement anchors the selection at the caret and copies its phantom
                // state.
                if (m_oSelectionStartNode == null)
                {
                    m_oSelectionStartNode = m_oCursorNode;
                    m_bPhantomSelectionStart = m_bPhantomCursor;
                }
                PDFTextChar oNewCursor = AApplicationBase.Core.TextManager.GetCharFromPoint(BBPoint.Round(e.Location), true, out _);
                if (oNewCursor != null)
                {
                    UpdateSelection(oNewCursor, true);
                }
            }

            // Canvas is refreshed for any mode once the checks above passed.
            oCanvas.RefreshFromInteraction();
        }


        /// <summary>
        /// Pan gestures extend the selection exactly like mouse drags.
        /// </summary>
        public override void HandlePan(BBMouseEventArgs e, BBPointF pTranslation, Annotation pAnn)
        {
            Drag(e, pAnn);
        }


        /// <summary>
        /// Caret updates default to spell checking.
        /// </summary>
        protected virtual void UpdateCursor(PDFTextChar pNewCursor)
        {
            UpdateCursor(pNewCursor, true);
        }

        /// <summary>
        /// Only stores the caret; overrides can use pSpellCheck.
        /// </summary>
        protected virtual void UpdateCursor(PDFTextChar pNewCursor, bool pSpellCheck)
        {
            m_oCursorNode = pNewCursor;
        }

        /// <summary>
        /// Sort out forwards / backwards selection in here (based off the positions of m_oCursorNode and pNewCursor).
        /// </summary>
        protected virtual void UpdateSelection(PDFTextChar pNewCursor, bool pMouseTextFlow)
        {
            // oNewCursor starts as the current caret so the finally block keeps the caret
            // unchanged on an early return.
            PDFTextChar oNewNode = pNewCursor;
            PDFTextChar oNewCursor = m_oCursorNode;

            IDocumentCanvas oCanvas = DocumentCanvas;
            // The finally block makes every exit, including early returns, end in UpdateCursor
            // with the final caret.
            try
            {
                var oContext = oCanvas.DocumentContext;
                if (oContext == null)
                {
                    return;
                }

                Page oPage = oContext.ActivePage;
                PDFTextData oTextData = oPage.TextData;
                
                // During word snapping the last raw pointer character is the reference; otherwise
                // the caret is.
                PDFTextChar oCompareTo = m_oCursorSmart != null ? m_oCursorSmart : oNewCursor;

                // eOrder is the direction of this movement, unlike m_eSelectionOrder, which is
                // anchor versus caret.
                PDFTextData.CharacterOrderEnum eOrder = oTextData.CompareOrder(oCompareTo, oNewNode);

                // While snapping, a movement of unknown direction is ignored unless the caret is
                // phantom.
                if (m_bSmartSelectionProcessing && eOrder == PDFTextData.CharacterOrderEnum.Unknown && !m_bPhantomCursor)
                {
                    return;
                }

                // While snapping, moving the same way onto an already selected character only
                // records the raw position.
                if (m_bSmartSelectionProcessing && m_eSelectionOrder == eOrder && pNewCursor.Selected)
                {
                    m_oCursorSmart = pNewCursor;
                    return;
                }

                // Without an anchor, the target character becomes the anchor.
                oNewCursor = oNewNode;
                if (m_oSelectionStartNode == null)
                {
                    m_oSelectionStartNode = oNewCursor;
                }

                // Overall direction of the selection, anchor to caret, decides which end is oStart
                // and which is oEnd.
                m_eSelectionOrder = oTextData.CompareOrder(m_oSelectionStartNode, oNewCursor);

                bool bPhantomSelection = false;
                PDFTextChar oStart = null;
                PDFTextChar oEnd = null;
                // Starts leaves oStart equal to oEnd, so one character is selected only if a
                // phantom flag is set; an order matching no case leaves both null and the final
                // walk clears every flag.
                switch (m_eSelectionOrder)
                {
                    case PDFTextData.CharacterOrderEnum.Starts:
                        oStart = oNewCursor;
                        oEnd = oNewCursor;
                        bPhantomSelection = m_bPhantomSelectionStart || m_bPhantomCursor;
                        break;
                    case PDFTextData.CharacterOrderEnum.Forwards:
                        oStart = m_oSelectionStartNode;
                        oEnd = oNewCursor;
                        bPhantomSelection = m_bPhantomCursor;
                        // In a forwards selection a phantom anchor moves one character on and
                        // stops being phantom, so the anchor character itself is not selected.
                        if (m_bPhantomSelectionStart && m_oSelectionStartNode.Next != null)
                        {
                            m_oSelectionStartNode = m_oSelectionStartNode.Next;
                            oStart = m_oSelectionStartNode;
                            m_bPhantomSelectionStart = false;
                        }
                        break;
                    // In reverse the anchor is the end, and it is included only when the anchor is
                    // phantom.
                    case PDFTextData.CharacterOrderEnum.Reverse:
                        oStart = oNewCursor;
                        oEnd = m_oSelectionStartNode;
                        bPhantomSelection = m_bPhantomSelectionStart;
                        break;
                }

                PDFTextChar oCharCommand = null;
                // Smart handling applies only to mouse-driven flow when this movement goes the
                // same way as the whole selection.
                if (pMouseTextFlow && m_eSelectionOrder == eOrder)
                {
                    if (m_bSmartSelectionProcessing)
                    {
                        switch (m_eSelectionOrder)
                        {
                            // Already snapping forwards: the end jumps to the next word boundary
                            // and the raw pointer character is remembered.
                            case PDFTextData.CharacterOrderEnum.Forwards:
                                {
                                    PDFTextChar oFoundNode;
                                    bool bPhantom;
                                    ProcessWordSelectionForward(oEnd, out oFoundNode, out bPhantom);
                                    if (oFoundNode != null)
                                    {
                                        oNewCursor = oFoundNode;
                                        oEnd = oNewCursor;
                                        m_bPhantomCursor = bPhantom;
                                        bPhantomSelection = bPhantom;
                                        m_oCursorSmart = pNewCursor;
                                    }
                                }
                                break;
                            case PDFTextData.CharacterOrderEnum.Reverse:
                                {
                                    PDFTextChar oFoundNode;
                                    bool bPhantom;
                                    // Already snapping in reverse: the start moves back to the
                                    // first character of its word, searching from the character
                                    // before it.
                                    ProcessWordSelectionBackward(oStart.Previous, out oFoundNode, out bPhantom);
                                    if (oFoundNode != null)
                                    {
                                        oNewCursor = oFoundNode;
                                        oStart = oNewCursor;
                                        m_bPhantomCursor = bPhantom;
                                        m_oCursorSmart = pNewCursor;
                                    }
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Counts characters from start up to but not including end, split at the
                        // first newline. For "ab", newline, "cd" from a to d: a, b and the newline
                        // give nCharsBefore 3, c gives nCharsAfter 1.
                        oCharCommand = oStart;
                        bool bPastNewline = false;
                        int nCharsBefore = 0;
                        int nCharsAfter = 0;
                        while (oCharCommand != null && oCharCommand != oEnd)
                        {
                            if (bPastNewline)
                            {
                                nCharsAfter++;
                            }
                            else
                            {
                                nCharsBefore++;
                            }
                            // Both newline flags of the special type count as a line break.
                            if (((oCharCommand.SpecialType & PDFTextChar.SpecialTypeEnum.Newline) == PDFTextChar.SpecialTypeEnum.Newline) ||
                                ((oCharCommand.SpecialType & PDFTextChar.SpecialTypeEnum.NewLine) == PDFTextChar.SpecialTypeEnum.NewLine))
                            {
                                bPastNewline = true;
                            }
                            oCharCommand = oCharCommand.Next;
                        }
                        switch (m_eSelectionOrder)
                        {
                            case PDFTextData.CharacterOrderEnum.Forwards:
                                // Forwards selection past a newline with at least one character
                                // after it: the anchor snaps back to its word start, snapping
                                // turns on, and the end snaps forward.
                                if (bPastNewline && nCharsAfter > 0)
                                {
                                    PDFTextChar oFoundNode;
                                    bool bPhantom;
                                    ProcessWordSelectionBackward(oStart.Previous, out oFoundNode, out bPhantom);
                                    if (oFoundNode != null)
                                    {
                                        m_oSelectionStartNode = oFoundNode;
                                        oStart = m_oSelectionStartNode;
                                        oCharCommand = m_oSelectionStartNode;
                                        m_bPhantomSelectionStart = bPhantom;
                                    }

                                    m_bSmartSelectionProcessing = true;
                                    ProcessWordSelectionForward(oEnd, out oFoundNode, out bPhantom);

                                    if (oFoundNode != null)
                                    {
                                        oNewCursor = oFoundNode;
                                        oEnd = oNewCursor;
                                        m_bPhantomCursor = bPhantom;
                                        bPhantomSelection = bPhantom;
                                        m_oCursorSmart = pNewCursor;
                                    }
                                }
                                break;
                            case PDFTextData.CharacterOrderEnum.Reverse:
                                // Reverse needs more than one character before the newline; the
                                // anchor at oEnd snaps forward to its word end, then the start
                                // snaps back to its word start.
                                if (bPastNewline && nCharsBefore > 1)
                                {
                                    PDFTextChar oFoundNode;
                                    bool bPhantom;
                                    ProcessWordSelectionForward(oEnd, out oFoundNode, out bPhantom);
                                    if (oFoundNode != null)
                                    {
                                        m_oSelectionStartNode = oFoundNode;
                                        oEnd = m_oSelectionStartNode;
                                        oCharCommand = m_oSelectionStartNode;
                                        m_bPhantomSelectionStart = bPhantom;
                                        bPhantomSelection = bPhantom;
                                    }

                                    m_bSmartSelectionProcessing = true;
                                    ProcessWordSelectionBackward(oStart.Previous, out oFoundNode, out bPhantom);
                                    if (oFoundNode != null)
                                    {
                                        oNewCursor = oFoundNode;
                                        oStart = oNewCursor;
                                        m_bPhantomCursor = bPhantom;
                                        m_oCursorSmart = pNewCursor;
                                    }
                                }
                                break;
                            // A single-character selection without phantom clears all flags and
                            // drops the anchor.
                            case PDFTextData.CharacterOrderEnum.Starts:
                                if (!bPhantomSelection)
                                {
                                    oTextData.ClearTextSelectedFlag();
                                    m_oSelectionStartNode = null;
                                }
                                break;
                        }
                    }
                }
                else
                {
                    // Movement against the selection direction, or non-mouse flow, stops using the
                    // raw pointer reference.
                    m_oCursorSmart = null;
                    if (m_eSelectionOrder == PDFTextData.CharacterOrderEnum.Starts)
                    {
                        oTextData.ClearTextSelectedFlag();
                        m_oSelectionStartNode = null;
                    }
                }

                // Rewrites every Selected flag: clear before oStart, set from oStart up to oEnd,
                // set oEnd too when phantom, clear the rest; oStart is expected to come before
                // oEnd in the list.
                oCharCommand = oTextData.First;
                while (oCharCommand != oStart)
                {
                    oCharCommand.Selected = false;
                    oCharCommand = oCharCommand.Next;
                }
                while (oCharCommand != oEnd)
                {
                    oCharCommand.Selected = true;
                    oCharCommand = oCharCommand.Next;
                }
                if (bPhantomSelection)
                {
                    oCharCommand.Selected = true;
                    oCharCommand = oCharCommand.Next;
                }
                while (oCharCommand != null)
                {
                    oCharCommand.Selected = false;
                    oCharCommand = oCharCommand.Next;
                }
            }
            finally
            {
                UpdateCursor(oNewCursor);
            }

        }

        /// <summary>
        /// Finds the start of the word containing pNode by walking back to the nearest space or
        /// newline and taking the character after it, or the first character when none is found.
        /// Nothing is returned when pNode is null or is itself a separator; the result is never
        /// phantom.
        /// </summary>
        private  void ProcessWordSelectionBackward(PDFTextChar pNode, out PDFTextChar pNewNode, out bool pPhantom)
        {
            pNewNode = null;
            pPhantom = false;

            PDFTextChar oNode = pNode;
            while (oNode != null)
            {
                if (((oNode.SpecialType & PDFTextChar.SpecialTypeEnum.NewLine) == PDFTextChar.SpecialTypeEnum.NewLine) ||
                    ((oNode.SpecialType & PDFTextChar.SpecialTypeEnum.Newline) == PDFTextChar.SpecialTypeEnum.Newline) ||
                    ((oNode.SpecialType & PDFTextChar.SpecialTypeEnum.Space) == PDFTextChar.SpecialTypeEnum.Space))
                {
                    break;
                }
                oNode = oNode.Previous;
            }

            if (oNode != pNode)
            {
                if (oNode == null)
                {
                    pNewNode = pNode.TextCommand.PDFTextData.First;
                }
                else
                {
                    pNewNode = oNode.Next;
                }
                pPhantom = false;
            }
        }

        /// <summary>
        /// Finds the end of the word containing pNode by walking forward to the next space or
        /// newline. Reaching the list end returns the last character as phantom; stopping on a
        /// space that is not a newline returns that space as phantom, so it is selected too;
        /// stopping on a newline returns it non-phantom; a separator or null pNode returns nothing.
        /// </summary>
        private void ProcessWordSelectionForward(PDFTextChar pNode, out PDFTextChar pNewNode, out bool pPhantom)
        {
            pNewNode = null;
            pPhantom = false;

            PDFTextChar oNode = pNode;
            while (oNode != null)
            {
                if (((oNode.SpecialType & PDFTextChar.SpecialTypeEnum.NewLine) == PDFTextChar.SpecialTypeEnum.NewLine) ||
                    ((oNode.SpecialType & PDFTextChar.SpecialTypeEnum.Newline) == PDFTextChar.SpecialTypeEnum.Newline) ||
                    ((oNode.SpecialType & PDFTextChar.SpecialTypeEnum.Space) == PDFTextChar.SpecialTypeEnum.Space))
                {
                    break;
                }
                oNode = oNode.Next;
            }

            if (oNode != pNode)
            {
                if (oNode == null)
                {
                    pNewNode = pNode.TextCommand.PDFTextData.Last;
                    pPhantom = true;
                }
                else
                {
                    pNewNode = oNode;
                    if (((pNewNode.SpecialType & PDFTextChar.SpecialTypeEnum.NewLine) != PDFTextChar.SpecialTypeEnum.NewLine) &&
                        ((pNewNode.SpecialType & PDFTextChar.SpecialTypeEnum.Newline) != PDFTextChar.SpecialTypeEnum.Newline) &&
                        ((pNewNode.SpecialType & PDFTextChar.SpecialTypeEnum.Space) == PDFTextChar.SpecialTypeEnum.Space))
                    {
                        pPhantom = true;
                    }
                    else
                    {
                        pPhantom = false;
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns null without a context and an empty list when text is not loaded; otherwise each
        /// command with at least one selected character, once and in list order.
        /// </summary>
        public List<APDFTextCommand> GetSelectedCommands()
        {
            IDocumentContextCore oContext = DocumentCanvas.DocumentContext;

            if (oContext == null)
            {
                return null;
            }

            Page oPage = oContext.ActivePage;

            List<APDFTextCommand> oCommands = new List<APDFTextCommand>();

            if (!oPage.TextLoaded)
                return oCommands;

            PDFTextData oTextData = oPage.TextData;

            APDFTextCommand oTextCommand = oTextData.FirstCommand;
            while (oTextCommand != null)
            {
                List<PDFTextChar> oChars = oTextCommand.Chars;
                foreach (PDFTextChar oChar in oChars)
                {
                    if (oChar.Selected)
                    {
                        oCommands.Add(oTextCommand);
                        break;
                    }
                }

                oTextCommand = oTextCommand.Next;
            }

            // With nothing selected, the command of the character before the caret is returned, or
            // the caret's own when it is first.
            if (oCommands.Count == 0 && m_oCursorNode != null)
            {
                PDFTextChar oFound = m_oCursorNode;
                if (oFound.Previous != null)
                {
                    oFound = oFound.Previous;
                }

                oCommands.Add(oFound.TextCommand);
            }
            
            return oCommands;
        }

        /// <summary>
        /// Selected text rectangles from TextManager are in PDF space, converted to screen and
        /// filled half-transparent (alpha 128) before base painting.
        /// </summary>
        public override void Paint(IDocumentCanvas pDocumentCanvas, APDFGraphics g)
        {
            List<BBRectangleF> rects = AApplicationBase.Core.TextManager.GetSelectedTextRectangles();
            g.FillColor = BBColor.FromArgb(128, 64, 128, 192);
            g.FillOpacity = 128;
            foreach (var rect in rects)
            {
                g.FillRectangle(DocumentCanvas.PDFToScreen(rect));
            }
            base.Paint(pDocumentCanvas, g);
        }

        /// <summary>
        /// In Generic mode the base class's bounding rectangle is outlined with a 1-unit dashed
        /// pen, 5 on and 8 off.
        /// </summary>
        protected override void PaintMarkup(APDFGraphics pGraphics)
        {
            switch (m_eActiveSelectionType)
            {
                case SelectionTypeEnu.Generic:
                    BBColor oColor = BBColor.BB_BLUE10;
                    var oPen = pGraphics.CreatePen(oColor, 1.0f);
                    oPen.DashPattern = new float[] { 5, 8 };
                    IDocumentCanvas oCanvas = DocumentCanvas;
                    pGraphics.DrawRectangle(oPen, oCanvas.PDFToScreen(this.GetBoundingRectangle()));
                    break;
            }
        }

        /// <summary>
        /// These helpers reach the base rectangle handling directly, bypassing this class's own
        /// mouse overrides.
        /// </summary>
        protected void MouseDownLeftRectangle(BBMouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseDownLeft(e, pAnnotation);
        }

        protected void MouseUpLeftRectangle(BBMouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseUpLeft(e, pAnnotation);
        }

        /// <summary>
        /// Right presses are ignored by the rectangle helpers.
        /// </summary>
        protected void MouseDownRightRectangle(BBMouseEventArgs e, Annotation pAnnotation)
        {
        }

        /// <summary>
        /// Both move helpers call the same base move handler.
        /// </summary>
        protected void MouseMoveRectangle(BBMouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseMove(e, pAnnotation);
        }

        protected void MouseMoveLeftRectangle(BBMouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseMove(e, pAnnotation);
        }
    }
}
