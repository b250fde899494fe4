/*
 * Checks that a horizontal flip mirrors each unlocked selected annotation across the centre of the
 * selection's bounds. A locked annotation must stay where it is, and the change must be wrapped in
 * a single batch. The view is a DispatchProxy over IDocumentContextCore that answers only its
 * Document and ActiveAnnotations getters. The batch manager counts Begin and End calls.
 */
using System.Collections.Generic;
using System.Reflection;
using Mirilix.Core.Application;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Application.Annotations;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Xunit;

namespace ValviDor.Tests.Features
{
    public class FlipAnnotationTests
    {
        /// <summary>A document view that gives only its document and selection.</summary>
        public class Selection : DispatchProxy
        {
            public Document Document;
            public List<Annotation> Annotations;

            /// <summary>
            /// Dispatches on the called member's name. Only the two getters give data; every other
            /// member returns null.
            /// </summary>
            protected override object Invoke(MethodInfo pMethod, object[] pArgs)
            {
                switch (pMethod.Name)
                {
                    case "get_Document": return Document;
                    case "get_ActiveAnnotations": return Annotations;
                    default: return null;
                }
            }
        }

        /// <summary>Counts the batches begun and ended.</summary>
        class Batches : IBatchAnnotationManager
        {
            /// <summary>
            /// Counters read by the test to see that each Begin is matched by one End.
            /// </summary>
            public int Begun, Ended;
            public event Mirilix.Framework.Support.Annotations.AnnotationListHandler OnEndBatch { add { } remove { } }
            public void Begin(Document pDoc, string pTransaction) => Begun++;
            public void End(Document pDoc) => Ended++;
            public void Cancel(Document pDoc) { }
        }

        [Fact]
        public void AHorizontalFlipMirrorsTheSelectionAcrossItsCentreAndLeavesALockedMarkup()
        {
            var document = new Documents(null).CreateNewDocument("plan.pdf", false);
            var line = new AnnotationLine { StartPoint = new BBPointF(0, 0), EndPoint = new BBPointF(10, 5) };
            var box = new AnnotationSquare { Rect = new BBRectangleF(30, 0, 10, 10) };
            var locked = new AnnotationSquare { Rect = new BBRectangleF(0, 20, 5, 5), Locked = true };
            // DispatchProxy.Create returns the interface type, so the cast goes through object to
            // reach the Selection fields.
            var view = DispatchProxy.Create<IDocumentContextCore, Selection>();
            ((Selection)(object)view).Document = document;
            ((Selection)(object)view).Annotations = new List<Annotation> { line, box, locked };

            var batches = new Batches();
            new AnnotationFlipperFactory().CreateFlipper(view, batches, AnnotationMarkup.MirrorModeEnum.Horizontal).Mirror();

            // The box around the line and the box spans x 0..40, so the centre line is x = 20.
            Assert.Equal(new BBPointF(40, 0), line.StartPoint);
            // With the centre at x = 20, a point at x maps to 40 - x: start (0, 0) becomes (40, 0)
            // and end (10, 5) becomes (30, 5).
            Assert.Equal(new BBPointF(30, 5), line.EndPoint);
            // The box at x 30 to 40 mirrors to 0 to 10, so its X becomes 0.
            Assert.Equal(0f, box.Rect.X);
            // The locked square keeps its rectangle unchanged.
            Assert.Equal(new BBRectangleF(0, 20, 5, 5), locked.Rect);
            // Exactly one Begin and one End: the whole flip is one batch.
            Assert.Equal((1, 1), (batches.Begun, batches.Ended));
        }
    }
}
