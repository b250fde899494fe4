/*
 * Checks the geometry an ADocumentContext gives from the document, page index, scale, offset,
 * rotation and zoom type it holds. A small subclass fills in the protected fields directly and
 * leaves every platform member either null or throwing, so a test that strays into canvas or
 * navigation code fails at once. One test covers rotated and scaled page sizes and an index past
 * the end. The other saves a page position as text and parses it back against the same view.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Framework.View.Input;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Annotations;
using PlatformCommon;
using Xunit;

namespace ValviDor.Tests.Framework
{
    public class DocumentContextTests
    {
        /// <summary>A view of a document at a page, scale, offset and rotation; the platform parts are not needed here.</summary>
        class View : ADocumentContext
        {
            public View(Document pDocument, int pPage, float pScale, BBPointF pOffset, int pRotation, ZoomFitEnu pScaleType)
            {
                // The base class reads these fields directly, so setting them is enough to
                // describe a view without any platform setup.
                m_oDocument = pDocument;
                ActivePageIndex = pPage;
                m_fScale = pScale;
                m_oPixelOffset = pOffset;
                m_iRotation = pRotation;
                m_eScaleType = pScaleType;
            }

            public override int ActivePageIndex { get; set; }
            public override PageLayoutEnum PageLayout { get; set; }
            public override IDocumentCanvasCore DocumentCanvas => null;
            public override Annotation ActiveAnnotation { get => null; set => throw new NotSupportedException(); }
            public override ArtBoxEditHelper ArtBoxHelper => null;
            public override bool SetPage(int pPage, BBPointF pPDFPoint, bool pProcessPoint, float pScale, bool pRefresh) => throw new NotSupportedException();
            public override bool TryFindPage(BBPointF pPoint, out Page pPage, out BBPointF pPDFPoint) => throw new NotSupportedException();
            public override List<PageView> GetFitPages(int pDisplayHeight) => throw new NotSupportedException();
            public override List<PageView> GetFitPages() => throw new NotSupportedException();
            public override bool PageCenterPoint(BBPointF pPDFPoint, float pScale, bool pRefresh) => throw new NotSupportedException();
            public override void JumpToRectangle(Page pPage, BBRectangleF pRectangle, bool pCenter, bool pRefresh) => throw new NotSupportedException();
            public override ActionGoTo GenerateActionForCurrentView() => throw new NotSupportedException();
            public override void SetPixelOffset(BBPointF pOffset, bool pRefresh) => throw new NotSupportedException();
            public override void SetScale(float pScale, ZoomFitEnu pZoomType, bool pRefresh) => throw new NotSupportedException();
            public override void ZoomFit(ZoomFitEnu pZoomFit, bool pKeepOffset) => throw new NotSupportedException();
            public override void ZoomToPoint(BBPointF pPoint, float pFactor) => throw new NotSupportedException();
            public override void SetFocusedAnnotation(Annotation pAnnotation, bool pMouse) => throw new NotSupportedException();
            public override void SelectAnnotations(List<Annotation> pAnnotations) => throw new NotSupportedException();
            public override void ProcessMultiSelectAnnotation(Annotation pAnnotation) => throw new NotSupportedException();
            public override BBRectangleF GetAnnotationRect(Annotation ann) => throw new NotSupportedException();
            public override BBPointF[] GetAnnotationDisplayPath(AnnotationMarkup ann) => throw new NotSupportedException();
            public override BBPoint? GetCursorPosition() => null;
        }

        /// <summary>
        /// Two pages of different widths, 612 x 792 and 1224 x 792, so the test can tell which page
        /// a size came from.
        /// </summary>
        static Document TwoPages()
        {
            var doc = new Document(null, "view.pdf");
            doc.DocCatalog.Pages.Add(new Page(doc, 612, 792));
            doc.DocCatalog.Pages.Add(new Page(doc, 1224, 792));
            return doc;
        }

        [Fact]
        public void PageSizesFollowTheViewRotationAndScale()
        {
            Document doc = TwoPages();
            // Page index 1 is the wide page; the scale is 2, there is no offset and the rotation
            // is a quarter turn.
            var view = new View(doc, 1, 2f, BBPointF.Empty, 90, ZoomFitEnu.Custom);

            Assert.Same(doc.DocCatalog.Pages[1], view.ActivePage);
            // A quarter turn shows the 1224 x 792 page as 792 wide and 1224 high.
            Assert.Equal(792f, view.ActivePageWidth);
            Assert.Equal(1224f * 2f * AFramework.BaseScaleY, view.GetScaledHeight());

            // An index past the last page has no page and no size.
            view.ActivePageIndex = 2;
            // Index 2 is one past the two pages, so the view must cope with a stale index without
            // throwing.
            Assert.Null(view.ActivePage);
            Assert.Equal(0f, view.ActivePageWidth);
        }

        [Fact]
        public void SavedPagePositionReadsBackToTheSameView()
        {
            // An offset with a negative Y and a non-whole scale make sure both survive the text
            // round trip.
            var view = new View(TwoPages(), 1, 1.5f, new BBPointF(10, -20), 0, ZoomFitEnu.FitWidth);

            // The saved position is passed only as its string form, as it would be when stored.
            string saved = view.GetPagePosition(1).ToString();
            var restored = new PagePosition(view, saved);

            Assert.Equal(1, restored.PageIndex);
            Assert.Equal(1.5f, restored.Pagescale);
            // The view was built with FitWidth, and the test expects the restored position to
            // report it as Width.
            Assert.Equal(ZoomFitEnu.Width, restored.PageScaleType);
            Assert.True(restored.Equals(view));
        }
    }
}
