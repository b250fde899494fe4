/*
 * Builds a three-vertex perimeter measurement on a new page. Splitting it at its middle vertex
 * leaves two perimeter measurements on the page, and both keep that vertex. A run marked closed
 * cannot be split at all.
 */
using System.Linq;
using Mirilix.Core.Application;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Xunit;

namespace ValviDor.Tests.Measurements
{
    public class PolylengthSplitTests
    {
        [Fact]
        public void APolylengthSplitsAtAnInnerVertexIntoTwoMeasurementsAndAClosedOneIsRefused()
        {
            var documents = new Documents(null);
            var plan = documents.CreateNewDocument("plan.pdf", false);
            plan.Pages.Add(new Page(plan, 612, 792));
            var page = plan.Pages[0];
            var run = (AnnotationMeasurePerimeter)page.Annotations.Add(AnnotationTypeEnu.PerimeterMeasure);
            run.Points = new[] { new BBPointF(0, 0), new BBPointF(10, 0), new BBPointF(10, 20) }.Select(p => new PolyPointItem { Point = p }).ToList();
            var splitter = new PolylengthSplitter(null, 1);

            // The end vertices are not split points; the inner one is.
            Assert.False(splitter.CanSplitAtControlPoint(run, run.ControlPoints[0]));
            Assert.True(splitter.TrySplitAtControlPoint(run, run.ControlPoints[1]));
            var parts = page.Annotations.OfType<AnnotationMeasurePerimeter>().ToList();
            Assert.Equal(2, parts.Count);
            // Both parts keep the shared vertex (10, 0), so the first runs from 0,0 to 10,0 and
            // the second from 10,0 to 10,20.
            Assert.Equal(new[] { new BBPointF(0, 0), new BBPointF(10, 0) }, parts[0].GetPoints());
            Assert.Equal(new[] { new BBPointF(10, 0), new BBPointF(10, 20) }, parts[1].GetPoints());

            var loop = (AnnotationMeasurePerimeter)page.Annotations.Add(AnnotationTypeEnu.PerimeterMeasure);
            loop.Points = run.Points.Concat(parts[1].Points).Select(p => p.Clone()).ToList();
            // Marking the run closed is what the refusal below is checked against.
            loop.IsClosed = true;
            Assert.False(splitter.CanSplitAll(loop));
        }
    }
}
