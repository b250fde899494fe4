using System;
using System.Linq;
using AppKit;
using Mac.Common;
using Mirilix.PDF.Annotations;
using ValviDor.Tests.Launch;
using Xunit;

namespace ValviDor.Tests.Jobs
{
	[Collection("Launched")]
	public class MeasurementJobTests
	{
		static void Tool(string pKey) => Launched.Core.InputManager.SetCurrentInteraction(pKey);

		/// <summary>A square of pSide pt from (x, y), closed by clicking its first corner again.</summary>
		static void Square(float x = 100, float y = 100, float pSide = 100)
		{
			Canvas.Click(x, y); Canvas.Click(x + pSide, y); Canvas.Click(x + pSide, y + pSide); Canvas.Click(x, y + pSide); Canvas.Click(x, y);
		}

		/// <summary>The rows the Measurements tab's list shows (none while it is hidden): the scale's base, then each total's type and value.</summary>
		static string[] Rows() => Launched.OnMain(() =>
		{
			var tab = (MeasurementsTab)Mirilix.Framework.Redline.Core.DockTabs["Measurements"];
			var shown = BookmarkJobTests.Find<MeasurementTotalsTableView>(tab.View, t => true);
			var totals = shown == null ? null : BookmarkJobTests.Find<NSTableView>(shown, t => true);
			Func<int, int, string> cell = (r, c) => (totals.GetView(c, r, false) as NSTextField)?.StringValue;
			return totals == null ? new string[0] : new[] { tab.BaseScale }.Concat(Enumerable.Range(0, (int)totals.RowCount).Select(r => cell(r, 0) + " " + cell(r, 2))).ToArray();
		});

		[Fact]
		public void LengthAreaPerimeterVolumeCountAndPolylineKeepTheirPoints()
		{
			Launched.Start();
			var doc = Canvas.Open(Launched.WritePdf("measure.pdf", 2));
			var page = doc.Pages[0];
			try
			{
				Launched.OnMain(() =>
				{
					Tool("MeasureLength"); Canvas.Click(100, 100); Canvas.Click(200, 100);
					Tool("MeasureArea"); Square();
					Tool("MeasurePerimeter"); Canvas.Click(100, 100); Canvas.Click(200, 100); Canvas.Click(200, 200); Canvas.Click(200, 200, 2);
					Tool("MeasureVolume"); Square();
					Tool("MeasureCount"); Canvas.Click(100, 300); Canvas.Click(150, 300); Canvas.Click(200, 300);
					Tool("AddPolyLine"); Canvas.Click(300, 100); Canvas.Click(400, 100); Canvas.Click(400, 200); Canvas.Click(400, 200, 2);
					Launched.Core.InputManager.SetDefaultInteraction();
				});
				var marks = page.Annotations.ToList();
				double length = marks.OfType<AnnotationLine>().Single(a => a.IsMeasure).GetLengthScaled();
				var areas = marks.OfType<AnnotationMeasureArea>().ToList();
				Assert.True(length > 0);
				Assert.Equal(length * length, areas[0].GetAreaScaled(), 3);
				Assert.Equal(2 * length, marks.OfType<AnnotationMeasurePerimeter>().Single().GetPerimeterScaled(), 3);
				// a volume is its area times the depth, the depth in the measure's unit
				Assert.Equal(PolygonMeasureIntentEnum.Volume, areas[1].MeasureIntent);
				double depth = Launched.OnMain(() => Launched.Core.MeasurementManager.CalculateDepthScaled(areas[1].Measure));
				Assert.Equal(areas[1].GetAreaScaled() * depth, areas[1].GetVolumeScaled(), 3);
				Assert.NotEqual(areas[1].GetAreaScaled(), areas[1].GetVolumeScaled(), 3);
				// the Measurements tab, first shown with the document open, clears its totals with nothing selected; Select All
				// shows each one's, the volume's too, in its list's rows under the current scale
				Assert.True(Launched.Menu("View > Tabs > Measurements"));
				Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActiveAnnotation = null);
				Assert.True(Launched.Menu("Edit > Select All"));
				Assert.Equal(areas[1].GetVolumeScaled(), Launched.OnMain(() => Launched.Core.MeasurementManager.MeasurementTotalsModel.TotalVolume), 1);
				var rows = Rows();
				Assert.Equal(Launched.OnMain(() => Launched.Core.MeasurementManager.CurrentBaseScale), rows.FirstOrDefault());
				Assert.Contains($"Volume {areas[1].GetVolumeScaled():0.00} m³", rows);
				Assert.Equal(3, marks.OfType<AnnotationMeasureCount>().Sum(c => c.Count));
				// with the volume selected, ft picked from the tab's depth unit pop-up (clicked) is its depth unit
				Launched.OnMain(() => { Launched.Core.ActiveDocumentContext.ActiveAnnotation = null; Launched.Core.ActiveDocumentContext.ActiveAnnotation = areas[1]; });
				Launched.OnMain(() =>
				{
					NSApplication.QueueAnswers("ft");
					KeyboardShortcutJobTests.Click(BookmarkJobTests.Find<DepthControl>(((MeasurementsTab)Mirilix.Framework.Redline.Core.DockTabs["Measurements"]).View, d => true).UnitDropDown);
				});
				Assert.Equal("ft", areas[1].GetCulturallyInvariantDepthUnit());
				// the polyline tool's markup (a Line, as it asks the engine for) keeps its three points
				Assert.Equal(3, marks.OfType<AnnotationLine>().Single(l => !l.IsMeasure).Points.Count);

				// a 50 pt square cut out of the topmost area there (the volume's) takes its quarter away
				Launched.OnMain(() =>
				{
					Tool("MeasureAreaCutout");
					var over = Launched.Core.ActiveDocumentContext.DocumentCanvas.PDFToScreen(new Mirilix.Core.Graphics.BBPointF(150, 150));
					Launched.Core.InputManager.MouseMoved(new Mirilix.PDF.Dependencies.BBMouseEventArgs(Mirilix.PDF.Dependencies.BBMouseButtons.None, 0, (int)over.X, (int)over.Y, 0));
					Square(120, 120, 50);
					Launched.Core.InputManager.SetDefaultInteraction();
				});
				Assert.Equal(0.75 * length * length, areas[1].GetAreaScaled(), 3);
			}
			finally
			{
				Canvas.Close(doc);
			}
		}

		[Fact]
		public void CalibratingTenFeetScalesTheNextLength()
		{
			Launched.Start();
			var doc = Canvas.Open(Launched.WritePdf("calibrate.pdf", 1));
			var mm = Launched.Core.MeasurementManager;
			var old = Launched.OnMain(() => (mm.CurrentBaseScale, mm.CurrentTargetScale, mm.CurrentTargetUnit));
			try
			{
				NSApplication.QueueAnswers("OK");
				NSApplication.QueueModalAnswer(w => { ((CalibrateEndDialog)w).InputTextField.StringValue = "10 ft"; ((CalibrateEndDialog)w).OkPressed(); });
				var line = Launched.OnMain(() =>
				{
					Tool("MeasureCalibrate"); Canvas.Click(100, 100); Canvas.Click(172, 100);
					Tool("MeasureLength"); Canvas.Click(100, 200); Canvas.Click(172, 200);
					return doc.Pages[0].Annotations.OfType<AnnotationLine>().Single();
				});
				Assert.Equal("ft", line.Measure.TargetUnit.Name);
				Assert.Equal(10, line.GetLengthScaled(), 3);
			}
			finally
			{
				Launched.OnMain(() => mm.UpdateScale(old.CurrentBaseScale, old.CurrentTargetScale, old.CurrentTargetUnit));
				Canvas.Close(doc);
			}
		}
	}
}
