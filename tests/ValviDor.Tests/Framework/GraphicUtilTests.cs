/*
 * Checks the plane geometry helpers behind markup drawing and hit testing. They cover normals and
 * indents off a line, the full-turn angle around a center, segment crossing, the circle center
 * through three points, point in polygon, polygon area and the nearest point on a cubic Bezier
 * within a screen tolerance. Each case uses small whole numbers so the expected point can be
 * worked by hand.
 */
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Util;
using Xunit;

namespace ValviDor.Tests.Framework
{
    public class GraphicUtilTests
    {
        [Fact]
        public void NormalFromEitherEndOfALineFallsOnTheSameSide()
        {
            // A horizontal line from (0, 0) to (10, 0); a normal of 5 is a point 5 units off the
            // line at its first point.
            var start = new BBPointF(0, 0);
            var end = new BBPointF(10, 0);

            // AddLine's end ticks: the same side when the ends and the sign are both swapped.
            Assert.Equal(new BBPointF(0, 5), GraphicUtil.GetNormalFromLine(start, end, 5));
            // Swapping the ends flips the direction, so negating the length is what keeps the tick
            // on the same side: (10, 5) rather than (10, -5).
            Assert.Equal(new BBPointF(10, 5), GraphicUtil.GetNormalFromLine(end, start, -5));
        }

        [Fact]
        public void NegativeIndentGoesTowardTheSecondPointAndPositiveAwayFromIt()
        {
            var a = new BBPointF(0, 0);
            var b = new BBPointF(0, 8);

            // From a toward b = (0, 8), an indent of -4 moves 4 units up to (0, 4), while +3 moves
            // 3 units down to (0, -3).
            Assert.Equal(new BBPointF(0, 4), GraphicUtil.GetLineIndent(a, b, -4));
            Assert.Equal(new BBPointF(0, -3), GraphicUtil.GetLineIndent(a, b, 3));
        }

        [Fact]
        public void AngleCircleRunsCounterclockwiseOverTheFullTurnAndIsNaNOnTheCenter()
        {
            var center = new BBPointF(0, 0);
            var east = new BBPointF(1, 0);

            // Measured from east around the center, north is 90 degrees and south 270, not -90, so
            // the result covers 0 to 360.
            Assert.Equal(90f, GraphicUtil.AngleCircle(east, center, new BBPointF(0, 1)), 3);
            Assert.Equal(270f, GraphicUtil.AngleCircle(east, center, new BBPointF(0, -1)), 3);
            // A point on the center has no direction, and the test expects NaN rather than 0 so
            // callers can tell the case apart.
            Assert.True(float.IsNaN(GraphicUtil.AngleCircle(east, center, center)));
        }

        [Fact]
        public void SegmentsCrossOnlyWithinBothAndAtAnEndGiveThatEndExactly()
        {
            var cross = BBPointF.Empty;

            // The two diagonals of the 4 x 4 square meet at (2, 2), which lies within both
            // segments.
            Assert.True(GraphicUtil.LinesCross(new BBPointF(0, 0), new BBPointF(4, 4), new BBPointF(0, 4), new BBPointF(4, 0), ref cross));
            Assert.Equal(new BBPointF(2, 2), cross);
            // The first segment stops at (1, 1), short of the meeting point (2, 2), so it does not
            // count as a cross.
            Assert.False(GraphicUtil.LinesCross(new BBPointF(0, 0), new BBPointF(1, 1), new BBPointF(0, 4), new BBPointF(4, 0), ref cross));
            // Parallel segments have no meeting point at all.
            Assert.False(GraphicUtil.LinesCross(new BBPointF(0, 0), new BBPointF(4, 0), new BBPointF(0, 1), new BBPointF(4, 1), ref cross));
            // When one segment ends where the other starts, the test compares floats exactly, so
            // the crossing must be that shared end and not a value worked back from the line
            // equations.
            Assert.True(GraphicUtil.LinesCross(new BBPointF(0.1f, 0.3f), new BBPointF(3.7f, 2.9f), new BBPointF(3.7f, 2.9f), new BBPointF(5, 0), ref cross));
            Assert.Equal(new BBPointF(3.7f, 2.9f), cross);
        }

        [Fact]
        public void ArcCenterIsFoundForThreePointsAndRefusedForALine()
        {
            // The three points lie on the unit circle, so the center is the origin to four
            // decimals.
            Assert.True(GraphicUtil.ArcCenter(new BBPointF(1, 0), new BBPointF(0, 1), new BBPointF(-1, 0), out BBPointF center));
            Assert.Equal(0f, center.X, 4);
            Assert.Equal(0f, center.Y, 4);
            // Three points on one line have no circle through them, and the call reports false.
            Assert.False(GraphicUtil.ArcCenter(new BBPointF(0, 0), new BBPointF(1, 1), new BBPointF(2, 2), out _));
        }

        [Fact]
        public void ACutoutOutlineHoldsItsInsideButNotItsOutside()
        {
            var square = new List<PolyPointItem>
            {
                new PolyPointItem(0, 0), new PolyPointItem(10, 0), new PolyPointItem(10, 10), new PolyPointItem(0, 10)
            };

            Assert.True(GraphicUtil.Contains(square, new BBPointF(5, 5)));
            Assert.False(GraphicUtil.Contains(square, new BBPointF(15, 5)));
            // Passing null for the scale gives the raw area, 10 x 10 = 100.
            Assert.Equal(100f, GraphicUtil.GetAreaScaled(square, null), 3);
        }

        [Fact]
        public void BezierHitTestUsesTheToleranceInScreenUnits()
        {
            var start = new BBPointF(0, 0);
            var end = new BBPointF(100, 0);

            // A straight leader written as a Bezier with both ends doubled, as AddLeader does: x(t) =
            // 100 (3t^2 - 2t^3) reaches 25 at t = 0.3264. 4 units off is 8 screen units at scale 2.
            Assert.True(GraphicUtil.TryFindNearestPointOnBezier(start, start, end, end, new BBPointF(25, 4), 10, 2, out float t));
            // The check is 100 (3 x 0.3264^2 - 2 x 0.3264^3) = 100 (0.3196 - 0.0695), which is
            // about 25.
            Assert.Equal(0.3264f, t, 3);
            Assert.False(GraphicUtil.TryFindNearestPointOnBezier(start, start, end, end, new BBPointF(25, 6), 10, 2, out _));
        }
    }
}
