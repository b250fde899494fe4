/*
 * Turns mouse, keyboard and text-insertion input into edits on a PDFRichText document, tracking a
 * cursor index, an optional selection anchor and a queue of styles waiting for the next typed
 * character. Layout comes from a DeviceRTRenderer that is rebuilt each time RichText is assigned.
 * Cursor movement, hit testing, caret geometry and selection drawing all walk its WordWrappedLines
 * and add up line counts to map a document-wide character index to a line. The container supplies
 * bounds, the Locked flag, the text transformation hooks and repaints through InvalidateRichText,
 * which most state changes call. A 500 ms timer flips the blink flag; KeyPress stops it and
 * PostKeyPress restarts it. RichText must be assigned before editing, navigation or painting,
 * because most of those members use the document and renderer directly.
 */
using System.Collections.Generic;
using System;
using Mirilix.PDF.Fonts.RichText.Elements;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.PDF.Fonts.RichText.Renderers;
using static Mirilix.PDF.Fonts.RichText.Renderers.ARTRenderer;
using Mirilix.PDF.ContentEditing;
using Mirilix.Core.Framework;
using Mirilix.PDF.Views;
using Mirilix.PDF.Annotations;
using Mirilix.PDF;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Core.Utilities;
using Mirilix.PDF.Dependencies;
using Mirilix.Apple.PDF;
namespace Mirilix.Framework.Support.Annotations.RichText
{
    /// <summary>
    /// Holds the editing state for one rich-text session; every instance takes a distinct ID from a
    /// static counter in its constructor.
    /// </summary>
    public class RichTextEditor
    {
        #region Delegates

        public delegate void RichTextHandler();
        /// <summary>
        /// The ref parameters let a handler replace, in place, the text, the rich copy item and the
        /// selection bounds before they are used.
        /// </summary>
        public delegate bool TransformTextHandler(bool pShift, bool pCtrl, ref string pText, ref RichTextCopyItem pRichText, ref int pSelStart, ref int pSelEnd);
        public delegate void RichTextActiveElementsHandler(List<AElement> pActiveElements);

        #endregion

        #region Events

        /// <summary>
        /// Raised with the live m_oActiveElements list itself, so a subscriber that keeps the
        /// reference sees later changes made by UpdateActiveElements.
        /// </summary>
        public event RichTextActiveElementsHandler OnActiveElementsChange;
        /// <summary>
        /// Raised only from ForceUnregister.
        /// </summary>
        public event RichTextHandler OnForceUnregister;

        /// <summary>
        /// Re-raised from m_oRichText_OnTextChanged after the cached up/down X is cleared, so
        /// listeners get the document's own change arguments.
        /// </summary>
        public event PDFRichText.HandlerTextChange OnTextChanged;

        #endregion

        #region Member Variables
        /// <summary>
        /// Assigned once in the constructor from ID_COUNTER, starting at 0 for the first editor.
        /// </summary>
        public uint ID
        {
            get { return m_iID; }
        }

        /// <summary>
        /// Internal entry point that lets other code in the assembly ask every OnForceUnregister
        /// subscriber to detach; it does nothing when there are none.
        /// </summary>
        internal void ForceUnregister()
        {
            if (OnForceUnregister != null)
                OnForceUnregister();
        }

        /// <summary>
        /// Provides bounds, lock state, transform hooks and repaint; the constructor subscribes to
        /// its OnResize.
        /// </summary>
        private IRichTextEditorContainer m_oContainer;
        private PDFRichText m_oRichText;
        /// <summary>
        /// Null until RichText is set to a non-null document, and recreated on each new assignment.
        /// </summary>
        private DeviceRTRenderer m_oRichTextRenderer;

        /// <summary>
        /// Passed, together with the word-wrap mode, to every DeviceRTRenderer this editor creates.
        /// </summary>
        private DisplayModeEnu m_eDisplayMode;
        private WordWrapModeEnu m_eWordWrapMode;

        private bool m_bEnabled;

        /// <summary>
        /// Insertion index into the document's flat character sequence, between 0 and
        /// m_oRichText.Count; GetCursor pulls it back into that range when it drifts past Count.
        /// </summary>
        private int m_iCursorPos;
        /// <summary>
        /// Tells apart the two caret places that share one index at a soft wrap: false draws the
        /// caret after the last character of the upper line, true draws it at the start of the
        /// following line.
        /// </summary>
        private bool m_bCursorOnNextLine;
        /// <summary>
        /// Selection anchor; -1 means no selection. The selected range is the half-open span
        /// between anchor and cursor, in either order. An anchor equal to the cursor, as left by a
        /// click, is an empty selection.
        /// </summary>
        private int m_iSelectionStartPos;
        /// <summary>
        /// Set only through the six-argument UpdateCursor; while true, Paint draws no selection
        /// highlight.
        /// </summary>
        private bool m_bInterimSelection;
        /// <summary>
        /// True from a single-click MouseDownLeft inside the bounds until MouseUpLeft; while it is
        /// set, MouseMoveLeft moves the cursor and keeps the anchor.
        /// </summary>
        private bool m_bMouseSelecting;
        /// <summary>
        /// -1 marks the value as not computed; text changes, clicks and drags reset it.
        /// </summary>
        private float m_fCachedUpDownX;
        /// <summary>
        /// Parent elements of the character at the cursor, or of every character in the selection,
        /// rebuilt by UpdateActiveElements.
        /// </summary>
        private List<AElement> m_oActiveElements;
        /// <summary>
        /// Styles chosen while nothing is selected. ProcessStyleQueue applies them to the next
        /// inserted character and then empties the list; clicks, drags and each KeyPress also clear
        /// it.
        /// </summary>
        private List<RichTextStyleItem> m_oStyleQueue;

        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, so the blink handler runs
        /// off the thread that handles input.
        /// </summary>
        private System.Timers.Timer m_oCursorTimer;
        private bool m_bCursorToggle;
        /// <summary>
        /// Set by each edit path and by the Margin setter; cleared by ClearDirty, by assigning a
        /// null RichText, or by assigning a document that keeps its own content.
        /// </summary>
        private bool m_bDirty;
        private bool m_bUndoSnapshotInitial;

        /// <summary>
        /// Modifier state passed to the container's TransformText from KeyPress.
        /// </summary>
        private bool m_bCTRLDown;
        private bool m_bSHIFTDown;
        #endregion

        private static uint ID_COUNTER = 0;
        private uint m_iID;

        #region Constructors

        /// <summary>
        /// Starts disabled, with no document or renderer. The blink timer is created here but runs
        /// only once Enabled is set to true.
        /// </summary>
        public RichTextEditor(IRichTextEditorContainer pContainer, DisplayModeEnu pDisplayMode, WordWrapModeEnu pWordWrapMode)
        {
            m_oContainer = pContainer;
            m_oRichText = null;
            m_oRichTextRenderer = null;

            m_eDisplayMode = pDisplayMode;
            m_eWordWrapMode = pWordWrapMode;

            m_bEnabled = false;

            m_iCursorPos = 0;
            m_bCursorOnNextLine = false;
            m_iSelectionStartPos = -1;
            m_bInterimSelection = false;
            m_bMouseSelecting = false;
            m_fCachedUpDownX = -1;
            m_oActiveElements = new List<AElement>();
            m_oStyleQueue = new List<RichTextStyleItem>();

            m_oCursorTimer = new System.Timers.Timer();
            // With a 500 ms interval the caret switches between shown and hidden twice a second.
            m_oCursorTimer.Interval = 500.0;
            m_oCursorTimer.Elapsed += new System.Timers.ElapsedEventHandler(m_oCursorTimer_Elapsed);
            m_bCursorToggle = false;
            m_bDirty = false;

            // Keeps the renderer's bounds matched to the container whenever it resizes.
            m_oContainer.OnResize += new RichTextHandler(m_oContainer_OnResize);
            m_bUndoSnapshotInitial = true;
            m_bCTRLDown = false;
            m_bSHIFTDown = false;
            // Post-increment: this instance gets the current counter value and the next instance
            // gets one more.
            m_iID = ID_COUNTER++;
        }

        public bool CanUndo
        {
            get { return false; }
        }

        public bool CanRedo
        {
            get { return false; }
        }

        public bool Undo()
        {
            
            return false;
        }

        public bool Redo()
        {

            return false;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs on each timer tick and inverts the blink state; the true passed to
        /// InvalidateRichText is the only place that argument is true in this class.
        /// </summary>
        private void m_oCursorTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            m_bCursorToggle = !m_bCursorToggle;

            m_oContainer.InvalidateRichText(true);
        }

        /// <summary>
        /// Does nothing until a document and renderer exist. Otherwise it copies the container's
        /// new rectangle into the renderer and requests a repaint.
        /// </summary>
        private void m_oContainer_OnResize()
        {
            if (m_oRichTextRenderer != null)
            {
                m_oRichTextRenderer.RectangleF = m_oContainer.RectangleF;

                m_oContainer.InvalidateRichText(false);
            }
        }

        private void m_oRichText_OnTextChanged(PDFRichText.TextChangeArgs pArgs)
        {
            // Since the actual text changed invalidate this, it needs to be re-calculated on next move
            m_fCachedUpDownX = -1;

            if (OnTextChanged != null)
                OnTextChanged(pArgs);
        }

        #endregion


        #region Style Queue

        /// <summary>
        /// Scans from the newest entry to the oldest, so the most recently queued item of the
        /// requested kind wins. Example: a queue of FONTSIZE 10, TEXTCOLOR, FONTSIZE 14 gives 14
        /// for FONTSIZE. When no item matches it returns false with pStyleObj null.
        /// </summary>
        public bool LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu pStyleEnu, out object pStyleObj)
        {
            pStyleObj = null;

            int iCount = m_oStyleQueue.Count;

            if (iCount > 0)
            {
                for (int i = iCount - 1; i >= 0; i--)
                {
                    RichTextStyleItem oStyleItem = m_oStyleQueue[i];

                    if (oStyleItem.StyleEnu == pStyleEnu)
                    {
                        pStyleObj = oStyleItem.Style;

                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the live queue, not a copy.
        /// </summary>
        public List<RichTextStyleItem> StyleQueue
        {
            get { return m_oStyleQueue; }
        }

        public bool MarginSet
        {
            get { return m_oRichText.Body.MarginSet; }
        }

        /// <summary>
        /// Reads and writes the body margin directly. The setter marks the editor dirty and raises
        /// a zero-range text change so listeners relayout before the repaint.
        /// </summary>
        public float Margin
        {
            get { return m_oRichText.Body.Margin; }
            set 
            { 
                m_bDirty = true;

                m_oRichText.Body.Margin = value;

                m_oRichText.DoTextChanged(0, 0, 0);

                m_oContainer.InvalidateRichText(false);
            }
        }

        /// <summary>
        /// Applies a style either to a character range in the document or, when there is nothing to
        /// apply it to, to the style queue for the next typed character. The range path marks the
        /// editor dirty and refreshes active elements only when PDFRichText.SetStyle reports a
        /// change. Does nothing while the container is locked.
        /// </summary>
        public void SetStyle(PDFRichText.RichTextStyleSetEnu pStyle, object pStyleObj)
        {
            if (m_oContainer.Locked)
                return;

            // With an empty document the start is forced to 0 and bHasSelection below becomes
            // true, so the style goes to the document range path unless the paragraph branch sends
            // it to the queue.
            bool bBlankRTF = m_oRichText.Count == 0;

            int iSelectionStart = m_iSelectionStartPos;
            int iCursorPos = m_iCursorPos;
            if (bBlankRTF)
            {
                iSelectionStart = 0;
            }
            else if (iSelectionStart > iCursorPos)
            {
                int iTemp = iSelectionStart;
                iSelectionStart = iCursorPos;
                iCursorPos = iTemp;
            }

            bool bStoreInQueue = false;

            // Justification and list style act on whole lines, so the range widens to run from the
            // first character of the first active line to the last character of the last one, even
            // when nothing is selected.
            if (pStyle == PDFRichText.RichTextStyleSetEnu.TEXTJUSTIFICATION ||
                pStyle == PDFRichText.RichTextStyleSetEnu.UNORDERED_LIST)
            {
                List<RTLine> vRichTextLines = ActiveLines;

                if (vRichTextLines.Count > 0)
                {
                    RTLine oStartLine = vRichTextLines[0];
                    RTLine oEndLine = vRichTextLines[vRichTextLines.Count - 1];

                    iSelectionStart = m_oRichText.IndexOf(oStartLine[0]);
                    iCursorPos = m_oRichText.IndexOf(oEndLine[oEndLine.Count - 1]);

                    // Moves the end past the document's final character so it falls inside the
                    // range. Example: with Count 20 and active lines ending at index 19, the end
                    // becomes 20.
                    if (iCursorPos == m_oRichText.Count - 1)
                        iCursorPos = m_oRichText.Count;
                }
                else
                {
                    // Since we don't actually modify the style here, if no char is selected (selecting the carriage return it okay though)
                    // just store the style to be applied to the next character
                    bStoreInQueue = true;
                }
            }

            // && binds tighter than ||, so this reads (start set and different from the cursor) or
            // empty document.
            bool bHasSelection = iSelectionStart >= 0 && iSelectionStart != iCursorPos || bBlankRTF;

            // Queue path. An entry with the same Comparer and Setter is replaced in place, so each
            // kind of style is pending at most once. TEXTCOLOR and INTERIMSELECTED_TEXTCOLOR
            // replace each other. Otherwise the item is appended.
            if (!bHasSelection || bStoreInQueue)
            {
                RichTextStyleItem oItem = m_oRichText.GetRichTextStyleItem(pStyle, pStyleObj);

                for (int i = 0; i < m_oStyleQueue.Count; i++)
                {
                    RichTextStyleItem oStyleItem = m_oStyleQueue[i];

                    if (oStyleItem.Comparer == oItem.Comparer && oStyleItem.Setter == oItem.Setter)
                    {
                        m_oStyleQueue[i] = oItem;

                        return;
                    }
                    else if ((oStyleItem.StyleEnu == PDFRichText.RichTextStyleSetEnu.INTERIMSELECTED_TEXTCOLOR &&
                        pStyle == PDFRichText.RichTextStyleSetEnu.TEXTCOLOR) ||
                        (oStyleItem.StyleEnu == PDFRichText.RichTextStyleSetEnu.TEXTCOLOR &&
                        pStyle == PDFRichText.RichTextStyleSetEnu.INTERIMSELECTED_TEXTCOLOR))
                    {
                        m_oStyleQueue[i] = oItem;

                        return;
                    }
                }

                m_oStyleQueue.Add(oItem);

                return;
            }
            else if (iSelectionStart >= 0 && m_oRichText.SetStyle(pStyle, pStyleObj, iSelectionStart, iCursorPos))
            {
                m_bDirty = true;
                UpdateActiveElements();

                m_oContainer.InvalidateRichText(false);

                return;
            }
        }

        /// <summary>
        /// Raises OnActiveElementsChange only when something was actually removed, so listeners can
        /// drop any pending-style display without getting events for an already empty queue.
        /// </summary>
        private void ClearStyleQueue()
        {
            if (m_oStyleQueue.Count > 0)
            {
                m_oStyleQueue.Clear();

                if (OnActiveElementsChange != null)
                    OnActiveElementsChange(m_oActiveElements);
            }
        }

        /// <summary>
        /// Inserts one character at pCursorPos and returns whether it did so; callers advance the
        /// cursor only on true. It returns false, with nothing inserted, while the container is
        /// locked or when the renderer's CanAdd is false. Without queued styles this is a plain
        /// Insert. With styles it builds a new element for the character and applies every queued
        /// style to it. The queue is emptied in both cases, so queued styles reach one character
        /// only.
        /// </summary>
        internal bool ProcessStyleQueue(int pCursorPos, char pChar, bool pTriggerEvent)
        {
            if (m_oContainer.Locked)
                return false;

            if (!m_oRichTextRenderer.CanAdd)
                return false;

            m_bDirty = true;

            int iCount = m_oStyleQueue.Count;
            if (iCount == 0)
            {
                m_oRichText.Insert(pCursorPos, pChar, pTriggerEvent);
            }
            else
            {
                AElement oElementToApply = null;
                // Chooses where the styled element comes from: the body itself when the document
                // has no characters and no children, a new trailing span when inserting at or past
                // the end, otherwise a span inserted before the character now at that index.
                if (m_oRichText.Count == 0 && m_oRichText.Body.Children.Count == 0)
                {
                    oElementToApply = m_oRichText.Body;
                    oElementToApply.AddTextElement();
                }
                else if (pCursorPos >= m_oRichText.Count)
                {
                    oElementToApply = m_oRichText.AddSpan();
                }
                else
                {
                    RTChar oChar = m_oRichText[pCursorPos];
                    TextElement oElement = oChar.Parent;

                    oElementToApply = oElement.InsertSpanBefore(oChar);
                }

                if (oElementToApply != null)
                {
                    TextElement oElement = oElementToApply.Children[0] as TextElement;
                    RTChar oChar = oElement.Add(pChar);

                    // Places the character created by oElement.Add at pCursorPos in the document's
                    // indexing. false holds back the change event, so it is raised once below,
                    // after the styles are on the element.
                    m_oRichText.InsertUnsafe(pCursorPos, oChar, false);

                    foreach (RichTextStyleItem oItem in m_oStyleQueue)
                    {
                        oItem.ApplyStyle(oElementToApply);
                    }

                    // Reports a one-character change; inserting at index 7 reports start 7, end 8,
                    // from 7.
                    if (pTriggerEvent)
                        m_oRichText.DoTextChanged(pCursorPos, pCursorPos + 1, pCursorPos);

                    UpdateActiveElements();

                    m_oContainer.InvalidateRichText(false);
                }
            }

            // Runs on both paths, so the queue is always empty after a successful insert.
            m_oStyleQueue.Clear();

            return true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Enabling shows the caret at once, starts the blink timer, forces a word wrap so line
        /// data is current for cursor math, and repaints. Disabling hides the caret and stops the
        /// timer without a repaint.
        /// </summary>
        public bool Enabled
        {
            get { return m_bEnabled; }
            set
            {
                m_bEnabled = value;
                m_bCursorToggle = m_bEnabled;

                m_oCursorTimer.Enabled = m_bEnabled;

                if (value && m_oRichTextRenderer != null)
                    m_oRichTextRenderer.ForceWordWrap();

                if (m_bEnabled)
                    m_oContainer.InvalidateRichText(false);
            }
        }

        public ARTRenderer RichTextRenderer
        {
            get { return m_oRichTextRenderer; }
        }

        /// <summary>
        /// Assigning the current instance again changes nothing. Otherwise the old document's
        /// OnTextChanged subscription is removed and a new renderer is built over the container's
        /// rectangle. Assigning null clears the document, the renderer and the dirty flag.
        /// </summary>
        public PDFRichText RichText
        {
            get 
            {
                return m_oRichText; 
            }
            set 
            {
                if (m_oRichText != null && m_oRichText != value)
                    m_oRichText.OnTextChanged -= m_oRichText_OnTextChanged;

                if (m_oRichText != value)
                {
                    if (value != null)
                    {
                        bool bDifferentHost = false;

                        // Two documents count as belonging together only when both exist and share
                        // the same Host.
                        if (m_oRichText != null && value != null && m_oRichText.Host != value.Host)
                            bDifferentHost = true;
                    
                        string sOldRichText = null;
                        
                        // With the same host, the old content is serialised so it can be loaded
                        // into the new object, carrying the edits across while the dirty state
                        // stays as it was.
                        if ( m_oRichText != null && !bDifferentHost)
                            sOldRichText = m_oRichText.SaveXML();


                        m_oRichText = value;

                        if (sOldRichText != null)
                        {
                            m_oRichText.LoadXML(sOldRichText);
                        }
                        else
                        {
                            m_bDirty = false;
                            m_bUndoSnapshotInitial = true;
                            
                        }

                        // Subscribing after LoadXML means any change events raised while loading
                        // do not reach this editor's handler.
                        m_oRichText.OnTextChanged += m_oRichText_OnTextChanged;

                        m_oRichTextRenderer = new DeviceRTRenderer(m_oRichText, m_oContainer.RectangleF, m_eDisplayMode, m_eWordWrapMode);
                    }
                    else
                    {
                        m_oRichText = null;
                        m_oRichTextRenderer = null;
                        m_bDirty = false;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the cursor, the selection, the mouse drag and the style queue, but keeps the
        /// document, the dirty flag and the timer state. Active elements are cleared without
        /// raising OnActiveElementsChange.
        /// </summary>
        public void Reset()
        {
            m_bCursorToggle = false;

            m_oActiveElements.Clear();

            m_oContainer.InvalidateRichText(false);

            m_iCursorPos = 0;
            m_bCursorOnNextLine = false;
            m_iSelectionStartPos = -1;
            m_bMouseSelecting = false;
            m_fCachedUpDownX = -1;
            m_oStyleQueue.Clear();
        }

        public List<AElement> ActiveElements
        {
            get { return m_oActiveElements; }
        }

        /// <summary>
        /// Collects the wrapped lines that hold the cursor or the selection, in document order and
        /// without duplicates. Without a selection it returns the line of the character at the
        /// cursor. When the cursor is at the end of the text, it returns the line of the last
        /// character, or nothing if that character is a return. An empty document gives an empty
        /// list. Example: a selection 3..12 over lines covering 0..7 and 8..15 returns both lines.
        /// Each character is matched by searching every line.
        /// </summary>
        public List<RTLine> ActiveLines
        {
            get
            {
                List<RTLine> vActiveLines = new List<RTLine>();

                List<RTLine> vWordWrappedLines = m_oRichTextRenderer.WordWrappedLines;

                if (!HasSelection)
                {
                    int iCount = m_oRichText.Count;

                    if (m_iCursorPos < iCount)
                    {
                        RTChar oChar = m_oRichText[m_iCursorPos];

                        foreach (RTLine oLine in vWordWrappedLines)
                        {
                            if (oLine.Contains(oChar))
                            {
                                vActiveLines.Add(oLine);
                                break;
                            }
                        }
                    }
                    else if (m_iCursorPos == iCount && m_iCursorPos > 0)
                    {
                        int i = m_iCursorPos - 1;

                        RTChar oChar = m_oRichText[i];

                        if (oChar.Char != '\r')
                        {
                            foreach (RTLine oLine in vWordWrappedLines)
                            {
                                if (oLine.Contains(oChar))
                                {
                                    vActiveLines.Add(oLine);
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    int iStart = m_iSelectionStartPos;
                    int iEnd = m_iCursorPos;

                    if (iStart > iEnd)
                    {
                        int iTemp = iStart;
                        iStart = iEnd;
                        iEnd = iTemp;
                    }

                    for (int i = iStart; i < iEnd; i++)
                    {
                        RTChar oChar = m_oRichText[i];

                        foreach (RTLine oLine in vWordWrappedLines)
                        {
                            if (oLine.Contains(oChar))
                            {
                                if (!vActiveLines.Contains(oLine))
                                    vActiveLines.Add(oLine);
                                break;
                            }
                        }
                    }
                }

                return vActiveLines;
            }
        }

        /// <summary>
        /// Defaults to dropping trailing whitespace from the measured size.
        /// </summary>
        public BBSizeF GetPreferredSize(WordWrapModeEnu pWordWrapMode) 
        {
            return GetPreferredSize(pWordWrapMode, true);
        }

        /// <summary>
        /// Returns BBSizeF.Empty while no renderer exists.
        /// </summary>
        public BBSizeF GetPreferredSize(WordWrapModeEnu pWordWrapMode, bool pDropTrailingWhitespace)
        {
            if (m_oRichTextRenderer != null)
                return m_oRichTextRenderer.GetPreferredSize(pWordWrapMode, pDropTrailingWhitespace);

            return BBSizeF.Empty;
        }

        public bool Dirty
        {
            get { return m_bDirty; }
        }

        public void SetDirty()
        {
            m_bDirty = true;
        }

        public void ClearDirty()
        {
            m_bDirty = false;
        }

        /// <summary>
        /// The caret is always hidden while a non-empty selection exists, whatever the blink phase.
        /// </summary>
        public bool CursorToggle
        {
            get
            {
                if (HasSelection)
                    return false;

                return m_bCursorToggle;
            }
        }


        public IRichTextEditorContainer RichTextContainer
        {
            get { return m_oContainer; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Inserts a string at the cursor after deleting any selection. The text first goes through
        /// the container's TransformText, which may rewrite it or replace the rich copy item. When
        /// TransformText returns false nothing is inserted. PostTransformText is called in either
        /// case unless the container is locked. Does nothing while the container is locked.
        /// </summary>
        public void InsertText(string pText)
        {
            if (m_oContainer.Locked)
                return;
            if (HasSelection)
                DeleteSelection();

            string sTextToProcess = pText;

            // DeleteSelection normally leaves the anchor at -1, so start and end both equal the
            // cursor; the swap orders them when an anchor is still set.
            int iStart = m_iSelectionStartPos >= 0 ? m_iSelectionStartPos : m_iCursorPos;
            int iEnd = m_iCursorPos;
            if (iStart > iEnd)
            {
                int iTemp = iStart;
                iStart = iEnd;
                iEnd = iTemp;
            }

            string sTextOrig = sTextToProcess;

            // Null when the container does not support rich transforms; otherwise the text wrapped
            // with the styles found at the cursor.
            IRichTextCopyItem oRichTextDataToProcess = BuildRichTextChange(sTextToProcess);
            IRichTextCopyItem oRichTextDataOrig = oRichTextDataToProcess;

            if (m_oContainer.TransformText(false, false, ref sTextToProcess, ref oRichTextDataToProcess, ref iStart, ref iEnd))
            {
                // Reference comparison: the pasted item is used only when the handler returned a
                // different object and left the plain text unchanged; otherwise the plain text
                // path runs.
                if (oRichTextDataToProcess != null && oRichTextDataOrig != oRichTextDataToProcess && sTextOrig == sTextToProcess)
                {
                    // if a rich text item was returned and its different from the item we started with copy the item
                    m_oStyleQueue.Clear();
                    m_oRichText.Paste(oRichTextDataToProcess, m_iCursorPos);
                    m_bDirty = true;

                    // Moves past the pasted text and clears the anchor.
                    UpdateCursor(m_iCursorPos + oRichTextDataToProcess.TextLength, -1, false);
                }
                else
                {
                    // Example: cursor 10 and text "abc" give iInsertPos 13 and a change report of
                    // start 10, end 13, from 10, which stays the same when the first character
                    // goes through the style queue.
                    int iTextLen = sTextToProcess.Length;
                    int iCursorPos = m_iCursorPos;
                    int iInsertPos = iCursorPos + iTextLen;
                    int iStartInsertPos = iCursorPos;
                    int iEndInsertedPos = iStartInsertPos + sTextToProcess.Length;
                    int iFrom = iCursorPos;

                    // Queued styles apply to one character only, and that is the first character of
                    // the text, placed first at the cursor. The rest is inserted after it, so the
                    // styled character ends up at the start of the inserted run. Throws if the
                    // transformed text is empty.
                    if (m_oStyleQueue.Count > 0)
                    {
                        ProcessStyleQueue(iCursorPos, sTextToProcess[0], false);
                        sTextToProcess = sTextToProcess.Remove(0, 1);
                        ++iCursorPos;
                    }

                    // false suppresses the per-insert event; the single DoTextChanged below covers
                    // the whole run, including the styled first character.
                    m_oRichText.Insert(iCursorPos, sTextToProcess, false);

                    m_oRichText.DoTextChanged(iStartInsertPos, iEndInsertedPos, iFrom);

                    m_bDirty = true;

                    UpdateCursor(iInsertPos, -1, false);
                }

                // When the renderer reports that it trimmed text, the cursor moves to the new end
                // of the document so it cannot point past it.
                if (m_oRichTextRenderer.TrimExtraText())
                    UpdateCursor(m_oRichText.Count, -1, false);
            }

            m_oContainer.PostTransformText();
        }

        public int CursorPos
        {
            get { return m_iCursorPos; }
        }

        public bool CursorOnNextLine
        {
            get { return m_bCursorOnNextLine; }
        }

        public int SelectionPos
        {
            get { return m_iSelectionStartPos; }
        }

        public bool InterimSelection
        {
            get { return m_bInterimSelection; }
        }

        /// <summary>
        /// Forces the caret visible and repaints, so it shows at once on key down instead of
        /// waiting for the next timer flip.
        /// </summary>
        public void KeyDown(string pKey)
        {
            m_bCursorToggle = true;
            m_oContainer.InvalidateRichText(false);
        }

        /// <summary>
        /// A press inside the bounds moves the cursor to the hit character and sets the anchor
        /// equal to it, giving an empty selection that a drag can extend. One click starts drag
        /// selection, two clicks select the word there, and other click counts only place the
        /// cursor. A press outside clears the selection and keeps the cursor.
        /// </summary>
        public void MouseDownLeft(BBMouseEventArgs e)
        {
            if (m_oContainer.RectangleF.Contains(e.Location))
            {
                bool bCursorOnNextLine;
                int iNewPost = GetCursorPositionFromPoint(BBPoint.Round(e.Location), out bCursorOnNextLine);

                // The anchor equals the new position, so HasSelection is false, yet MouseMoveLeft
                // keeps this anchor while moving the cursor.
                UpdateCursor(iNewPost, iNewPost, bCursorOnNextLine, true);

                // A click cancels pending styles, because they belonged to the previous caret
                // position.
                ClearStyleQueue();

                m_fCachedUpDownX = -1;

                m_bCursorToggle = true;
                switch (e.Clicks)
                {
                    case 1:
                        {
                            m_bMouseSelecting = true;
                            m_oContainer.InvalidateRichText(false);
                            break;
                        }
                    case 2:
                        {
                            SelectWordFromPosition();
                            break;
                        }
                }
            }
            else
            {
                // Outside the editing rectangle only the anchor is cleared; the queue and the
                // mouse-selecting flag are left as they are.
                UpdateCursor(m_iCursorPos, -1, true);
            }
        }

        public void MouseUpLeft(BBMouseEventArgs e)
        {
            m_bMouseSelecting = false;
        }

        /// <summary>
        /// Extends the selection during a drag. It updates and repaints only when the hit position
        /// or its next-line flag actually changed, which avoids a repaint on every small mouse
        /// move.
        /// </summary>
        public void MouseMoveLeft(BBMouseEventArgs e)
        {
            if (m_bMouseSelecting)
            {
                bool bCursorOnNextLine;
                int iNewPost = GetCursorPositionFromPoint(BBPoint.Round(e.Location), out bCursorOnNextLine);

                if (m_iCursorPos != iNewPost || m_bCursorOnNextLine != bCursorOnNextLine)
                {
                    m_fCachedUpDownX = -1;

                    UpdateCursor(iNewPost, m_iSelectionStartPos, bCursorOnNextLine, false);

                    ClearStyleQueue();

                    m_oContainer.InvalidateRichText(false);
                }
            }
        }

        /// <summary>
        /// Handles one typed character. Backspace deletes the selection or the character before the
        /// cursor. Both return and line feed insert a '\r' when the renderer allows another line.
        /// Characters from 32 upward go through TransformText and are inserted one by one. The
        /// blink timer is stopped during handling; afterwards the anchor is usually cleared, the
        /// queue emptied and PostKeyPress restarts the blink.
        /// </summary>
        public void KeyPress(char pChar)
        {
            m_oCursorTimer.Enabled = false;

            bool bTransformAttempted = false;
            bool bResetSelection = false;

            switch ((int)pChar)
            {
                case (int)'\b':
                    {
                        if (HasSelection)
                        {
                            DeleteSelection();
                        }
                        else
                        {
                            if (!m_oContainer.Locked)
                            {
                                if (m_iCursorPos > 0)
                                {
                                    // The cursor moves back first, so the delete removes the
                                    // character at the new cursor index; cursor 5 becomes 4 and
                                    // the character at index 4 is removed.
                                    UpdateCursor(m_iCursorPos - 1, false);
                                    m_oRichText.Delete(m_iCursorPos);
                                    m_bDirty = true;
                                }
                            }
                        }

                        bResetSelection = true;
                    }
                    break;
                case (int)'\r':
                // A line feed is stored as '\r', the same as a return.
                case (int)'\n':
                    {
                        if (!m_oContainer.Locked)
                        {
                            if (HasSelection)
                            {
                                DeleteSelection();
                            }

                            // When the renderer refuses another line, the selection may already be
                            // deleted but no return is inserted.
                            if (m_oRichTextRenderer.CanAddLineReturn)
                            {
                                m_oRichText.Insert(m_iCursorPos, '\r');

                                UpdateCursor(m_iCursorPos + 1, false);

                                m_bDirty = true;
                            }

                            bResetSelection = true;
                        }
                    }
                    break;
                default:
                    {
                        // Control characters below 32 other than those above, tab included, make
                        // no edit but still clear the queue and restart the blink.
                        if ((int)pChar >= 32)
                        {
                            if (!m_oContainer.Locked)
                            {
                                if (HasSelection)
                                    DeleteSelection();

                                string sTextToProcess = new string(pChar, 1);

                                int iStart = m_iSelectionStartPos >= 0 ? m_iSelectionStartPos : m_iCursorPos;
                                int iEnd = m_iCursorPos;
                                if (iStart > iEnd)
                                {
                                    int iTemp = iStart;
                                    iStart = iEnd;
                                    iEnd = iTemp;
                                }

                                bTransformAttempted = true;

                                string sTextOrig = sTextToProcess;

                                IRichTextCopyItem oRichTextDataToProcess = BuildRichTextChange(sTextToProcess);
                                IRichTextCopyItem oRichTextDataOrig = oRichTextDataToProcess;

                                if (m_oContainer.TransformText(m_bSHIFTDown, m_bCTRLDown, ref sTextToProcess, ref oRichTextDataToProcess, ref iStart, ref iEnd))
                                {
                                    int iInsertPos = m_iCursorPos;

                                    // The returned rich item is pasted only while unlocked and
                                    // when the renderer can still add text; otherwise nothing is
                                    // inserted and the cursor stays where it was.
                                    if (oRichTextDataToProcess != null && oRichTextDataOrig != oRichTextDataToProcess && sTextOrig == sTextToProcess)
                                    {
                                        // if a rich text item was returned and its different from the item we started with copy the item
                                        if (!m_oContainer.Locked && m_oRichTextRenderer.CanAdd)
                                        {
                                            m_bDirty = true;
                                            m_oStyleQueue.Clear();
                                            m_oRichText.Paste(oRichTextDataToProcess, m_iCursorPos);
                                            iInsertPos += oRichTextDataToProcess.TextLength;
                                        }
                                    }
                                    else
                                    {
                                        if (sTextToProcess.Length > 0)
                                        {
                                            int iStartPos = iInsertPos;
                                            int iInsertedEndPos = iInsertPos + sTextToProcess.Length;
                                            int iFromPos = iInsertPos;
                                            // Each character goes through ProcessStyleQueue; the
                                            // first call uses up any queued styles. The insert
                                            // position advances only for characters actually
                                            // added, so when the renderer stops accepting text the
                                            // cursor stays after the last one added.
                                            foreach (char cChar in sTextToProcess)
                                            {
                                                if (ProcessStyleQueue(iInsertPos, cChar, false))
                                                    ++iInsertPos;
                                            }

                                            m_oRichText.DoTextChanged(iStartPos, iInsertedEndPos, iFromPos);
                                        }
                                    }

                                    UpdateCursor(iInsertPos, false);
                                    bResetSelection = true;
                                }
                            }
                        }
                        break;
                    }
            }

            // Clears the anchor after backspace, after an unlocked return or line feed, and after
            // an accepted transform, keeping the cursor where the edit left it.
            if (bResetSelection)
                UpdateCursor(m_iCursorPos, -1, false);

            // Any styles still queued are dropped after every key, including keys that inserted
            // nothing.
            ClearStyleQueue();

            PostKeyPress(false);

            if (bTransformAttempted)
                m_oContainer.PostTransformText();
        }

        /// <summary>
        /// Shows the caret, repaints and restarts the blink timer. Callers inside the assembly can
        /// also ask it to rebuild the active elements first.
        /// </summary>
        internal void PostKeyPress(bool pUpdateActiveElements)
        {
            if (pUpdateActiveElements)
                UpdateActiveElements();

            m_bCursorToggle = true;
            m_oContainer.InvalidateRichText(false);

            m_oCursorTimer.Enabled = true;
        }

        /// <summary>
        /// Returns null unless the container supports rich transforms. Otherwise the style source
        /// is the body for an empty document, or else the parent of the parent of the character at
        /// the cursor, or of the last character when the cursor is at the end. The text and those
        /// styles go into a single group.
        /// </summary>
        private RichTextCopyItem BuildRichTextChange(string pText)
        {
            RichTextCopyItem oRichTextTransform = null;
            if (m_oContainer.SupportRichTextTransform)
            {

                int iCount = m_oRichText.Count;
                AElement oLastAElement = null;
                if (iCount == 0)
                    oLastAElement = m_oRichText.Body;
                else
                {
                    if (m_iCursorPos >= iCount)
                        oLastAElement = m_oRichText[m_oRichText.Count - 1].Parent.Parent;
                    else
                    {
                        RTChar oChar = m_oRichText[m_iCursorPos];
                        oLastAElement = oChar.Parent.Parent;
                    }
                }                    

                RichTextCopyItem.RichTextCopyItemItem oNew = new RichTextCopyItem.RichTextCopyItemItem(pText);

                oNew.Styles = oLastAElement.GetStylesForCopy();

                oRichTextTransform = new RichTextCopyItem();
                oRichTextTransform.AddGroup(oNew);
            }

            return oRichTextTransform;
        }

        /// <summary>
        /// Moves the cursor only; the anchor and the next-line flag keep their values.
        /// </summary>
        public void UpdateCursor(int pCursorPos, bool pUpdateSpelling)
        {
            m_iCursorPos = pCursorPos;

            UpdateActiveElements();
        }

        /// <summary>
        /// Sets the cursor and the anchor and clears the interim flag, but leaves the next-line
        /// flag unchanged.
        /// </summary>
        public void UpdateCursor(int pCursorPos, int pSelectionStartPos, bool pUpdateSpelling)
        {
            m_iCursorPos = pCursorPos;

            m_iSelectionStartPos = pSelectionStartPos;
            m_bInterimSelection = false;

            UpdateActiveElements();
        }

        /// <summary>
        /// Same as the six-argument form with both trailing flags false.
        /// </summary>
        public void UpdateCursor(int pCursorPos, int pSelectionStartPos, bool pCursorOnNextLine, bool pUpdateSpelling)
        {
            UpdateCursor(pCursorPos, pSelectionStartPos, pCursorOnNextLine, pUpdateSpelling, false, false);
        }

        /// <summary>
        /// The only overload that sets all four position fields; like the others it ends by
        /// rebuilding the active elements.
        /// </summary>
        public void UpdateCursor(int pCursorPos, int pSelectionStartPos, bool pCursorOnNextLine, bool pUpdateSpelling, bool pFromTSF, bool pInterimChar)
        {      
            m_iCursorPos = pCursorPos;
            m_iSelectionStartPos = pSelectionStartPos;

            m_bInterimSelection = pInterimChar;

            m_bCursorOnNextLine = pCursorOnNextLine;

            UpdateActiveElements();

            
        }

        /// <summary>
        /// Rebuilds m_oActiveElements from the cursor or the selection and raises
        /// OnActiveElementsChange only when the result differs from the current list. Returns at
        /// once for an empty document, leaving the list as it was.
        /// </summary>
        private void UpdateActiveElements()
        {
            int iCount = m_oRichText.Count;
            if (iCount == 0)
                return;

            if (m_iSelectionStartPos < 0 || m_iSelectionStartPos == m_iCursorPos)
            {
                RTChar oChar = null;
                // Uses the character at the cursor, or the one before it when the cursor is at the
                // end.
                if (m_iCursorPos < iCount)
                {
                    oChar = m_oRichText[m_iCursorPos];
                }
                else if (iCount > 0)
                {
                    oChar = m_oRichText[m_iCursorPos - 1];
                }

                // A character of type APPENDED_TEXT gives way to the character before it, unless
                // that one is a return, in which case it is kept.
                if (oChar.CharType == RTChar.CharTypeEnu.APPENDED_TEXT)
                {
                    if (m_iCursorPos > 0)
                    {
                        RTChar oSecondCharChar = m_oRichText[m_iCursorPos - 1];
                        if (oSecondCharChar.Char != '\r')
                            oChar = oSecondCharChar;
                    }
                }

                // Returns without an event when the single active element is already this
                // character's parent.
                if (m_oActiveElements.Count == 1 && m_oActiveElements[0] == oChar.Parent)
                    return;

                m_oActiveElements.Clear();
                if (oChar != null)
                    m_oActiveElements.Add(oChar.Parent);
                if (OnActiveElementsChange != null)
                    OnActiveElementsChange(m_oActiveElements);
            }
            else
            {
                int iStart = m_iSelectionStartPos;
                int iEnd = m_iCursorPos;
                if (iEnd < iStart)
                {
                    int iTemp = iStart;
                    iStart = iEnd;
                    iEnd = iTemp;
                }

                // Collects the distinct parent elements of every character in the half-open
                // selection range, keyed by element.
                Dictionary<AElement, int> ActiveElementsCount = new Dictionary<AElement, int>();

                for (int i = iStart; i < iEnd; i++)
                {
                    RTChar oChar = m_oRichText[i];

                    int iIndex;
                    if (ActiveElementsCount.TryGetValue(oChar.Parent, out iIndex))
                    {
                        ActiveElementsCount[oChar.Parent] = iIndex + 1;
                    }
                    else
                    {
                        ActiveElementsCount.Add(oChar.Parent, 1);
                    }
                }

                // Equal size and every current element present means the same set, because this
                // method fills the list only from one parent or from distinct dictionary keys; in
                // that case no event is raised.
                if (ActiveElementsCount.Count == m_oActiveElements.Count)
                {
                    bool bDuplicateFound = true;

                    foreach (AElement oElement in m_oActiveElements)
                    {
                        if (!ActiveElementsCount.ContainsKey(oElement))
                        {
                            bDuplicateFound = false;
                            break;
                        }
                    }

                    if (bDuplicateFound)
                    {
                        return;
                    }
                }

                m_oActiveElements.Clear();

                foreach (AElement oElement in ActiveElementsCount.Keys)
                {
                    m_oActiveElements.Add(oElement);
                }

                if (OnActiveElementsChange != null)
                    OnActiveElementsChange(m_oActiveElements);
            }
        }

        /// <summary>
        /// Computes the right-arrow target. Without extending a selection, an existing selection
        /// collapses to its later end. At a soft wrap the first press keeps the index and only
        /// moves the caret to the next line. Example: lines of 10 and 8 characters with no return
        /// after the first, cursor 10, flag false: returns 10 with the flag set; the next press
        /// then returns 11.
        /// </summary>
        public int GetNextCursorPosition(out bool pCursorOnNextLine, bool pSelecting)
        {
            pCursorOnNextLine = false;

            if (!pSelecting && HasSelection)
            {
                int iCursorPos = m_iCursorPos;
                int iSelectStart = m_iSelectionStartPos;

                if (iCursorPos > iSelectStart)
                {
                    return iCursorPos;
                }
                else
                {
                    return iSelectStart;
                }
            }

            int iCount = m_oRichText.Count;
            if (iCount == 0)
                return m_iCursorPos;

            // From the next-to-last character onward the result is Count, the end of the text.
            if (m_iCursorPos >= iCount - 1)
                return iCount;

            List<RTLine> vLines = m_oRichTextRenderer.WordWrappedLines;

            int iNumCharsChecked = 0;

            for (int i = 0; i < vLines.Count; i++)
            {
                RTLine oLine = vLines[i];

                if (m_iCursorPos == iNumCharsChecked + oLine.Count && oLine[oLine.Count - 1].Char != '\r' && !m_bCursorOnNextLine)
                {
                    pCursorOnNextLine = true;

                    return m_iCursorPos;
                }

                iNumCharsChecked += oLine.Count;
            }

            return m_iCursorPos + 1;
        }

        /// <summary>
        /// Computes the left-arrow target. Without extending a selection, an existing selection
        /// collapses to its earlier end and that index is returned. When extending, the selection
        /// is ignored so the cursor steps. A caret drawn at the start of a following line first
        /// returns to the end of the upper line without changing the index.
        /// </summary>
        public int GetPreviousCursorPosition(out bool pCursorOnNextLine, bool pSelecting)
        {
            pCursorOnNextLine = false;

            int iPos = m_iCursorPos;
            bool bHasSelection = HasSelection;
            if (!pSelecting)
            {
                if (bHasSelection)
                {
                    int iCursorPos = m_iCursorPos;
                    int iSelectStart = m_iSelectionStartPos;

                    if (iCursorPos < iSelectStart)
                        iPos = iCursorPos;
                    else
                        iPos = iSelectStart;
                }
            }
            else
            {
                bHasSelection = false;
            }

            int iCount = m_oRichText.Count;
            if (iCount == 0)
                return m_iCursorPos;

            if (iPos == 0)
                return 0;

            if (m_bCursorOnNextLine)
                return iPos;

            List<RTLine> vLines = m_oRichTextRenderer.WordWrappedLines;

            int iNumCharsChecked = 0;

            for (int i = 0; i < vLines.Count; i++)
            {
                RTLine oLine = vLines[i];

                if (i > 0)
                {
                    RTLine oPreviousLine = vLines[i - 1];

                    // For line i, iNumCharsChecked is that line's first index, so this is the
                    // index of the previous line's last character. Example: lines of 10 and 8
                    // characters with no return after the first and cursor 9: returns 8 with the
                    // next-line flag set.
                    int iPosSideCheck = iNumCharsChecked - 1;
                    
                    if (iPos == iPosSideCheck && oPreviousLine[oPreviousLine.Count - 1].Char != '\r')
                    {
                        pCursorOnNextLine = true;

                        return iPos - 1;
                    }
                }

                iNumCharsChecked += oLine.Count;
            }

            if (bHasSelection)
            {
                return iPos;
            }

            return iPos - 1;
        }

        /// <summary>
        /// Computes the Home target. A cursor just after a line-ending return is already at a line
        /// start and is returned as it is. Otherwise the start of the line holding the cursor is
        /// returned, with the next-line flag set for every line after the first. Example: lines of
        /// 10 and 8 characters, soft-wrapped, cursor 14: returns 10, flag true. Cursor 10 with flag
        /// false: returns 0. Cursor 10 with flag true: returns 10.
        /// </summary>
        public int GetCursorPositionStartOfLine(out bool pCursorOnNextLine)
        {
            pCursorOnNextLine = false;

            if (m_oRichText.Count == 0)
                return 0;

            int iNumCharsChecked = 0;
            List<RTLine> vLines = m_oRichTextRenderer.WordWrappedLines;

            for (int i = 0; i < vLines.Count; i++)
            {
                RTLine oLine = vLines[i];

                int iCount = oLine.Count;

                if (m_iCursorPos == iNumCharsChecked + iCount && oLine[iCount - 1].Char == '\r')
                    return m_iCursorPos;

                if (m_iCursorPos >= iNumCharsChecked && m_iCursorPos <= iNumCharsChecked + iCount && (m_iCursorPos < iNumCharsChecked + iCount || !m_bCursorOnNextLine))
                {
                    if (i > 0)
                        pCursorOnNextLine = true;
                    return iNumCharsChecked;
                }

                iNumCharsChecked += iCount;
            }

            return 0;
        }

        /// <summary>
        /// Computes the End target, placing the caret before a trailing return so it stays on the
        /// line. pCursorOnNextLine is always false on return. Example: lines of 10 characters
        /// (soft) and 8 characters ending in a return at index 17. Cursor 12 returns 17; cursor 10
        /// with flag false returns 10; cursor 10 with flag true returns 17.
        /// </summary>
        public int GetCursorPositionEndOfLine(out bool pCursorOnNextLine)
        {
            pCursorOnNextLine = false;

            if (m_oRichText.Count == 0)
                return 0;

            int iNumCharsChecked = 0;
            List<RTLine> vLines = m_oRichTextRenderer.WordWrappedLines;

            for (int i = 0; i < vLines.Count; i++)
            {
                RTLine oLine = vLines[i];

                int iCount = oLine.Count;

                int iCheckPos = m_iCursorPos;
                // && binds tighter than ||. A cursor just after a return, or one drawn on the next
                // line, is pushed one index forward so it matches the following line instead of
                // the one it ends.
                if (iCheckPos == iNumCharsChecked + iCount && oLine[iCount - 1].Char == '\r' || m_bCursorOnNextLine)
                    iCheckPos++;

                if (iCheckPos >= iNumCharsChecked && iCheckPos <= iNumCharsChecked + iCount)
                {
                    int iEnd = iNumCharsChecked + iCount;

                    if (oLine[iCount - 1].Char == '\r')
                        --iEnd;

                    return iEnd;
                }

                iNumCharsChecked += iCount;
            }

            return 0;
        }

        /// <summary>
        /// Maps a point to an index. The first line whose bottom plus a 1 px margin lies below the
        /// point is used, so points above the text fall to the first line and points below all
        /// lines give Count. Within the line, the index is that of the first character whose
        /// horizontal midpoint lies right of the point. Example: a character at X 40 and 10 wide
        /// has its midpoint at 45; X 44 lands before it and X 46 after it.
        /// </summary>
        public int GetCursorPositionFromPoint(BBPoint pPoint, out bool pCursorOnNextLine)
        {
            pCursorOnNextLine = false;

            List<RTLine> vLines = m_oRichTextRenderer.WordWrappedLines;

            int iNumChars = 0;
            for (int iLine = 0; iLine < vLines.Count; iLine++)
            {
                RTLine oLine = vLines[iLine];

                int iCount = oLine.Count;

                BBRectangleF oRectLine = oLine.RectangleF;

                float fBufferPixels = 1.0f;

                float fCheckHeight = oRectLine.Y + oRectLine.Height + fBufferPixels;
                if (pPoint.Y < fCheckHeight)
                {
                    for (int i = 0; i < iCount; i++)
                    {
                        RTChar oChar = oLine[i];

                        BBPointF oCharPos = m_oRichTextRenderer.GetCharacterPosition(oChar);
                        if (pPoint.X < oCharPos.X + (m_oRichTextRenderer.GetCharWidth(oChar) / 2))
                        {
                            // Clicking before the first character of a soft-wrapped continuation
                            // line sets the next-line flag, so the caret shows there and not at
                            // the end of the line above.
                            if (i == 0 && iLine > 0)
                            {
                                RTLine oPrevLine = vLines[iLine - 1];

                                if (oPrevLine[oPrevLine.Count - 1].Char != '\r')
                                    pCursorOnNextLine = true;
                            }

                            return iNumChars + i;
                        }
                    }

                    // A point past the last character lands before a trailing return, never after
                    // it.
                    if (oLine.Count > 0 && oLine[iCount - 1].Char == '\r')
                        return iNumChars + iCount - 1;

                    return iNumChars + iCount;
                }

                iNumChars += iCount;
            }

            return m_oRichText.Count;
        }

        /// <summary>
        /// Returns the point just after the last character. For an empty document it returns the
        /// renderer's initial caret point, using AutoFontSize when present, else the body font
        /// size, and letting queued font size and justification override both.
        /// </summary>
        public BBPointF GetEndCursorPosition()
        {
            int iPos = m_oRichText.Count;

            if (iPos == 0)
            {
                Annotation.JustificationEnu eJustification = m_oRichText.Body.Justification;
                float fFontSize = m_oRichTextRenderer.AutoFontSize.HasValue ? m_oRichTextRenderer.AutoFontSize.Value : m_oRichText.Body.FontSize;

                object oStyleObj;
                // The unboxing cast requires the queued object to be a boxed float; any other
                // boxed numeric type throws InvalidCastException. The same holds for the
                // justification cast below.
                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.FONTSIZE, out oStyleObj))
                    fFontSize = (float)oStyleObj;

                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.TEXTJUSTIFICATION, out oStyleObj))
                    eJustification = (Annotation.JustificationEnu)oStyleObj;

                return m_oRichTextRenderer.GetInitialCursorPosition(eJustification, m_oRichText.Body.VJustification, fFontSize, m_oRichText.Body.FontItem, m_oRichText.Body.MarginSet);
            }

            RTChar oChar = m_oRichText[iPos - 1];

            BBPointF oCharPos = m_oRichTextRenderer.GetCharacterPosition(oChar);

            float fX = oCharPos.X + m_oRichTextRenderer.GetCharWidth(oChar);
            float fY = oCharPos.Y;
            BBPointF oPos = new BBPointF(fX, fY);

            return oPos;
        }

        public BBPointF[] GetCursor()
        {
            return GetCursor(true);
        }

        /// <summary>
        /// Returns two points, the caret's top and bottom. A cursor beyond the text is first pulled
        /// back to Count, or to 0 for an empty document; when pAllowUpdating is false the method
        /// returns null instead of moving it. The base point is the left edge of the character at
        /// the cursor, the edge after the previous character, or the renderer's initial point for
        /// an empty document.
        /// </summary>
        public BBPointF[] GetCursor(bool pAllowUpdating)
        {
            int iPos = m_oRichText.Count;

            if (iPos == 0 && m_iCursorPos > 0)
            {
                if (!pAllowUpdating)
                    return null;

                UpdateCursor(0, -1, false);
            }
            else if (m_iCursorPos > m_oRichText.Count)
            {
                if (!pAllowUpdating)
                    return null;

                UpdateCursor(m_oRichText.Count, -1, false);
            }

            float fX = 0;
            float fY = 0;

            RTChar oChar = null;
            if (m_iCursorPos < iPos)
            {
                oChar = m_oRichText[m_iCursorPos];

                BBPointF oCharPos = m_oRichTextRenderer.GetCharacterPosition(oChar);
                fX = oCharPos.X;
                fY =  oCharPos.Y;
            }
            else if (m_iCursorPos > 0)
            {
                oChar = m_oRichText[m_iCursorPos - 1];

                BBPointF oCharPos = m_oRichTextRenderer.GetCharacterPosition(oChar);
                // For right-to-left text the edge after a character lies to its left, so the width
                // is subtracted.
                if (m_oRichText.RightToLeft)
                {
                    fX = oCharPos.X - m_oRichTextRenderer.GetCharWidth(oChar);
                }
                else
                {
                    fX = oCharPos.X + m_oRichTextRenderer.GetCharWidth(oChar);
                }
                fY = oCharPos.Y;
            }
            else
            {
                Annotation.JustificationEnu eJustification = m_oRichText.Body.Justification;
                float fFontSize = m_oRichTextRenderer.AutoFontSize.HasValue ? m_oRichTextRenderer.AutoFontSize.Value : m_oRichText.Body.FontSize;

                object oStyleObj;
                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.FONTSIZE, out oStyleObj))
                    fFontSize = (float)oStyleObj;

                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.TEXTJUSTIFICATION, out oStyleObj))
                    eJustification = (Annotation.JustificationEnu)oStyleObj;

                BBPointF oEmptyPos = m_oRichTextRenderer.GetInitialCursorPosition(eJustification, m_oRichText.Body.VJustification, fFontSize, m_oRichText.Body.FontItem, m_oRichText.Body.MarginSet);
                fX = oEmptyPos.X;
                fY = oEmptyPos.Y;
            }

            List<RTLine> vLines = m_oRichTextRenderer.WordWrappedLines;

            int iNumCharsChecked = 0;

            for (int i = 0; i < vLines.Count; i++)
            {
                RTLine oLine = vLines[i];

                if (oLine.Count > 0)
                {
                    // A cursor at the end of a soft-wrapped line that is not flagged for the next
                    // line is drawn after that line's last character, not at the start of the line
                    // below.
                    if (m_iCursorPos > 0 && m_iCursorPos == iNumCharsChecked + oLine.Count && oLine[oLine.Count - 1].Char != '\r' && !m_bCursorOnNextLine)
                    {
                        oChar = m_oRichText[m_iCursorPos - 1];

                        BBPointF oCharPos = m_oRichTextRenderer.GetCharacterPosition(oChar);

                        if (m_oRichText.RightToLeft)
                        {
                            fX = oCharPos.X - m_oRichTextRenderer.GetCharWidth(oChar);
                        }
                        else
                        {
                            fX = oCharPos.X + m_oRichTextRenderer.GetCharWidth(oChar);
                        }
                        fY = oCharPos.Y;
                        break;
                    }
                }
                else if (oChar.Char == '\r' && i == vLines.Count - 1 && m_iCursorPos == m_oRichText.Count)
                {
                    fX = oLine.Location.X;
                    fY = oLine.Location.Y;

                    object oStyleObj;
                    if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.TEXTJUSTIFICATION, out oStyleObj))
                        fX = m_oRichTextRenderer.GetJustificationPosition((Annotation.JustificationEnu)oStyleObj);
                }

                iNumCharsChecked += oLine.Count;
            }

            AElement oElement;
            if (oChar != null)
                oElement = oChar.Parent;
            else
                oElement = m_oRichText.Body;

            float m_fFontSize = m_oRichTextRenderer.AutoFontSize.HasValue ? m_oRichTextRenderer.AutoFontSize.Value : oElement.FontSize;

            float fAscender = oElement.FontItem.Ascent;
            float fDescender = oElement.FontItem.Descent;
            float fRatio = 0;

            // Ratio of ascent to full font height. Example: ascent 800 and descent -200 give 0.8.
            if (fDescender < 0 && fAscender > 0)
                fRatio = fAscender / (fAscender - fDescender);

            BBPointF[] aCursor = new BBPointF[2];
            // With a margin set and usable font metrics, the top sits at the ascent above the
            // baseline; size 12 and ratio 0.8 give top y-9.6 and bottom y+2.4. Otherwise the
            // height is scaled by 1.15 and 85 percent of it lies above y; size 12 gives height
            // 13.8, top y-11.73, bottom y+2.07.
            if (fRatio > 0 && m_oRichText.Body.MarginSet)
            {
                fY -= m_fFontSize * fRatio;
            }
            else
            {
                m_fFontSize *= 1.15f;   // line scaling of 1.15
                fY -= m_fFontSize * 0.85f;
            }
            aCursor[0] = new BBPointF(fX, fY);
            aCursor[1] = new BBPointF(fX, fY + m_fFontSize);

            return aCursor;
        }

        /// <summary>
        /// The anchor goes to 0 and the cursor to Count, so the selection spans the whole text.
        /// </summary>
        public void SelectAll()
        {
            UpdateCursor(m_oRichText.Count, 0, true);
        }

        /// <summary>
        /// Removes the selected range and collapses the cursor to its lower end. Does nothing while
        /// locked, without an anchor, or in an empty document. The cursor and active elements are
        /// updated before the text shrinks. Example: anchor 8 and cursor 3 leave the cursor at 3
        /// and delete 5 characters from index 3.
        /// </summary>
        public void DeleteSelection()
        {
            if (m_oContainer.Locked)
                return;

            if (m_iSelectionStartPos < 0 || m_oRichText.Count == 0)
                return;

            int iStart = m_iSelectionStartPos;
            int iEnd = m_iCursorPos;

            if (iEnd < iStart)
            {
                int iTemp = iStart;
                iStart = iEnd;
                iEnd = iTemp;
            }

            UpdateCursor(iStart, -1, false);
            m_oRichText.Delete(iStart, iEnd - iStart);
            m_bDirty = true;
        }

        /// <summary>
        /// True only for a non-empty range; an anchor equal to the cursor, as after a click, gives
        /// false.
        /// </summary>
        public bool HasSelection
        {
            get
            {
                return m_iSelectionStartPos >= 0 && m_iSelectionStartPos != m_iCursorPos;
            }
        }

        public IPDFGraphicsPath GetSelectionPath(int pSelectionStart, int pSelectionEnd)
        {
            return GetSelectionPath(pSelectionStart, pSelectionEnd, false);
        }

        /// <summary>
        /// Builds one rectangle per wrapped line that overlaps the half-open range, and swaps the
        /// bounds when both are set and given in reverse. Each line's range is converted to local
        /// indices and clamped to the line. The right edge is the left of the character at the
        /// local end, or the far edge of the line's last character. Example: a line starting at
        /// index 20 with 10 characters and range 15..27 gives local 0..7.
        /// </summary>
        public IPDFGraphicsPath GetSelectionPath(int pSelectionStart, int pSelectionEnd, bool pAccountForUnderline)
        {
            if (pSelectionStart != -1 && pSelectionEnd != -1 && 
                pSelectionEnd < pSelectionStart)
            {
                int iTemp = pSelectionStart;
                pSelectionStart = pSelectionEnd;
                pSelectionEnd = iTemp;
            }

            IPDFGraphicsPath oSelectionPath = new PDFGraphicsPathCG();

            bool bMarginSet = m_oRichText.Body.MarginSet;
            List<RTLine> vLines = m_oRichTextRenderer.WordWrappedLines;

            int iNumCharsChecked = 0;

            for (int i = 0; i < vLines.Count; i++)
            {
                RTLine oLine = vLines[i];

                int iCount = oLine.Count;
                int iSelectionStart = pSelectionStart - iNumCharsChecked;
                int iSelectionEnd = pSelectionEnd - iNumCharsChecked;

                if (iSelectionStart < 0)
                    iSelectionStart = 0;
                if (iSelectionEnd >= iCount)
                    iSelectionEnd = iCount;

                if (iSelectionStart < iSelectionEnd)
                {
                    float fMaxFontSize = oLine.MaxFontSize;
                    // Without a margin, line height follows the same 1.15 scaling as the caret in
                    // GetCursor, and the top below uses 85 percent of it.
                    if (!bMarginSet)
                        fMaxFontSize *= 1.15f;

                    float fRight = 0;
                    RTChar oStartChar = oLine[iSelectionStart];

                    if (iSelectionEnd < iCount)
                    {
                        RTChar oEndChar = oLine[iSelectionEnd];
                        fRight = m_oRichTextRenderer.GetCharacterPosition(oEndChar).X;
                    }
                    else
                    {
                        RTChar oEndChar = oLine[iCount - 1];

                        fRight = m_oRichTextRenderer.GetCharacterPosition(oEndChar).X;

                        if (m_oRichText.RightToLeft)
                        {
                            fRight -= m_oRichTextRenderer.GetCharWidth(oEndChar);
                        }
                        else
                        {
                            fRight += m_oRichTextRenderer.GetCharWidth(oEndChar);
                        }
                    }

                    BBPointF oLeftTop = m_oRichTextRenderer.GetCharacterPosition(oStartChar);
                    float fTop;
                    if (oLine.MaxLineOffset > 0 && bMarginSet)
                    {
                        fTop = oLeftTop.Y - oLine.MaxLineOffset;
                    }
                    else
                    {
                        fTop = oLeftTop.Y - fMaxFontSize * 0.85f;
                    }

                    // Moves the rectangle down by a sixth of the line's largest font size while
                    // keeping its height; size 12 moves it by 2.
                    if (pAccountForUnderline)
                    {                        
                        float fUnderlineHeight   = oLine.MaxFontSize / 12.0f;
                        fTop += fUnderlineHeight * 2.0f;
                    }

                    float fLeft = oLeftTop.X;
                    float fWidth = fRight - fLeft;
                    float fHeight = fMaxFontSize;

                    // In right-to-left text the right edge is left of the start, so the width is
                    // negative; the rectangle is rebuilt from the right edge with a positive
                    // width.
                    if (m_oRichText.RightToLeft)
                    {
                        oSelectionPath.AddRectangle(new BBRectangleF(fLeft + fWidth, fTop, -fWidth, fHeight));
                    }
                    else
                    {
                        oSelectionPath.AddRectangle(new BBRectangleF(fLeft, fTop, fWidth, fHeight));
                    }
                }                

                iNumCharsChecked += oLine.Count;
            }

            return oSelectionPath;
        }

        /// <summary>
        /// Selects the run of letters and digits at the cursor, placing the anchor at the first
        /// character and the cursor after the last. One space just before the cursor is stepped
        /// over. When the character there is not a letter or digit, the selection is cleared and
        /// the cursor stays. Example: "hello world" with cursor 8 selects anchor 6 and cursor 11.
        /// </summary>
        public void SelectWordFromPosition()
        {
            int iCount = m_oRichText.Count;
            if (iCount == 0)
                return;

            int iPos = m_iCursorPos;

            if (iPos == iCount) 
                iPos--;

            if (m_oRichText[iPos].Char == ' ')
                iPos--;

            if (iPos < 0)
                return;

            // iEndPos walks left until it stops one index before the word's first character, or at
            // -1 when the word starts the text.
            int iEndPos = iPos;
            char cChar = m_oRichText[iEndPos].Char;
            while (char.IsLetterOrDigit(cChar) && iEndPos >= 0)
            {
                iEndPos--;
                if (iEndPos >= 0)
                    cChar = m_oRichText[iEndPos].Char;
            }

            cChar = m_oRichText[iPos].Char;
            while (char.IsLetterOrDigit(cChar) && iPos < iCount)
            {
                iPos++;
                if (iPos < iCount)
                    cChar = m_oRichText[iPos].Char;
            }

            if (iEndPos != iPos)
            {
                UpdateCursor(iPos, iEndPos + 1, true);
            }
            else
            {
                UpdateCursor(m_iCursorPos, -1, true);
            }

            m_oContainer.InvalidateRichText(false);
        }

        #endregion

        #region Methods - Rendering


        /// <summary>
        /// Draws the selection highlight first and the text over it, so the highlight stays under
        /// the glyphs. No highlight is drawn during an interim selection or without an anchor. The
        /// caret is not drawn here; GetCursor and CursorToggle give its geometry and visibility.
        /// </summary>
        public void Paint(APDFGraphics pGraphics, RenderModeEnu pRenderMode)
        {
            Paint(pGraphics, pRenderMode, false);
        }

        public void Paint(APDFGraphics pGraphics, RenderModeEnu pRenderMode, bool pClipSpellCheckUnderlines)
        {
            if (!m_bInterimSelection && m_iSelectionStartPos >= 0)
            {
                IPDFGraphicsPath oSelectionPath = GetSelectionPath(m_iSelectionStartPos, m_iCursorPos);

                pGraphics.FillColor = BBColor.FromArgb(128, 64, 128, 192);
                pGraphics.FillPath(oSelectionPath);
                oSelectionPath.Dispose();
            }

            if (m_oRichTextRenderer != null)
            {
                m_oRichTextRenderer.Render(pGraphics, pRenderMode);
            }
        }

        /// <summary>
        /// Assigns new bounds only when they differ; unlike the resize handler it requests no
        /// repaint.
        /// </summary>
        public void UpdateRectangle(BBRectangleF pRectangleF)
        {
            if (m_oRichTextRenderer != null && m_oRichTextRenderer.RectangleF != pRectangleF)
            {
                m_oRichTextRenderer.RectangleF = pRectangleF;
            }
        }

        #endregion
    }
}
