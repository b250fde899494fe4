/*
 * Checks the running measurement totals kept in MeasurementTotalsModel. The constructor wires the
 * measurement context, model, utility and interactor into a container, and xUnit builds a new
 * instance for each test, so each test starts with empty totals and no scale. Lengths, perimeters,
 * areas and volumes go through the interactor, which writes current values into the model and adds
 * them to totals on request. A count resumes from a stored total, and the totals panel view model
 * formats both in the context's current units.
 */
using Mirilix.Core.Graphics;
using Mirilix.DIContainer;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Measurement;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Types.Core.Measurements;
using MeasureUnit = Mirilix.Types.Core.Measurements.MeasureUnit;
using ValviDor.Model.Core;
using ValviDor.Model.Core.Interfaces;
using ValviDor.Model.PDF.Core;
using ValviDor.Model.PDF.Core.Models;
using ValviDor.ViewModel.Core.Measurements;
using Xunit;

namespace ValviDor.Tests.Framework
{
    public class MeasurementTotalsTests
    {
        /// <summary>
        /// One container per test instance, so a formatter set on the context in one test never
        /// leaks into another.
        /// </summary>
        private readonly DIContainerAutofac m_oContainer = new DIContainerAutofac();

        public MeasurementTotalsTests()
        {
            // Registered as AApplicationBase.AddMeasureTotalsDependencies does.
            var context = new PDFMeasurementContext(null);
            // The same context object is registered under both types, so setting CurrentFormatter
            // through either one is seen by the interactor.
            m_oContainer.RegisterInstance<IMeasurementContext>(context);
            m_oContainer.RegisterInstance<PDFMeasurementContext>(context);
            // Registered as one instance so the test and the interactor resolve the same model and
            // see each other's values.
            m_oContainer.RegisterInstance<MeasurementTotalsModel>(new MeasurementTotalsModel());
            m_oContainer.RegisterType<IMeasurementUtility, PDFMeasurementUtility>();
            m_oContainer.RegisterType<ISetMeasurementInteractor, SetMeasurementsInteractor>();
        }

        [Fact]
        public void LengthsAreScaledByTheMeasureSetLaterAndAddUpInTheTotal()
        {
            var interactor = m_oContainer.Resolve<ISetMeasurementInteractor>();
            var totals = m_oContainer.Resolve<MeasurementTotalsModel>();

            // No measure yet: points.
            interactor.SetLength(new BBPointF(0, 0), new BBPointF(30, 40));
            // With no measure set, the 30-40-50 triangle gives a length of 50 in points.
            Assert.Equal(50f, totals.CurrentLength, 3);

            // 1 in = 10 ft, set on the shared context as MeasurementManager.GetMeasure does.
            m_oContainer.Resolve<IMeasurementContext>().CurrentFormatter =
                new Measure(1, new MeasureUnit("in", 72), 10, new MeasureUnit("ft", 864), 2);
            interactor.SetLength(new BBPointF(0, 0), new BBPointF(144, 0));
            // 144 points is 144 / 72 = 2 in, and at 1 in to 10 ft that is 20 ft.
            Assert.Equal(20f, totals.CurrentLength, 3);
            interactor.AddCurrentToTotalLength();
            interactor.SetLength(new BBPointF(0, 0), new BBPointF(0, 36));
            // 36 points is 0.5 in, which is 5 ft, so the total is 20 + 5 = 25.
            interactor.AddCurrentToTotalLength();

            Assert.Equal(25f, totals.TotalLength, 3);
        }

        [Fact]
        public void ClosedOutlineGivesPerimeterAreaAndVolume()
        {
            var interactor = m_oContainer.Resolve<ISetMeasurementInteractor>();
            var totals = m_oContainer.Resolve<MeasurementTotalsModel>();
            var outline = new PDFPolyPointList(new[] { new PolyPointItem(0, 0), new PolyPointItem(72, 0), new PolyPointItem(72, 144), new PolyPointItem(0, 144) });

            // The outline is 72 x 144 points and no measure is set, so all results stay in points.
            interactor.SetPerimeter(outline, true);
            interactor.SetArea(outline);
            interactor.SetVolume(outline, 2f);

            // Closed perimeter 72 + 144 + 72 + 144 = 432; area 72 x 144 = 10368; volume at depth 2
            // is 20736.
            Assert.Equal(432f, totals.CurrentPerimeter, 2);
            Assert.Equal(10368f, totals.CurrentArea, 1);
            Assert.Equal(20736f, totals.CurrentVolume, 1);

            // Left open, the closing edge is not measured.
            interactor.SetPerimeter(outline, false);
            // Open, the edge from (0, 144) back to (0, 0) is dropped: 432 - 144 = 288.
            Assert.Equal(288f, totals.CurrentPerimeter, 2);
        }

        [Fact]
        public void CountAddsEachMarkerOnceAndUndoTakesOneOff()
        {
            var interactor = m_oContainer.Resolve<ISetMeasurementInteractor>();
            var totals = m_oContainer.Resolve<MeasurementTotalsModel>();

            // A resumed count of 3 markers is in the total already; two new clicks follow, each
            // reported as MeasureCount.UpdateMeasureTotals does.
            totals.TotalCount = 3;
            for (int clicks = 1; clicks <= 2; clicks++)
            {
                interactor.SetCount(clicks + 3);
                // The argument is the resumed count of 3; the test expects the total to follow 3
                // plus the new clicks, giving 5 after two clicks, not 3 + 4 + 5.
                interactor.AddCurrentToTotalCount(3);
            }
            Assert.Equal(5, totals.CurrentCount);
            Assert.Equal(5, totals.TotalCount);

            // Undo takes back only the last click, so setting the count back to 4 leaves a total
            // of 4.
            interactor.UndoAddToTotalCount();
            interactor.SetCount(1 + 3);
            interactor.AddCurrentToTotalCount(3);
            Assert.Equal(4, totals.TotalCount);
        }
        [Fact]
        public void TotalsPanelShowsTheTotalsInTheMeasureUnitsAndItsCommandsClearThem()
        {
            var interactor = m_oContainer.Resolve<ISetMeasurementInteractor>();
            var totals = m_oContainer.Resolve<MeasurementTotalsModel>();
            var context = m_oContainer.Resolve<IMeasurementContext>();
            // Here 72 points is 1 in, which is 10 ft.
            context.CurrentFormatter = new Measure(1, new MeasureUnit("in", 72), 10, new MeasureUnit("ft", 864), 1);
            var panel = new MeasurementTotalsViewModel(totals, new PDFSelectedMeasurementsContext(), context);
            // The first panel item is the length row, as the Key check below confirms.
            var length = panel.MeasurementItemList[0];

            interactor.SetLength(new BBPointF(0, 0), new BBPointF(72, 0));
            interactor.AddCurrentToTotalLength();
            // Adding the same current length twice gives a total of 20 ft.
            interactor.AddCurrentToTotalLength();
            Assert.Equal("Length", length.Key);
            // The expected text uses ToString("F1") so the decimal mark matches the current
            // culture, as the panel's own formatting does.
            Assert.Equal(10.0.ToString("F1") + " ft", length.Current);
            Assert.Equal(20.0.ToString("F1") + " ft", length.Total);

            panel.ClearCurrentsCommand.Execute(null);
            // Clearing the currents empties the shown current text but leaves the stored total of
            // 20 in place.
            Assert.Equal(string.Empty, length.Current);
            Assert.Equal(20f, totals.TotalLength, 3);

            panel.ResetTotalsCommand.Execute(null);
            // Resetting zeros the stored total, and the panel then shows an empty total rather
            // than zero.
            Assert.Equal(0f, totals.TotalLength);
            Assert.Equal(string.Empty, length.Total);
        }
    }
}
