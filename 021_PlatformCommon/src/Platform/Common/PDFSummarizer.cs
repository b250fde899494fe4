/*
 * Renders a markup list as PDF report pages. Each section gets a ruled group header with optional
 * right-aligned totals. Then each markup gets one row: a preview on the left, labelled column
 * values, and rich-text comments and attachment photos on the right, with replies drawn as
 * indented arrows on connector lines. Begin picks the document and opens a batch and the first
 * page. ProcessNodes takes one section at a time and walks its node tree depth first through
 * ProcessNode and ProcessChildNodes, moving m_fCurrentYOffset down and calling FlushPage when a
 * row won't fit. End or EndPrintSummarizer finishes the builder and closes the batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using Mirilix;
using Mirilix.Apple.Resources;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.XFA;
using Mirilix.DIContainer;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Columns;
using Mirilix.PDF.Controls;
using Mirilix.PDF.Controls.Widgets;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Fonts.Builders;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.PDF.Fonts.RichText.Renderers;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Drawing;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Support.Annotations.Box;
using Mirilix.PDF.Support.Annotations.Polygon;
using Mirilix.PDF.Support.Annotations.SoftMasks;
using Mirilix.PDF.Support.Annotations.SoftMasks.SoftMaskCommands;
using Mirilix.PDF.Util;
using Mirilix.PDF.Util.Report;
using PlatformCommon;
using RectangleF = System.Drawing.RectangleF;
using Redline = Mirilix.Framework.Redline;

namespace Platform.Common
{
    /// <summary>
    /// Layout uses PDF coordinates with Y growing upward, so m_fCurrentYOffset starts near the top
    /// of the page and is decreased as content is written; every step further down the page in this
    /// class is a subtraction from it.
    /// </summary>
    public class PDFSummarizer : ASummarizer
    {
        /// <summary>
        /// Serves both as the font size of group header text and as the vertical space reserved for
        /// that header line; the top header rule is drawn this far above the caption baseline.
        /// </summary>
        protected const float GROUP_HEADER_HEIGHT = 10.0f;

        /// <summary>
        /// Size of the reply arrow box and of each indentation step per reply level; REPLY_WIDTH is
        /// also the 9-point size used when measuring and wrapping the row text.
        /// </summary>
        private const float REPLY_WIDTH = 9.0f;
        private const float REPLY_HEIGHT = 9.0f;

        /// <summary>
        /// All layout is in PDF points; the inch-based constants and the margin setters multiply by
        /// this.
        /// </summary>
        private const float POINTS_PER_INCH = 72f;                  // points-per-inch
        private const float PREVIEW_WIDTH = 1.0f * POINTS_PER_INCH; // 1.00" wide
        /// <summary>
        /// Scaled by PreviewFactor to give m_fPreviewHeight, 54 points at the default factor of 1.
        /// </summary>
        private const float PREVIEW_HEIGHT = 0.75f * POINTS_PER_INCH; // 0.75" high
        /// <summary>
        /// Width given to the labelled column text between the preview and the rich-text comments;
        /// WordWrap wraps values to it, and it shrinks by ANNOTATION_PHOTO_PREVIEW_WIDTH when the
        /// markup has attachments.
        /// </summary>
        private const float ANNOTATION_SUMMARY_WIDTH = 3.5f * POINTS_PER_INCH; // 3.5" wide
        /// <summary>
        /// Width of the photo strip drawn against the right margin for markups with attachments,
        /// 108 points.
        /// </summary>
        private const float ANNOTATION_PHOTO_PREVIEW_WIDTH = 1.5f * POINTS_PER_INCH; // 1.5" wide
        protected const int MARKUP_COLUMN_INDEX = 0;

        /// <summary>
        /// One entry of the reply-connector stack: the node a reply tree hangs from and the point
        /// where its vertical connector currently starts. Entry i of m_oReplyLinePoints is the
        /// anchor used by replies drawn at level i + 1.
        /// </summary>
        private class ReplyLinePointItem
        {
            /// <summary>
            /// Kept so HasUnprocessedChildren can consult the owning summarizer's
            /// m_oProcessedNodes; a nested class may read that private field.
            /// </summary>
            private PDFSummarizer m_oSummarizer;
            private IAnnotationNode m_oNode;
            private BBPointF m_oPointF;

            public ReplyLinePointItem(PDFSummarizer pSummarizer, IAnnotationNode pNode, BBPointF pPoint)
            {
                m_oSummarizer = pSummarizer;
                m_oNode = pNode;
                m_oPointF = pPoint;
            }

            public IAnnotationNode Node { get { return m_oNode; } }
            /// <summary>
            /// Writable because FlushPage moves every anchor to the top of a new page so connectors
            /// restart there.
            /// </summary>
            public BBPointF PointF { get { return m_oPointF; } set { m_oPointF = value; } }
            /// <summary>
            /// True while any child of the node is still missing from m_oProcessedNodes; FlushPage
            /// uses it to decide whether a connector must be carried down to the bottom margin
            /// before a page break. A node with no children yields false.
            /// </summary>
            public bool HasUnprocessedChildren
            {
                get
                {
                    foreach (IAnnotationNode oNode in m_oNode.Children)
                    {
                        if (!m_oSummarizer.m_oProcessedNodes.ContainsKey(oNode))
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
        }


        #region Fields (30)
        // backing store for PDFSummarizer.CanPrint
        private bool m_bCanPrint;
        /// <summary>
        /// Share of the progress bar spread across node processing; ProcessNode reports this times
        /// CurrentNodeIndex / NodeCount, so with 0.9 and 20 nodes the tenth node reports 0.45, and
        /// End jumps to 1.0.
        /// </summary>
        protected float ApproximateProgressForNodes { get; set; }

        // backing store for PDFSummarizer.AppendToCurrentPDF
        protected bool m_bAppendToCurrentPDF;

        // backing store for PDFSummarizer.CreateHyperlinks
        protected bool m_bCreateHyperlinks;

        private bool m_bIncludePageContent;
        private bool m_bIncludeTotals;
        private bool m_bIncludeCaptureMediaAddendum;
        private bool m_bAttachMediaAsLinked;
        private bool m_bShowMarkups;
        /// <summary>
        /// When true, the first node of a section is laid out before the group caption is written,
        /// so if that node forces a page break the caption follows it onto the new page; when
        /// false, only the totals and rules follow the node.
        /// </summary>
        protected bool m_bPreDrawFirstItem;
        protected bool m_bUseCurrentColumnWidths;

        private float m_fPreviewFactor;
        /// <summary>
        /// Set only by the PreviewFactor setter, together with m_fPreviewHeight.
        /// </summary>
        private float m_fPreviewWidth;
        private float m_fPreviewHeight;
        /// <summary>
        /// Fraction of the preview left as empty space around the markup; passed to AddMarkup and
        /// also used by CreateHyperlink to widen the link's view rectangle.
        /// </summary>
        private float m_fContentPadding;
        private string m_sTitle;

        /// <summary>
        /// Delegate shape of CreateHyperlink, so ProcessNode can hand that call to the main-thread
        /// invoker.
        /// </summary>
        protected delegate void CreateHyperlinkHandler(Page pPage, BBRectangleF pRect, AnnotationMarkup pTarget);

        private delegate bool PasteHandler(Page pPage, DocumentContext pDocumentContext, BBPointF pPoint, bool pSelect, bool pSilent, out List<Annotation> pNewAnnots);

        // save away the color of the annotation, for output
        private BBColor m_oAnnotColor;
        // position we insert pages
        private int m_iInitialPage;
        /// <summary>
        /// This class only clears it, once per node; AddColumnWidth is the hook that receives each
        /// column's width.
        /// </summary>
        protected List<float> m_oColumnWidths;

        // where to insert column markers in header/body strings
        protected int m_iColorIndex;
        /// <summary>
        /// Position of the Subject label in m_oHeaderText for the current node, or -1 when no
        /// subject column is shown; reset in every ProcessNode. Unlike m_iColorIndex, WordWrap does
        /// not shift it when it inserts lines.
        /// </summary>
        protected int m_iSubjectIndex;
        /// <summary>
        /// Position of the Status label for the current node, or -1; set before any multi-line
        /// status lines are added below it.
        /// </summary>
        protected int m_iStatusIndex;
        /// <summary>
        /// Running markup counter shared by all sections; ProcessNodes passes it by ref as pIndex,
        /// so ProcessNode's pIndex++ advances this field and the capture-media banner shows its
        /// value plus one.
        /// </summary>
        private int m_iMarkupIndex;

        /// <summary>
        /// Label list for the current node's text lines, index-aligned with the data list built in
        /// ProcessNode: entry i is drawn in bold before data line i, and continuation lines get an
        /// empty label. DrawText reads one label per data line, so any code adding data lines must
        /// add labels too.
        /// </summary>
        protected List<string> m_oHeaderText;

        // contains the column headers (either custom text or the Tab Headers) when starting a summary
        private List<string> m_oColumnHeaders;
        // Contains x and y coordinates of harizontal reply arrows that intersect with the vertical line
        private List<ReplyLinePointItem> m_oReplyLinePoints;

        /// <summary>
        /// Source document; Begin writes into it directly when AppendToCurrentPDF is set, otherwise
        /// a new document named m_sFileName receives the report.
        /// </summary>
        private Document m_oOldDoc;
        // Document created to hold new pages and annotations
        protected Document m_oDoc;
        private string m_sFileName;
        // backing store for PDFSummarizer.Height
        protected float m_fHeight;
        // points per line of text
        private float m_fLeading;
        /// <summary>
        /// Margins in points; the bottom margin is the floor that every fit test compares against
        /// before a new page is started.
        /// </summary>
        protected float m_fMarginBottom;
        protected float m_fMarginLeft;
        // page margins
        protected float m_fMarginRight;
        protected float m_fMarginTop;

        // current Y offset into page
        private float m_fCurrentYOffset;
        // backing store for PDFSummarizer.Width
        protected float m_fWidth;
        // nodes that have already been written to the summary
        private Dictionary<IAnnotationNode, bool> m_oProcessedNodes;

        // helper tool used to generate ReportPDF pages
        protected ReportBuilder m_oReportBuilder;

        // helper class to display progress of summarizing markups
        protected IReportTracker m_oSummaryTracker;
        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Only stores configuration; nothing is drawn or created until Begin. pPages limits which
        /// markups are written: ProcessNode skips any annotation whose page index is not in the
        /// list, and a null list keeps every page.
        /// </summary>
        public PDFSummarizer(IReportTracker pSummaryTracker, Document pOldDoc, String pFileName, List<int> pPages)
            : base()
        {
            m_oSummaryTracker = pSummaryTracker;
            m_oOldDoc = pOldDoc;
            m_sFileName = pFileName;

            Pages = pPages;

            // Setup our members that need to be initialized
            m_oDoc = null;
            m_oHeaderText = new List<String>();
            m_oColumnHeaders = null;
            m_oColumnWidths = new List<float>();
            m_fWidth = 612; // 8.5", Points / inch
            m_fHeight = 792; // 11.0", Points / inch
            // Line pitch multiplier: a 9-point line advances 9 × 1.15 = 10.35 points.
            m_fLeading = 1.15f;
            m_fMarginLeft = 36; // 0.50" left margin
            m_fMarginRight = 36; // 0.50" right margin
            m_fMarginTop = 48; // 0.67" top margin
            m_fMarginBottom = 36; // 0.50" bottom margin

            m_fCurrentYOffset = 0;

            m_oAnnotColor = BBColor.Red;
            m_oProcessedNodes = new Dictionary<IAnnotationNode, bool>();
            m_oReplyLinePoints = new List<ReplyLinePointItem>();

            m_iInitialPage = 0;
            // -1 means the current node has no such line; ProcessNode resets these for every node.
            m_iColorIndex = -1;
            m_iSubjectIndex = -1;
            m_iStatusIndex = -1;
            m_iMarkupIndex = 0;

            // An empty title means Begin writes no title line, though the 18 points for it are
            // still reserved.
            Title = String.Empty;

            AppendToCurrentPDF = false;
            m_bCreateHyperlinks = false;
            IncludePageContent = false;
            IncludeTotals = true;
            IncludeCaptureMediaAddendum = false;
            AttachMediaAsLinked = false;
            ShowMarkups = true;
            // Only EndPrintSummarizer sets this to true.
            m_bCanPrint = false;
            m_bPreDrawFirstItem = true;
            m_bUseCurrentColumnWidths = true;

            // Goes through the setter so preview width and height are derived: 72 × 54 points at
            // factor 1.
            PreviewFactor = 1;
            // A quarter of the preview is padding around the markup.
            ContentPadding = 0.25f;

            ApproximateProgressForNodes = 0.9f;
        }

        public List<int> Pages { get; set; }

        #endregion Constructors

        #region Properties (29)

        /// <summary>
        /// Read in Begin, Cancel, EndInvoke and when deciding on hyperlinks, so it has to be set
        /// before Begin and left unchanged until the summary ends.
        /// </summary>
        public bool AppendToCurrentPDF
        {
            get { return m_bAppendToCurrentPDF; }
            set { m_bAppendToCurrentPDF = value; }
        }

        /// <summary>
        /// Gets or sets a value whether or not to create hyperlinks in the summary pages
        /// that will navigate back to the original annotation.
        /// </summary>
        public bool CreateHyperlinks
        {
            // Takes effect only together with AppendToCurrentPDF; links are added only to rows
            // that show a preview, not to reply rows.
            get { return m_bCreateHyperlinks; }
            set { m_bCreateHyperlinks = value; }
        }

        /// <summary>
        /// Sets a value whether or not to use the current column widths to generate the current summary.
        /// </summary>
        public bool UseCurrentColumnWidths
        {
            set { m_bUseCurrentColumnWidths = value; }
        }

        #region WIP (2)
        // sets the left margin, for when we are outputting annotations to the Print
        public float LeftMargin { set { m_fMarginLeft = value * POINTS_PER_INCH; } }

        // sets the right margin, for when we are outputting annotations to the Print
        public float RightMargin { set { m_fMarginRight = value * POINTS_PER_INCH; } }

        // sets the top margin, for when we are outputting annotations to the Print
        public float TopMargin { set { m_fMarginTop = value * POINTS_PER_INCH; } }

        // sets the bottom margin, for when we are outputting annotations to the Print
        public float BottomMargin { set { m_fMarginBottom = value * POINTS_PER_INCH; } }
        #endregion WIP

        /// <summary>
        /// Whether or not to output the contents of the page under the markup
        /// </summary>
        public bool IncludePageContent
        {
            // Passed straight to ReportBuilder.AddMarkup for every preview.
            get { return m_bIncludePageContent; }
            set { m_bIncludePageContent = value; }
        }

        /// <summary>
        /// The percentage of pixels that are empty space around markup in the preview.
        /// </summary>
        public float ContentPadding
        {
            get { return m_fContentPadding; }
            set { m_fContentPadding = value; }
        }

        /// <summary>
        /// Whether or not to report the totals after the header, before the rest of the lines
        /// </summary>
        public bool IncludeTotals
        {
            // Controls both the "(count)" suffix in group captions and the totals strip; when
            // false ProcessNodes collects no totals and DrawTotals returns at once.
            get { return m_bIncludeTotals; }
            set { m_bIncludeTotals = value; }
        }

        /// <summary>
        /// Whether or not to include a number column and attach captured media
        /// </summary>
        public bool IncludeCaptureMediaAddendum
        {
            // When set, each preview gets a black numbered banner and a border, and
            // DrawMarkupPhotos draws only the first attachment.
            get { return m_bIncludeCaptureMediaAddendum; }
            set { m_bIncludeCaptureMediaAddendum = value; }
        }

        /// <summary>
        /// Whether or not to attach captured media as linked in the exported PDF
        /// </summary>
        public bool AttachMediaAsLinked
        {
            get { return m_bAttachMediaAsLinked; }
            set { m_bAttachMediaAsLinked = value; }
        }

        /// <summary>
        /// Whether or not to show the markups in the Markup List.
        /// </summary>
        public bool ShowMarkups
        {
            get { return m_bShowMarkups; }
            set { m_bShowMarkups = value; }
        }

        public bool CanPrint
        {
            get { return m_bCanPrint; }
        }

        /// <summary>
        /// Scales the preview cell from a 1-inch by 0.75-inch base: factor 1.5 gives 108 × 81
        /// points. Row text, rich text and dashed separators all start at m_fMarginLeft +
        /// m_fPreviewWidth, so changing it shifts the whole row.
        /// </summary>
        public float PreviewFactor
        {
            get { return m_fPreviewFactor; }
            set
            {
                m_fPreviewFactor = value;
                m_fPreviewWidth = m_fPreviewFactor * POINTS_PER_INCH;
                m_fPreviewHeight = m_fPreviewFactor * PREVIEW_HEIGHT;
            }
        }

        /// <summary>
        /// Drawn in 18-point Helvetica by Begin when non-empty.
        /// </summary>
        public string Title
        {
            get { return m_sTitle; }
            set { m_sTitle = value; }
        }

        /// <summary>
        /// file width, in points
        /// </summary>
        public float Width
        {
            // Read whenever a page is created, so Width and Height must be set before Begin.
            get { return m_fWidth; }
            set { m_fWidth = value; }
        }

        /// <summary>
        /// file height, in points
        /// </summary>
        public float Height
        {
            get { return m_fHeight; }
            set { m_fHeight = value; }
        }

        #endregion Properties

        #region Methods (11)

        // Public.

        public override bool Begin(IMarkupListViewModel pMarkupList)
        {
            // Base setup runs before any document work.
            base.Begin(pMarkupList);

            m_oColumnHeaders = GetColumnHeaders(pMarkupList, false);

            // Appending writes the report pages into the source document itself; otherwise a fresh
            // document receives them.
            if(m_bAppendToCurrentPDF)
            {
                m_oDoc = m_oOldDoc;
            }
            else
            {
                m_oDoc = Redline.Core.Documents.CreateNewDocument(m_sFileName, true);
            }
            // Every drawing call in this class goes through this builder's current page and its
            // content builder, PCB.
            m_oReportBuilder = new ReportBuilder(m_oDoc);

            // tell ReVu we are going hog-wild inserting pages, etc..
            // this only performs the batch operation on the new document
            Redline.Core.BatchAnnotationManager.Begin(m_oDoc, (m_bAppendToCurrentPDF ? String.Empty : "*") + Resources.StrMarkupSummary,
                                         true, Mirilix.Framework.Support.Annotations.BatchAnnotationManager.BatchRebuildType.DocumentRebuild);

            // Page count before the first report page is added, which is that page's index;
            // EndInvoke makes it the active page. The batch opened just above is closed by
            // EndInvoke or EndPrintSummarizer, or cancelled through Cancel.
            m_iInitialPage = m_oDoc.DocCatalog.Pages.Count;

            // Starts the first report page; later pages come only from FlushPage.
            m_oReportBuilder.NewPage(m_fWidth, m_fHeight);

            m_fCurrentYOffset = m_fHeight - m_fMarginTop - 18;   // allow for title line at top

            // With a title, the 18-point line is written at that offset and the offset drops a
            // further 7.2 points (18 × 0.4); without one the reserved space stays blank.
            if (m_sTitle != null && m_sTitle.Length > 0)
            {
                m_oReportBuilder.PCB.BeginText();
                m_oReportBuilder.PCB.TextStartLine(m_fMarginLeft, m_fCurrentYOffset);
                m_oReportBuilder.TextShow("Helvetica", "Normal", "Normal", 18, m_sTitle);

                m_oReportBuilder.PCB.EndText();
                m_fCurrentYOffset -= 18 * 0.4f;
            }

            return true;
        }

        public void Cancel()
        {
            // Each step is passed to the main thread through Invoke, since these calls change
            // documents and the display.
            IMainThreadInvoker oMainThread = Redline.Core.Container.GetFactory().GetMainThreadInvoker();
            // Abandons the batch opened in Begin.
            oMainThread.Invoke(new HandlerDocument(Redline.Core.BatchAnnotationManager.Cancel), m_oDoc);
            // An appended report lives in the source document, so that document is only refreshed;
            // a separately created report document is closed instead, with false passed to Close.
            if (m_bAppendToCurrentPDF)
            {
                oMainThread.Invoke(new Handler(AApplicationBase.Core.RefreshDisplay));
            }
            else
            {
                oMainThread.Invoke(new HandlerDocumentBool(m_oDoc.Documents.Close), m_oDoc, false);
            }
        }

        /// <summary>
        /// Draws a filled arrowhead pointing right, with a curled tail, inside pRect. Coordinates
        /// are sixths of the box measured from its centre: for the usual 9 × 9 box a unit is 1.5
        /// points, so the tip sits 3 points right of centre. The graphics state is pushed and
        /// popped so the colours and 0.4 line width don't reach later drawing.
        /// </summary>
        protected void DrawReplyArrow(BBRectangleF pRect)
        {
            PDFContentBuilder oPCB = m_oReportBuilder.PCB;

            oPCB.Push();
            oPCB.SetFillRGB(BBColor.FromArgb(0x1C, 0x2D, 0x81));
            oPCB.SetStrokeRGB(BBColor.FromArgb(0x6A, 0xB0, 0x2B));
            oPCB.SetLineWidth(0.4f);

            BBPointF center = GraphicUtil.FindCenter(pRect);
            float iBaseX = pRect.Width/6.0f;
            float iBaseY = pRect.Height/6.0f;

            // Path order: tip, lower barb, lower notch, a curve out to the tail end above centre,
            // a curve back to the upper notch, the upper barb, then CloseFillStroke returns to the
            // tip.
            oPCB.MoveTo(center.X + 2.0f*iBaseX, center.Y);
            oPCB.LineTo(center.X - 0.5f*iBaseX, center.Y - 2.0f*iBaseY);
            oPCB.LineTo(center.X, center.Y - 0.5f*iBaseY);
            oPCB.CurveTo(center.X - 2.0f*iBaseX, center.Y - 0.5f*iBaseY,
                center.X - 2.0f*iBaseX, center.Y + 0.5f*iBaseY,
                center.X - 1.0f*iBaseX, center.Y + 2.5f*iBaseY);
            oPCB.CurveTo(center.X - 1.5f*iBaseX, center.Y + 1.0f*iBaseY,
                center.X - 1.0f*iBaseX, center.Y + 0.5f*iBaseY,
                center.X, center.Y + 0.5f*iBaseY);
            oPCB.LineTo(center.X - 0.5f*iBaseX, center.Y + 2.0f*iBaseY);
            oPCB.CloseFillStroke();

            oPCB.Pop();
        }

        /// <summary>
        /// Ends the current page and starts a new one. pLevel is the reply depth of the row that
        /// didn't fit: for each of the first pLevel anchors whose node still has unprocessed
        /// children, a connector is drawn down to the bottom margin so the reply tree visibly
        /// continues. Level 0 extends no connectors.
        /// </summary>
        protected void FlushPage(int pLevel)
        {
            if(pLevel > 0)
            {
                // draw the thick vertical line in the column populated by the markup reply bitmap
                PDFContentBuilder oPCB = m_oReportBuilder.PCB;
                oPCB.SetStrokeRGB(BBColor.DarkGray);
                oPCB.SetLineWidth(0.75f);

                // Reads entries 0 to pLevel - 1, so m_oReplyLinePoints must hold at least pLevel
                // anchors when a row at that depth breaks the page.
                for(Int32 i = 0; i < pLevel; i++)
                {
                    ReplyLinePointItem oTemp = m_oReplyLinePoints[i];
                    if(oTemp.HasUnprocessedChildren)
                    {
                        BBPointF oPointF = oTemp.PointF;

                        oPCB.MoveTo(oPointF);
                        oPCB.LineTo(oPointF.X, m_fMarginBottom);
                        oPCB.Stroke();
                    }
                }
            }

            // Unlike Begin, follow-on pages get no 18-point title allowance: the offset restarts
            // right under the top margin, 744 with the defaults.
            m_oReportBuilder.NewPage(m_fWidth, m_fHeight);

            // reset our y offset to be at the top of the page
            m_fCurrentYOffset = m_fHeight - m_fMarginTop;
            // update each of the intersection points to the new height
            for(Int32 i = 0; i < m_oReplyLinePoints.Count; i++)
            {
                // Every anchor, not just the first pLevel, moves to the new top; only Y changes,
                // so each connector keeps its level's indentation.
                m_oReplyLinePoints[i].PointF = new BBPointF(m_oReplyLinePoints[i].PointF.X, m_fCurrentYOffset);
            }

        }

        /// <summary>
        /// Builds the group caption from the section column's summary text; with totals on, text
        /// and page columns get the node count appended, so a summary of "Cloud" over 3 nodes
        /// becomes "Cloud (3)". Other column kinds never show the count.
        /// </summary>
        protected String GetGroupHeaderStr(AMarkupColumn pHeaderItem, IAnnotationNode pNode, int pCount)
        {
            String sStr = pHeaderItem.GetSummaryString(pNode, true, true);

            if(!m_bIncludeTotals)
            {
                return sStr;
            }

            if(pHeaderItem is TextBasedColumn || pHeaderItem is PageColumn)
            {
                sStr += " (" + pCount.ToString() + ")";
            }
            return sStr;
        }

        /// <summary>
        /// Writes the caption at the left margin with its baseline at pHeaderOffset, in the
        /// 10-point header size; derived summarizers can override the layout.
        /// </summary>
        protected virtual void ProcessGroupHeader(float pHeaderOffset, AMarkupColumn pHeaderItem,
                                          IAnnotationNode pNode, int pCount)
        {
            m_oReportBuilder.PCB.BeginText();
            m_oReportBuilder.PCB.TextStartLine(m_fMarginLeft, pHeaderOffset);

            String sStr = GetGroupHeaderStr(pHeaderItem, pNode, pCount);

            m_oReportBuilder.TextShow("Helvetica", "Normal", "Normal", GROUP_HEADER_HEIGHT, sStr);

            m_oReportBuilder.PCB.EndText();
        }

        /// <summary>
        /// Top rule of the header band, one header height (10 points) above the caption baseline,
        /// spanning the margins.
        /// </summary>
        protected virtual void DrawFirstGroupHeaderLine(float pHeaderOffset)
        {
            PDFContentBuilder oPCB = m_oReportBuilder.PCB;

            oPCB.MoveTo(
                m_fMarginLeft,
                pHeaderOffset + GROUP_HEADER_HEIGHT);
            oPCB.LineTo(
                m_fWidth - m_fMarginRight,
                pHeaderOffset + GROUP_HEADER_HEIGHT);
            oPCB.Stroke();
        }

        /// <summary>
        /// Bottom rule of the band, drawn exactly at pHeaderOffset; ProcessNodes passes the
        /// baseline already lowered by just under 4 points, which is where the first row begins
        /// when that node is pre-drawn.
        /// </summary>
        protected virtual void DrawLastGroupHeaderLine(float pHeaderOffset)
        {
            PDFContentBuilder oPCB = m_oReportBuilder.PCB;

            // draw line at bottom of room for annotation stuff
            oPCB.MoveTo(
                m_fMarginLeft,
                pHeaderOffset);
            oPCB.LineTo(
                m_fWidth - m_fMarginRight,
                pHeaderOffset);
            oPCB.Stroke();
        }

        /// <summary>
        /// Lays out a multi-line status: the Status label keeps an empty value on its own line and
        /// each status line follows below with an empty label. For three lines the data list gains
        /// four entries and the label list three, matching the label ProcessNode already added, so
        /// both lists stay the same length.
        /// </summary>
        protected virtual void UpdateMultiLineStatusText(String[] pStatus, List<String> pDataText)
        {
            pDataText.Add(String.Empty);
            pDataText.AddRange(pStatus);
            for(int i = 0; i < pStatus.Length; i++)
            {
                m_oHeaderText.Add(String.Empty);
            }
        }

        /// <summary>
        /// Used instead of a text caption when the section is grouped by colour: a square of the
        /// first node's filter colour outlined in light gray, 10.35 points (9 × 1.15) before the
        /// negative inflate trims it, placed 2.3 points below the caption baseline.
        /// </summary>
        protected virtual void DrawColorAsGroupHeader(AMarkupColumn pHeaderItem,
                                              float pHeaderOffset, IAnnotationNode pNode)
        {
            // draw color patch at next caption line
            float iIconHeight = REPLY_WIDTH * m_fLeading;
            float fYOffset = pHeaderOffset - (2) * m_fLeading;
            float fXOffset = m_fMarginLeft;

            PDFContentBuilder oPCB = m_oReportBuilder.PCB;

            oPCB.Push();
            oPCB.SetFillRGB(pNode.Annotation.FilterColor);
            oPCB.SetStrokeRGB(BBColor.LightGray);

            BBRectangleF colorRect = new BBRectangleF(fXOffset, fYOffset, iIconHeight, iIconHeight);
            colorRect.Inflate(-1, -1);
            oPCB.Rectangle(colorRect);
            oPCB.FillStroke();
            oPCB.Pop();
        }

        /// <summary>
        /// Called for every column of every node with the column's serialization key and width;
        /// empty in this class.
        /// </summary>
        protected virtual void AddColumnWidth(String pKey, Int32 pColumnWidth)
        {
            
        }

        /// <summary>
        /// Receives the comments column's summary text. This class adds no text line for it, since
        /// comments are rendered separately as rich text; an override that adds a data line must
        /// add a matching label to m_oHeaderText, because DrawText reads one label per data line.
        /// </summary>
        protected virtual void AddCommentsColumn(List<String> pDataText, String pStr)
        {
            
        }

        /// <summary>
        /// Empty in this class.
        /// </summary>
        protected virtual void InsertTotal(Int32 col, String value)
        {
           
        }

        /// <summary>
        /// Empty in this class.
        /// </summary>
        protected virtual void AddRightAlignColumn(Int32 pCol)
        {
            
        }

        /// <param name="pFirstNode">is this the first annotation for this header/correlation value?</param>
        /// <param name="pIndex">index of this item in the total group</param>
        /// <returns>true if the row has been handled, false to draw it here</returns>
        protected virtual bool ProcessRow(List<String> pDataText, AnnotationMarkup pAnnMarkup, 
                                                    Int32 pLevel, 
                                                    IAnnotationNode pNode, 
                                                    bool pFirstNode, 
                                                    IMarkupListViewModel pMarkupList,
                                                    ref int pIndex, 
                                                    float annotAspectRatio,
                                                    BBColor annotColor)
        {
            // Returning true makes ProcessNode stop right after this call: no fit test, no
            // drawing, no pIndex increment and no ProcessChildNodes, so the node never enters
            // m_oProcessedNodes and its children are skipped unless the override handles them.
            return false;
        }

        /// <summary>
        /// Process a node list.  The given ISectionNode might
        ///   be the "root" of a node tree (i.e. pSection is null)
        ///   or a node under another node (i.e. pSection is not null).
        /// </summary>
        /// <param name="pMarkupList"></param>
        /// <param name="pSection"></param>
        /// <param name="pNodes"></param>
        protected override void ProcessNodes(IMarkupListViewModel pMarkupList,
                                             ISectionNode pSection,
                                             List<IAnnotationNode> pNodes)
        {
            // Lays out one section: caption band, optional totals, the first node, that node's
            // children at level 1, then the remaining nodes at level 0. The tracker is polled
            // before each top-level step, and a cancel returns at once; End then discards the
            // work.
            m_oSummaryTracker.SetProgressText(Resources.StrProcessingMarkups);

            // If even the 10-point header line won't fit above the bottom margin, a new page is
            // started first.
            if (m_fCurrentYOffset - GROUP_HEADER_HEIGHT < m_fMarginBottom)
            {
                // draw the line at the bottom of the page before creating a new page
                FlushPage(0);
            }

            m_fCurrentYOffset -= GROUP_HEADER_HEIGHT;

            // Gap between the caption baseline and the bottom header rule; also passed to
            // ProcessNode as the first node's indent when it needs a new page.
            float iHeaderHeight = 3.9999998f;

            // Baseline for the caption and totals; ProcessNode rewrites it by ref when the first
            // node forces a page break, so everything drawn from it afterwards lands on the new
            // page with that node.
            float headerOffsetY = m_fCurrentYOffset;

            // get the total number of annotations in the section
            Int32 iNodeCount = pNodes.Count;

            // m_iMarkupIndex is passed by ref, so numbering carries on across sections.
            if(iNodeCount > 0 && m_bPreDrawFirstItem)
            {
                m_fCurrentYOffset -= iHeaderHeight;

                if(m_oSummaryTracker.Canceled)
                {
                    return;
                }

                // if the first annotation should be at the top of the markup group, we want to make sure that the group header
                // will be added to the report at the top.  to accomplish this, we're going to pre-process the first annotation and
                // then add in the group header data after the first annotation has been processed.
                ProcessNode(pMarkupList, pNodes[0], ref m_iMarkupIndex, 0, true, iHeaderHeight, ref headerOffsetY);
            }

            // Process a node list
            List<String> oColumnHeaders = GetColumnHeaders(pMarkupList, false);

            // The grouping column decides the caption style. Both branches read pNodes[0], so this
            // point assumes the section has at least one node.
            AMarkupColumn oHeaderColumn = pSection.Column;
            if(oHeaderColumn is ColorColumn)
            {
                DrawColorAsGroupHeader(oHeaderColumn, headerOffsetY, pNodes[0]);
            }
            else
            {
                ProcessGroupHeader(headerOffsetY, oHeaderColumn, pNodes[0], pNodes.Count);
            }


            List<String> oTotalsHeader = new List<string>();
            List<String> oTotalsValues = new List<string>();

            // Column 0 never contributes a total, and oColumnHeaders is indexed with the same i,
            // so the header list must line up with GetColumns entry for entry.
            var oColumns = GetColumns(pMarkupList);
            if(m_bIncludeTotals)
            {
                for(Int32 i = 1; i < oColumns.Count; i++)
                {
                    AMarkupColumn oColumn = oColumns[i];
                    String sColumnName = oColumnHeaders[i];
                    String sTotal = String.Empty;

                    // Custom number columns are summed over the section's nodes and formatted by
                    // the column's numeric item; a zero sum leaves the total empty, so the column
                    // is skipped.
                    if(oColumn is CustomColumnNumber)
                    {
                        var oColumnNumber = oColumn as CustomColumnNumber;
                        Decimal rTotal = GetTotalForNumberColumn(oColumnNumber, pNodes);
                        if(rTotal != 0)
                        {
                            var oNumericItem = oColumnNumber.ColumnItem as BSIColumnItemNumeric;
                            sTotal = oNumericItem.EncodeNumberForDisplay(rTotal);
                        }
                    }
                    else if(oColumn is AMeasurementColumn)
                    {
                        // Measurement columns supply their own total text for the section.
                        sTotal = (oColumn as AMeasurementColumn).GetSectionHeaderString(pSection);
                    }

                    if(String.IsNullOrEmpty(sTotal))
                    {
                        continue;
                    }

                    // Totals that parse as zero are dropped too, such as "0"; text that doesn't
                    // parse as a number, such as a value with a unit suffix, is kept.
                    Double d;
                    if(Double.TryParse(sTotal, out d) && d == 0)
                    {
                        continue;
                    }

                    // Label and value go into parallel lists; DrawTotals pairs them by index.
                    String sHeader = sColumnName + ": ";
                    oTotalsHeader.Add(sHeader);
                    oTotalsValues.Add(sTotal);
                }
            }


            // Without pre-draw, the first node comes after the caption, so a page break it causes
            // leaves the caption on the previous page while totals and rules move with the node.
            if(iNodeCount > 0 && !m_bPreDrawFirstItem)
            {
                if(m_oSummaryTracker.Canceled)
                {
                    return;
                }

                ProcessNode(pMarkupList, pNodes[0], ref m_iMarkupIndex, 0, true, iHeaderHeight, ref headerOffsetY);
            }

            DrawTotals(oTotalsHeader, oTotalsValues, headerOffsetY);

            // The rules bracket the caption: one 10 points above its baseline, the other just
            // under 4 points below it.
            DrawFirstGroupHeaderLine(headerOffsetY);
            headerOffsetY -= iHeaderHeight;
            DrawLastGroupHeaderLine(headerOffsetY);

            // The first node's children were not drawn by ProcessNode, because it ran with
            // pFirstNode true; they are laid out here at level 1.
            if(iNodeCount > 0)
            {
                // Draw all the header Text
                // Draw the Root node
                IAnnotationNode oRootNode = pNodes[0];
                AnnotationMarkup oTempAnn = oRootNode.Annotation;
                // A grouped parent is looked up again with FindNode and that node's children are
                // walked instead; if FindNode yields null the level-1 pass is skipped.
                if(oTempAnn != null && oTempAnn.IsGroupedParent)
                {
                    oRootNode = FindNode(oTempAnn);
                }

                if(oRootNode != null)
                {
                    // Show tree from the Root, or the document node itself
                    foreach(IAnnotationNode n in oRootNode.Children)
                    {
                        if(m_oSummaryTracker.Canceled)
                        {
                            return;
                        }

                        float iYOffset = 0;
                        // Level-1 children that are replies connect to anchor 0, which ProcessNode
                        // left under the first row.
                        ProcessNode(pMarkupList, n, ref m_iMarkupIndex, 1, false, 0, ref iYOffset);
                        int iCount = 0;
                        // After each child subtree, anchors deeper than level 0 are dropped so the
                        // next sibling starts from the first row's anchor alone.
                        while((iCount = m_oReplyLinePoints.Count) > 1)
                        {
                            m_oReplyLinePoints.RemoveAt(iCount - 1);
                        }
                    }
                }

                // Show tree from All document children besides the root
                for(Int32 i = 1; i < iNodeCount; i++)
                {
                    if(m_oSummaryTracker.Canceled)
                    {
                        return;
                    }

                    // The remaining nodes are level-0 rows; each replaces the anchor list with its
                    // own anchor.
                    IAnnotationNode oNode = pNodes[i];
                    float iY = 0;
                    ProcessNode(pMarkupList, oNode, ref m_iMarkupIndex, 0, false, 0, ref iY);
                }
            }
        }

        /// <summary>
        /// Writes the totals strip right-aligned on the caption baseline as bold label and normal
        /// value pairs. The total width is summed first so the text can start at the right margin
        /// minus that width.
        /// </summary>
        protected virtual void DrawTotals(List<String> pTotalsHeader, List<String> pTotalsValues, float pHeaderOffset)
        {
            if(!m_bIncludeTotals)
            {
                return;
            }

            float fHeaderTotalWidth = 0;

            var oSBHeader = new System.Text.StringBuilder();
            foreach(String sCol in pTotalsHeader)
            {
                oSBHeader.Append(sCol);
            }

            String sBoldRes;
            // Each font is requested with the concatenated strings it will show; the out parameter
            // gives the resource name SetTextFont needs.
            IBuilderFont oBoldFont = m_oReportBuilder.GetFont("Helvetica", "Normal", "Bold", oSBHeader.ToString(), out sBoldRes);
            foreach(String sCol in pTotalsHeader)
            {
                // The measured value is multiplied by the font size, so it is treated as a width
                // per point of size: a result of 2.5 for a label at 10 points counts as 25 points.
                fHeaderTotalWidth +=
                    FontRenderer.MeasureStringWidth(oBoldFont.Font, sCol, (int) GROUP_HEADER_HEIGHT)*
                    GROUP_HEADER_HEIGHT;
            }

            var oSBValues = new System.Text.StringBuilder();
            foreach(String sCol in pTotalsValues)
            {
                oSBValues.Append(sCol);
            }

            String sRes;
            IBuilderFont oFont = m_oReportBuilder.GetFont("Helvetica", "Normal", "Normal", oSBValues.ToString(), out sRes);
            foreach(String sVal in pTotalsValues)
            {
                fHeaderTotalWidth +=
                    FontRenderer.MeasureStringWidth(oFont.Font, sVal, (int)GROUP_HEADER_HEIGHT)*
                    GROUP_HEADER_HEIGHT;
            }

            int iStatCount = pTotalsHeader.Count;
            // The added term is a space's width times the pair count, minus 1 point.
            if(iStatCount > 0)
            {
                // add in spaces between counts
                fHeaderTotalWidth +=
                    FontRenderer.MeasureStringWidth(oFont.Font, " ", (int) GROUP_HEADER_HEIGHT)*
                    GROUP_HEADER_HEIGHT*iStatCount - 1f;

                PDFContentBuilder oPCB = m_oReportBuilder.PCB;
                oPCB.BeginText();
                oPCB.TextStartLine(m_fWidth - m_fMarginRight - fHeaderTotalWidth, pHeaderOffset);

                // Fonts are switched for every label and value because both share one text object.
                for(int i = 0; i < iStatCount; i++)
                {
                    oPCB.SetTextFont(sBoldRes, GROUP_HEADER_HEIGHT);
                    String sHeader = pTotalsHeader[i];
                    oPCB.TextShow(oBoldFont.EncodeStringForContentStream(sHeader));

                    oPCB.SetTextFont(sRes, GROUP_HEADER_HEIGHT);
                    String sValue = pTotalsValues[i];
                    // A space follows every value except the last, so the strip ends at the right
                    // margin.
                    oPCB.TextShow(oFont.EncodeStringForContentStream(sValue + ((i < iStatCount - 1)
                                                                          ? " "
                                                                          : String.Empty)));
                }
                oPCB.EndText();
            }
        }

        /// <summary>
        /// Writes the label and value lines inside a text object the caller has already begun and
        /// positioned. Each line shows its bold 9-point label when non-empty, then the value in the
        /// normal font; a null value prints as empty. Between lines it moves down 10.35 points (9 ×
        /// 1.15) with a zero X step, which keeps every line on the same left edge.
        /// </summary>
        private void DrawText(List<String> pDataText, 
                              List<String> pHeaderText, 
                              String pBoldRes, IBuilderFont pBoldFont, String pRes, IBuilderFont pFont)
        {
            for(Int32 i = 0; i < pDataText.Count; i++)
            {
                // pHeaderText must be at least as long as pDataText.
                String sHeader = pHeaderText[i];
                String sValue = pDataText[i];
                if (sValue == null)
                {
                    sValue = String.Empty;
                }

                if (sHeader.Length > 0)
                {
                    // The normal font is restored right after the label, so the value always uses
                    // pRes.
                    m_oReportBuilder.PCB.SetTextFont(pBoldRes, 9);
                    m_oReportBuilder.PCB.TextShow(pBoldFont.EncodeStringForContentStream(sHeader));
                    m_oReportBuilder.PCB.SetTextFont(pRes, 9);
                }
                m_oReportBuilder.PCB.TextShow(pFont.EncodeStringForContentStream(sValue));

                // No move after the last line.
                if(i != pDataText.Count - 1)
                {
                    m_oReportBuilder.PCB.TextStartLine(0f, -9f * m_fLeading);
                }
            }
        }

        /// <summary>
        /// Marks pNode processed and, unless it is a section's first node or a grouped parent, lays
        /// out its children one level deeper. The node is recorded even when its children are left
        /// to ProcessNodes. Dictionary.Add throws for a key already present, so each node may pass
        /// through here only once.
        /// </summary>
        protected void ProcessChildNodes(IAnnotationNode pNode, bool pFirstNode, Int32 pLevel,
                                                 IMarkupListViewModel pMarkupList,
                                                 ref int pIndex)
        {
            m_oSummaryTracker.UpdateProgress();

            m_oProcessedNodes.Add(pNode, true);

            // Process children
            if(!pFirstNode)
            {
                // Children of grouped parents are not laid out as separate rows here.
                if(pNode.Annotation == null || !pNode.Annotation.IsGroupedParent)
                {
                    foreach(INode oChildNode in pNode.Children)
                    {
                        if(m_oSummaryTracker.Canceled)
                        {
                            return;
                        }

                        IAnnotationNode oChildAnnNode = oChildNode as IAnnotationNode;
                        float iYOffset = 0;
                        int iChildLevel = pLevel + 1;

                        ProcessNode(pMarkupList, oChildAnnNode, ref pIndex, iChildLevel, false, 0, ref iYOffset);

                        int iCount;
                        // Once a child subtree is done, the anchor that child added for its own
                        // replies is dropped, so the next sibling connects to this node's level
                        // rather than to the previous sibling's replies.
                        while((iCount = m_oReplyLinePoints.Count) > iChildLevel)
                        {
                            m_oReplyLinePoints.RemoveAt(iCount - 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills pRect with pColor and outlines it in light gray inside a pushed graphics state.
        /// </summary>
        protected void DrawColorBox(BBRectangleF pRect, BBColor pColor)
        {
            PDFContentBuilder oPCB = m_oReportBuilder.PCB;

            oPCB.Push();
            oPCB.SetFillRGB(pColor);
            oPCB.SetStrokeRGB(BBColor.LightGray);
            oPCB.Rectangle(pRect);
            oPCB.FillStroke();

            oPCB.Pop();
        }

        /// <summary>
        /// Process the node for Text data, images, etc....
        /// </summary>
        private void ProcessNode(IMarkupListViewModel pMarkupList, IAnnotationNode pNode, ref int pIndex,
                                 Int32 pLevel, bool pFirstNode,
                                 float pHeaderHeight,
                                 ref float pHeaderOffset)
        {
            // Progress counts every visited node, including those filtered out by Pages below.
            ++CurrentNodeIndex;
            if(NodeCount > 0)
            {
                m_oSummaryTracker.ResetProgress(ApproximateProgressForNodes * CurrentNodeIndex / NodeCount);
            }

            AnnotationMarkup oAnnMarkup = pNode.Annotation;
            // A node without an annotation draws no row, but it is still marked processed and its
            // children are laid out at the next level.
            if(oAnnMarkup == null)
            {
                ProcessChildNodes(pNode, pFirstNode, pLevel, pMarkupList, ref pIndex);
                return;
            }

            var iPageIndex = oAnnMarkup.Page.Index;
            // Markups on pages outside Pages are skipped entirely: no row, no children, and the
            // node is not marked processed.
            if(Pages!= null && !Pages.Contains(iPageIndex))
            {
                return;
            }

            List<AMarkupColumn> oColumns = GetColumns(pMarkupList);

            // Get list of dynamic headers. We should adjust these per summarizer kind
            List<String> oColumnHeaders = GetColumnHeaders(pMarkupList, false);

            AMarkupColumn oCommentColumn = null;

            // m_oHeaderText and oDataText are rebuilt together for this node, one label per data
            // line; oWordWraps lists the label indexes whose values may be wrapped.
            m_oHeaderText.Clear();
            List<String> oDataText = new List<string>();
            List<int> oWordWraps = new List<int>();

            // find out what's in each of the columns/rows that we need to display for each annotation
            // currently, we're drawing the "Header" in black text, and the "Data" following on the same line in blue/green text
            // on the next line, the header/data arrangement repeats, etc...
            m_oColumnWidths.Clear();

            // Per-node state is reset so values from the previous row don't carry over.
            m_oAnnotColor = BBColor.Red;
            m_iColorIndex = -1;
            m_iSubjectIndex = -1;
            m_iStatusIndex = -1;

            // Any attachment turns on the photo strip, which narrows both the text column and the
            // comment area.
            Boolean bHasPhotos = oAnnMarkup.Attachments.Count > 0;

            Int32 iHeaderIndex = 0;
            foreach (AMarkupColumn oColumn in oColumns)
            {
                AddColumnWidth(oColumn.SerializationKey, oColumn.Width);

                // handle markup-specific items
                if(oColumn is SubjectColumn)
                {
                    // The index is taken before Add, so it points at the Subject label.
                    m_iSubjectIndex = m_oHeaderText.Count;
                    m_oHeaderText.Add(Resources.StrSubjectColon + " ");
                    oDataText.Add(oColumn.GetSummaryString(pNode, true, true));
                }
                else if(oColumn is LockColumn)
                {
                    m_oHeaderText.Add(Resources.StrLockColon + " ");
                    oDataText.Add(oColumn.GetSummaryString(pNode, true, true));
                }
                else if(oColumn is StatusColumn)
                {
                    m_iStatusIndex = m_oHeaderText.Count;
                    String sStatus = oColumn.GetSummaryString(pNode, true, true);
                    // Status values are split on carriage returns with empty pieces dropped, so
                    // "Open\r\rDone" gives two lines.
                    String[] sStatusList = sStatus.Split(new char[] {'\r'}, StringSplitOptions.RemoveEmptyEntries);

                    m_oHeaderText.Add(Resources.StrStatusColon + " ");

                    if(sStatusList.Length <= 1)
                    {
                        oDataText.Add(sStatus);
                    }
                    else
                    {
                        UpdateMultiLineStatusText(sStatusList, oDataText);
                    }
                }
                else if(oColumn is CheckBoxColumn)
                {
                    m_oHeaderText.Add(Resources.StrCheckmarkColon + " ");
                    oDataText.Add(oColumn.GetSummaryString(pNode, true, true));
                }
                else if(oColumn is AuthorColumn)
                {
                    m_oHeaderText.Add(Resources.StrAuthorColon + " ");
                    oDataText.Add(oColumn.GetSummaryString(pNode, true, true));
                }
                else if(oColumn is DateColumn)
                {
                    m_oHeaderText.Add(Resources.StrDateColon + " ");
                    oDataText.Add(oColumn.GetSummaryString(pNode, true, true));
                }
                else if(oColumn is CreationDateColumn)
                {
                    m_oHeaderText.Add(Resources.StrCreationDateColon + " ");
                    oDataText.Add(oColumn.GetSummaryString(pNode, true, true));
                }
                else if(oColumn is ColorColumn)
                {
                    m_oHeaderText.Add(Resources.StrColorColon + " ");

                    ColorColumn oColorColumn = oColumn as ColorColumn;
                    if(oColorColumn != null)
                    {
                        // The actual colour is drawn as a patch after the text, so the value stays
                        // empty and only the label's index is kept.
                        m_oAnnotColor = pNode.Annotation.Color;

                        oDataText.Add(String.Empty);

                        m_iColorIndex = m_oHeaderText.Count - 1;
                    }
                    else
                    {
                        oDataText.Add(oColumn.GetSummaryString(pNode, true, true));
                    }
                }
                else if (oColumn is CommentsColumn)
                {
                    // Remembered so the comments are rendered as rich text below;
                    // AddCommentsColumn decides whether they also become a text line.
                    oCommentColumn = oColumn;

                    AddCommentsColumn(oDataText, oColumn.GetSummaryString(pNode, true, true));

                }
                else
                {
                    // Any other column uses its displayed header text, matched by position in the
                    // column list, and only these columns are eligible for word wrapping.
                    String sHeader = oColumnHeaders[iHeaderIndex] + ": ";
                    m_oHeaderText.Add(sHeader);
                    oDataText.Add(oColumn.GetSummaryString(pNode, true, true));
                    oWordWraps.Add(m_oHeaderText.Count - 1);
                }

                iHeaderIndex++;
            }


            // calc total width
            StringBuilder sbHeader = new StringBuilder();
            foreach(String sText in m_oHeaderText)
            {
                // annotation text might not be loaded yet, so we'll build it and check for null
                if(sText != null)
                {
                    sbHeader.Append(sText);
                }
            }

            String sBoldRes;
            // Bold font for the labels, requested with all label text concatenated; sBoldRes
            // receives the resource name used later by SetTextFont.
            IBuilderFont oBoldFont = m_oReportBuilder.GetFont("Helvetica", "Normal", "Bold", sbHeader.ToString(), out sBoldRes);

            // The same builder is reused for the value text.
            sbHeader.Length = 0;
            foreach (String sText in oDataText)
            {
                // annotation text might not be loaded yet, so we'll build it and check for null
                if (sText != null)
                {
                    sbHeader.Append(sText);
                }
            }

            String sRes;
            IBuilderFont oFont = m_oReportBuilder.GetFont("Helvetica", "Normal", "Normal", sbHeader.ToString(), out sRes);

            // Wrapping may insert lines into both lists, so it must run before line counts and
            // heights are measured below.
            WordWrap(oWordWraps, oDataText, bHasPhotos, oBoldFont, oFont);

            // With the defaults the text column is 252 points wide, or 144 with photos.
            float summaryAreaWidth = ANNOTATION_SUMMARY_WIDTH;
            if (bHasPhotos)
                summaryAreaWidth -= ANNOTATION_PHOTO_PREVIEW_WIDTH;

            // create extra padding for reply arrows
            Double dPreviewStartX = m_fMarginLeft + m_fPreviewWidth;
            // Comment area geometry with the defaults: the preview ends at 36 + 72 = 108, comments
            // start at 108 + 252 + 4 = 364 and get 612 − 36 − 364 − 4 = 208 points. With photos
            // they start at 256 and 316 − 108 leaves the same 208, the photo strip taking the
            // rightmost 108 points.
            Double dSummaryStartX = dPreviewStartX + summaryAreaWidth + 4;
            Double dSummaryWidth = m_fWidth - m_fMarginRight - dSummaryStartX - 4;

            if (bHasPhotos)
                dSummaryWidth -= ANNOTATION_PHOTO_PREVIEW_WIDTH;

            // Provisional comment rectangle; its height and Y are replaced by the renderer's
            // preferred size when there is rich text.
            BBRectangleF markupContentSummaryBBRect = new BBRectangleF((float)dSummaryStartX, m_fCurrentYOffset, (float)dSummaryWidth, m_fPreviewHeight - 8);

            PDFRichText oRichText = null;
            PCBRTRenderer oRTRenderer = null;
            if(oCommentColumn != null)
            {
                // With the rich-text preference on, the markup's own formatted text is used;
                // otherwise its plain contents are wrapped in a 9-point Helvetica, left-aligned,
                // black style.
                if(APreferences.Keg.MarkupTabUseRichText)
                {
                    oRichText = oAnnMarkup.RichText;
                }
                else
                {
                    oRichText = new PDFRichText(oAnnMarkup, "font: Helvetica,sans-serif 9.0pt; text-align:left; color:#000000", false, true);
                    oRichText.Add(oAnnMarkup.Contents);
                }
                // Missing or empty rich text renders nothing, and oRTRenderer staying null turns
                // off all later comment handling.
                if(oRichText!=null && oRichText.Count>0)
                {
                    oRTRenderer = new PCBRTRenderer(oRichText, markupContentSummaryBBRect, m_oReportBuilder.PCB, ARTRenderer.DisplayModeEnu.Print);

                    BBSizeF oPreferredSize = oRTRenderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Narrow);
                    float iHeight = oPreferredSize.Height;

                    // The rectangle hangs below the current offset with an 8-point gap: its top
                    // edge, Y + height, is offset − 8.
                    markupContentSummaryBBRect.Height = iHeight;
                    markupContentSummaryBBRect.Y = m_fCurrentYOffset - iHeight - 8;
                }
            }

            // Try to account for Empty space between the rows
            float dLineSpacing = REPLY_HEIGHT * m_fLeading * oDataText.Count() + 8;

            // Row height is the largest of the text block, the preview and the comments: 5 lines
            // give 10.35 × 5 + 8 = 59.75, which beats the 54-point preview.
            float dAnnoHeight = Math.Max(dLineSpacing, m_fPreviewHeight);
            if(oRTRenderer != null)
            {
                dAnnoHeight = Math.Max(dAnnoHeight, markupContentSummaryBBRect.Height);
            }

            // Aspect ratio of the preview cell, 72 / 54 ≈ 1.33 at the default factor, handed to
            // ProcessRow.
            float fContentAspectRatio = m_fPreviewWidth / m_fPreviewHeight;

            // process the data item here..
            bool bContinue = ProcessRow(oDataText, oAnnMarkup, pLevel, pNode, pFirstNode, pMarkupList, ref pIndex,
                                        fContentAspectRatio, m_oAnnotColor);
            if(bContinue)
            {
                return;
            }

            // make sure everything fits on the page
            float dIndent = (pFirstNode ? pHeaderHeight : 0);
            // Fit test for the row, plus the header indent when this is a section's first node.
            if( m_fCurrentYOffset - dAnnoHeight - dIndent < m_fMarginBottom )
            {
                // Open reply connectors up to pLevel are carried to the bottom of this page before
                // the break.
                FlushPage(pLevel);

                // add in an extra 'chunk' on new pages that are the start of a new correlation
                // this extra chunk will be filled in with the corresponding correlation value on next node iteration
                if(pFirstNode)
                {
                    // A page that starts a section keeps room for the group caption above the row.
                    m_fCurrentYOffset -= GROUP_HEADER_HEIGHT;
                }

                // get the fonts' resource names
                Page oPage = m_oReportBuilder.Page;
                // Font resources are registered on the new page and their names refreshed, so the
                // text below refers to that page's resources.
                sRes = oFont.AddDependency(oPage);
                sBoldRes = oBoldFont.AddDependency(oPage);

                // Handing the new offset back by ref is how ProcessNodes learns where the caption
                // goes on the new page; other callers pass a throwaway variable.
                pHeaderOffset = m_fCurrentYOffset;
                m_fCurrentYOffset -= dIndent;

                // recalc text block estimated height
                if(oRTRenderer != null)
                {
                    // The comment rectangle and renderer are rebuilt for the new page's offset.
                    markupContentSummaryBBRect = new BBRectangleF(
                        (float)dSummaryStartX, m_fCurrentYOffset, (float)dSummaryWidth, m_fPreviewHeight - 8);

                    oRTRenderer = new PCBRTRenderer(oRichText, markupContentSummaryBBRect, m_oReportBuilder.PCB, ARTRenderer.DisplayModeEnu.Print);

                    BBSizeF oPreferredSize = oRTRenderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Narrow);
                    float iHeight = oPreferredSize.Height;

                    markupContentSummaryBBRect.Height = iHeight;
                    markupContentSummaryBBRect.Y = m_fCurrentYOffset - iHeight - 8;


                }
            }

            // Create and draw the box around the comments and the data
            PDFContentBuilder oPCB = m_oReportBuilder.PCB;
            // Rows after the first in a section are separated by a 2-on, 2-off dashed line from
            // the preview's right edge to the right margin; the empty pattern restores solid
            // lines.
            if(!pFirstNode)
            {
                // if it isn't the first index, draw a dashed line in between to seperate the correlation items
                oPCB.SetDashPattern(new float[] {2f, 2f}, 0);
                oPCB.MoveTo(m_fMarginLeft + m_fPreviewWidth, m_fCurrentYOffset);
                oPCB.LineTo(m_fWidth - m_fMarginRight, m_fCurrentYOffset);
                oPCB.Stroke();
                oPCB.SetDashPattern(new float[] {}, 0);
            }

            // Row top, kept for the photo strip.
            float fAnnStartYOffset = m_fCurrentYOffset;

            //Draw Text
            oPCB.BeginText();
            oPCB.SetTextFont(sRes, 9);
            // The first text baseline sits 13 points below the row top.
            m_fCurrentYOffset -= REPLY_HEIGHT + 4;

            // Text starts 4 points right of the preview cell.
            oPCB.TextStartLine(m_fMarginLeft + m_fPreviewWidth + 4, m_fCurrentYOffset);

            DrawText(oDataText, m_oHeaderText, sBoldRes, oBoldFont, sRes, oFont);
            oPCB.EndText();

            // draw color patch at next caption line
            if(m_iColorIndex >= 0)
            {
                // The patch goes on the colour label's line, just after the bold label's measured
                // width: a colour label at index 2 puts it 20.7 points (2 × 9 × 1.15) below the
                // first baseline.
                String sTempHeader = m_oHeaderText[m_iColorIndex];

                float fColorStartY = m_fCurrentYOffset - m_iColorIndex * REPLY_WIDTH * m_fLeading;
                float fColorStartX = m_fMarginLeft + m_fPreviewWidth + 4 + FontRenderer.MeasureStringWidth(oBoldFont.Font, sTempHeader, (int)REPLY_WIDTH)*REPLY_WIDTH;

                // The square is 10.35 points (9 × 1.15), dropped 1.35 points ((1.15 − 1) × 9)
                // below the baseline, then trimmed by the negative inflate.
                float fIconSize = REPLY_WIDTH * m_fLeading;
                BBRectangleF colorRect = new BBRectangleF(fColorStartX,
                   fColorStartY - (m_fLeading-1)*9f,
                   fIconSize, fIconSize);
                colorRect.Inflate(-1, -1);
                DrawColorBox(colorRect, m_oAnnotColor);
            }

            if(oRTRenderer != null)
            {
                // Comments are rendered inside a pushed state so the renderer's settings don't
                // reach later drawing.
                oPCB.Push();
                oRichText.RenderOntoPage(oRTRenderer, m_oReportBuilder.Page, markupContentSummaryBBRect);
                oPCB.Pop();
            }

            // Replies get a connector and arrow instead of a preview; this branch reads anchor
            // pLevel − 1, so a reply must be visited at level 1 or deeper with that anchor already
            // present.
            if(oAnnMarkup.InReplyTo != null)
            {
                oPCB.Push();
                oPCB.SetStrokeRGB(BBColor.DarkGray);
                // Each reply level indents the arrow by 9 points: level 2 puts it at 36 + 18 = 54.
                float iXOffset = m_fMarginLeft + pLevel * REPLY_WIDTH;
                float iYOffset = m_fCurrentYOffset - REPLY_WIDTH;
                oPCB.SetLineWidth(0.75f);

                Int32 iPrevLevel = pLevel - 1;
                BBPointF lineSource = m_oReplyLinePoints[iPrevLevel].PointF;
                oPCB.MoveTo(lineSource);
                // Connector path: down from the parent's anchor to the arrow's mid-height, then
                // across to the arrow's left edge.
                oPCB.LineTo(new BBPointF(lineSource.X, (iYOffset+(REPLY_WIDTH/2)))); // vertical to horizontal line
                oPCB.LineTo(iXOffset, (iYOffset+(REPLY_WIDTH/2)));
                oPCB.Stroke();

                DrawReplyArrow(new BBRectangleF(iXOffset, iYOffset, REPLY_WIDTH, REPLY_HEIGHT));

                oPCB.Pop();

                // if this is the first line to be drawn into the reply box, set the next point for further lines
                if (pLevel == m_oReplyLinePoints.Count)
                {
                    // The first reply at this level leaves an anchor at the arrow's horizontal
                    // centre and lower edge for replies to it; later siblings find the list
                    // already that long and reuse that anchor.
                    m_oReplyLinePoints.Add(new ReplyLinePointItem(this, pNode,
                                                     new BBPointF(
                                                         iXOffset + (REPLY_WIDTH / 2), m_fCurrentYOffset - REPLY_WIDTH)));
                }
            }
            else
            {
                // The preview cell is placed with its top 9 points above the text baseline, which
                // is 4 points below the row top.
                float iDrawStartY = m_fCurrentYOffset - m_fPreviewHeight + REPLY_HEIGHT;
                BBRectangleF oClientRect = new BBRectangleF(m_fMarginLeft, iDrawStartY, m_fPreviewWidth, m_fPreviewHeight);

                BBRectangleF oBBImageRect = oClientRect;
                // The capture-media banner takes an 18.35-point black strip (10.35 + 8) across the
                // top of the cell, shows m_iMarkupIndex + 1 in white, and shrinks the image area
                // by that height so the preview sits below it.
                if (m_bIncludeCaptureMediaAddendum)
                {
                    m_oReportBuilder.PCB.Push();

                    float lBoxHeight = 9f * m_fLeading + 8;

                    BBRectangleF oRect = new BBRectangleF(oClientRect.X, oClientRect.Y + oClientRect.Height - lBoxHeight, oClientRect.Width, lBoxHeight);

                    m_oReportBuilder.PCB.SetFillRGB(BBColor.Black);
                    m_oReportBuilder.PCB.Rectangle(oRect);
                    m_oReportBuilder.PCB.Fill();

                    m_oReportBuilder.PCB.BeginText();
                    m_oReportBuilder.PCB.SetFillRGB(BBColor.White);
                    m_oReportBuilder.PCB.TextStartLine(oRect.X + 4, oRect.Y + 4 + (m_fLeading - 1) * 9f);
                    m_oReportBuilder.TextShow("Helvetica", "Normal", "Normal", 9f, (m_iMarkupIndex + 1).ToString());
                    m_oReportBuilder.PCB.EndText();

                    m_oReportBuilder.PCB.Pop();

                    oBBImageRect.Height -= lBoxHeight;
                }
                // Renders the markup preview into the image area, passing 4f and
                // m_fContentPadding; IncludePageContent decides whether the page content under the
                // markup is drawn.
                m_oReportBuilder.AddMarkup(oAnnMarkup, oBBImageRect, m_bIncludePageContent, 4f, m_fContentPadding);

                if(m_bIncludeCaptureMediaAddendum)
                {
                    m_oReportBuilder.PCB.Push();
                    m_oReportBuilder.PCB.SetStrokeRGB(BBColor.Black);
                    m_oReportBuilder.PCB.SetLineWidth(0.5f);

                    // The border surrounds the whole cell, banner included.
                    m_oReportBuilder.PCB.Rectangle(oClientRect);
                    m_oReportBuilder.PCB.Stroke();

                    m_oReportBuilder.PCB.Pop();
                }

                // The link covers the whole preview cell and is created on the main thread through
                // CreateHyperlinkHandler.
                if (m_bAppendToCurrentPDF && m_bCreateHyperlinks)
                {
                    // create hyperlink in summary page to source document & markup
                    Redline.Core.Container.GetFactory().GetMainThreadInvoker().Invoke(
                        (CreateHyperlinkHandler) CreateHyperlink,
                        m_oReportBuilder.Page, oClientRect, oAnnMarkup);
                }
            }

            // Page width - 2.5in.
            if(bHasPhotos)
            {
                // The photo strip is pinned to the right margin, 108 points wide, running from the
                // row's bottom up to 8 points below its top.
                var rectf = new RectangleF(m_fWidth - m_fMarginRight - ANNOTATION_PHOTO_PREVIEW_WIDTH, m_fCurrentYOffset - dAnnoHeight + REPLY_HEIGHT + 4,
                               ANNOTATION_PHOTO_PREVIEW_WIDTH, dAnnoHeight - 8);

                DrawMarkupPhotos(oAnnMarkup, rectf, fAnnStartYOffset, pIndex);
            }

            // Subtract the dLineSpacing (if the markup contents is larger, use the subtracted amount)
            // This way we might have a bunch of empty space below the header lines for certain markups...
            m_fCurrentYOffset -= dAnnoHeight;
            // A level-0 row starts a fresh reply tree: its only anchor sits 4.5 points in from the
            // left margin at the row's bottom.
            if(pLevel == 0)
            {
                // clear out old reply lines if this is the first annotation for the Correlation
                m_oReplyLinePoints.Clear();
                m_oReplyLinePoints.Add(new ReplyLinePointItem(this, pNode,
                                                 new BBPointF(
                                                     m_fMarginLeft + (REPLY_WIDTH / 2), m_fCurrentYOffset)));

            }
            // Counted only for rows that were drawn, before the children are processed.
            pIndex++;

            ProcessChildNodes(pNode, pFirstNode, pLevel, pMarkupList, ref pIndex);
        }

        /// <summary>
        /// Arranges attachments in a near-square grid, numRows cells across and numCols cells down,
        /// each inset 4 points. For 5 attachments numRows = ceil(√5) = 3 and numCols = ceil(5 / 3)
        /// = 2, so a 108-point strip gets 36-point-wide cells filled from the top row, left to
        /// right; the sixth cell stays empty.
        /// </summary>
        private void DrawMarkupPhotos(AnnotationMarkup pMarkup, RectangleF pPhotoArea, float pNodeTop, Int32 pMarkupIndex)
        {
            int numPhotos = pMarkup.Attachments.Count;

            // With the capture-media addendum only the first attachment is drawn, filling the
            // whole strip.
            if (m_bIncludeCaptureMediaAddendum && numPhotos > 0)
                numPhotos = 1;

            int numRows = (int)Math.Ceiling(Math.Sqrt(numPhotos));
            int numCols = (int)Math.Ceiling((double)numPhotos / numRows);
            var cellWidth = pPhotoArea.Width / numRows;
            var cellHeight = pPhotoArea.Height / numCols;

            int photoCount = 0;

            // Rows run from the top down because Y grows upward.
            for (float row = numCols - 1; row >= 0; row--)
            {
                for (float col = 0; col < numRows; col++)
                {
                    var x = pPhotoArea.X + (col * cellWidth) + 4;
                    var y = pPhotoArea.Y + (row * cellHeight) + 4;
                    var width = cellWidth - 8;
                    var height = cellHeight - 8;

                    // Cells past the attachment count stay empty.
                    if (photoCount < pMarkup.Attachments.Count)
                    {
                        var oAttachment = pMarkup.Attachments[photoCount];
                        DrawPhoto(oAttachment, new BBRectangleF(x, y, width, height));
                    }
                    photoCount++;
                }
            }
        }

        /// <summary>
        /// Builds a preview image of the attachment through a factory-made previewer and places it
        /// in pRectangle, passing 200f to AddImage. Previewer and image are disposed on exit, the
        /// extra stream from BuildPreview is closed at once, and a null image draws nothing.
        /// </summary>
        protected void DrawPhoto(FileAttachment pFileAttachment, BBRectangleF pRectangle)
        {
            Stream oSplittingStream;
            using(IFileAttachmentPreviewer oProvider = PDFFactory.Worker.CreateFileAttachmentPreviewer())
            using(var oImage = oProvider.BuildPreview(pFileAttachment, out oSplittingStream))
            {
                if(oSplittingStream != null)
                    oSplittingStream.Close();

                if(oImage != null)
                {
                    m_oReportBuilder.AddImage(oImage, pRectangle, 200f);
                }   
            }
        }

        /// <summary>
        /// Wraps the values at the indexes in pWordWraps to the text column width (252 points, or
        /// 144 with photos), with the first line shortened by the bold label's width. Continuation
        /// lines are inserted right after their source with empty labels. Walking from the last
        /// label down keeps the not yet visited lower indexes valid.
        /// </summary>
        protected virtual void WordWrap(List<Int32> pWordWraps, List<string> pDataText, Boolean pHasPhotos, 
                                        IBuilderFont pBoldFont, IBuilderFont pFont)
        {
            for(int i = m_oHeaderText.Count - 1; i >= 0; i--) // Go backward because we're inserting DataText rows into the array.
            {
                if(!pWordWraps.Contains(i))
                {
                    continue;
                }

                String sHeader = m_oHeaderText[i];
                String sBuffer = pDataText[i];
                // Null values are left unwrapped; DrawText prints them as empty.
                if (sBuffer == null)
                    continue;

                float iStringPixelWidth = FontRenderer.MeasureStringWidth(pBoldFont.Font, sHeader, (int)REPLY_WIDTH)*REPLY_WIDTH;
                float iCol = ANNOTATION_SUMMARY_WIDTH;
                if (pHasPhotos)
                    iCol -= ANNOTATION_PHOTO_PREVIEW_WIDTH;
                List<String> sLines = null;
                List<bool> sStartsNewParagraph = null;
                // Receives the 9-point size, the column width and the label width, and fills
                // sLines with the wrapped pieces.
                m_oReportBuilder.PCB.WordWrap(sBuffer, pFont, REPLY_WIDTH, iCol, iStringPixelWidth, ref sLines, ref sStartsNewParagraph);
                // An empty result leaves the value as it was.
                if(sLines.Count > 0)
                {
                    // insert the non-header values
                    pDataText[i] = sLines[0];


                    for(int j = 1; j < sLines.Count; j++)
                    {
                        int addIndex = i + j;
                        // Appends instead when the insert point is past the end of the list.
                        if(addIndex < pDataText.Count)
                        {
                            pDataText.Insert(i + j, sLines[j]);
                            m_oHeaderText.Insert(addIndex, String.Empty);
                        }
                        else
                        {
                            pDataText.Add(sLines[j]);
                            m_oHeaderText.Add(String.Empty);
                        }

                        // adjust indecies that are > the one we just inserted a line onto
                        if(addIndex <= m_iColorIndex)
                        {
                            // Keeps the colour patch on its label's line: a colour label at index
                            // 5 moves to 6 when a line is inserted at index 3.
                            m_iColorIndex++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Create a hyperlink in a summary report page that will navigate to the target
        /// markup of another document.
        /// </summary>
        /// <param name="pPage">PDF page object in summary report where hyperlink should be drawn</param>
        /// <param name="pRect">bounding rectangle of hyperlink in summary report</param>
        /// <param name="pTarget">target markup that hyperlink will navigate to</param>
        protected void CreateHyperlink(Page pPage, BBRectangleF pRect, AnnotationMarkup pTarget)
        {
            // Called through the main-thread invoker. Adds a link annotation over pRect on the
            // report page whose click action jumps to pTarget's page, fitted to a view rectangle
            // around the target.
            AnnotationHyperlink oLink = pPage.Annotations.Add(
                AnnotationTypeEnu.Hyperlink) as AnnotationHyperlink;
            oLink.RectangleF = pRect;
            ActionGoTo oAction = AAction.CreateAction(pPage.Document, AAction.ActionTypeEnu.GoTo) as ActionGoTo;
            BBRectangleF destRect = pTarget.Rect;

            // For a grouped parent the view covers the parent and all its group children together.
            if (pTarget.IsGroupedParent)
            {
                List<Annotation> GroupList = new List<Annotation>();

                GroupList.Add(pTarget);
                GroupList.AddRange(pTarget.GroupChildren.ToArray());

                destRect = Annotation.FindBoundingBoxControlPoints(GroupList, true, true);
            }

            BBRectangleF viewRect = destRect;

            // The view is widened using the preview's padding fraction: with 0.25 each Inflate
            // amount is (1 / 0.75) / 2 ≈ 0.67 of the box's width or height, and the result is then
            // clipped to the target page's media box.
            float fPercentage = 1.0f - m_fContentPadding;
            viewRect.Inflate(destRect.Width * (1 / fPercentage) / 2, destRect.Height * (1 / fPercentage) / 2);
            viewRect.Intersect(pTarget.Page.MediaBox);

            oAction.EditFitR(pTarget.Page, viewRect);

            // if the annotation points to a 3D view
            AnnotationMarkup oTargetMarkup = (pTarget);
            // Targets tied to a 3D annotation chain a second action that switches to the markup's
            // 3D view after the jump.
            if(oTargetMarkup.Annotation3D != null)
            {
                ActionGoTo3DView oAction3D =
                    AAction.CreateAction(pPage.Document, AAction.ActionTypeEnu.GoTo3DView) as ActionGoTo3DView;
                oAction3D.Edit(oTargetMarkup.Annotation3D, oTargetMarkup.View3D);
                oAction.Next = oAction3D;
            }

            oLink.ActionClick = oAction;
            oLink.Rebuild();
        }

        public override bool End()
        {
            // A cancelled run cancels the batch, closes a newly created document or refreshes an
            // appended one, and reports false.
            if(m_oSummaryTracker.Canceled)
            {
                Cancel();
                return false;
            }

            // The builder is finished on the calling thread; the remaining document work is queued
            // to the main thread with BeginInvoke.
            m_oReportBuilder.PostProcess();

            m_oSummaryTracker.ResetProgress(1.0f);

            Redline.Core.Container.GetFactory().GetMainThreadInvoker().BeginInvoke(new Action(EndInvoke));
            return true;
        }

        private void EndInvoke()
        {
            // Closing steps on the main thread: show the new document when one was created, close
            // the batch opened in Begin, then move the active document to the first report page
            // and announce the page change.
            m_oSummaryTracker.SetProgressText(Resources.StrFinishingReport);
            if(!m_bAppendToCurrentPDF)
            {
                Redline.Core.Documents.ActivateNewDocument(m_oDoc);
            }
            Redline.Core.BatchAnnotationManager.End(m_oDoc);

            // force a full redraw once the procedure has ended.
            var oContext = AApplicationBase.Core.ActiveDocumentContext;

            if (oContext != null)
            {
                // m_iInitialPage is the index of the first report page, recorded in Begin.
                oContext.ActivePageIndex = m_iInitialPage;
                AApplicationBase.Core.PagesChanged(
                    oContext,
                    m_iInitialPage,
                    true);

                var oCanvas = (IDocumentCanvas)oContext.DocumentCanvas;

                oCanvas.RefreshDisplay();
            }
        }

        protected Boolean EndPrintSummarizer()
        {
            // Ending used for printing: finishes the builder and closes the batch on the main
            // thread through Invoke, but neither activates the document nor changes pages;
            // CanPrint becomes true only after that.
            m_oReportBuilder.PostProcess();

            // tell ReVu we are finished inserting pages, etc..
            Redline.Core.Container.GetFactory().GetMainThreadInvoker().Invoke(
                (HandlerDocument)Redline.Core.BatchAnnotationManager.End, m_oDoc);        

            m_bCanPrint = true;
            return true;
        }

        #endregion Methods
    }
}
