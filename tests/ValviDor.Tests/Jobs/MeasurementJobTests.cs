using System;
using System.Linq;
using AppKit;
using Mac.Common;
using Mirilix.Core.Graphics;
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

		// with Reuse on, the length tool measures twice by clicks, nothing selected: the properties toolbar's totals button,
		// clicked at its place, shows a flyout that lists the document's total length; after Undo, the one length left; after
		// Redo, both again, saved and read back so
		[Fact]
		public void TotalsFlyoutInThePropertiesToolbarListsTheLengthsMeasured()
		{
			Launched.Start();
			string path = Launched.WritePlanPdf("totals.pdf");
			var doc = Canvas.Open(path);
			Launched.OnMain(() =>
			{
				Canvas.Run("Toggle.Reuse");
				Tool("MeasureLength");
				Canvas.Click(100, 100); Canvas.Move(200, 100); Canvas.Click(200, 100);
				Canvas.Click(100, 200); Canvas.Move(100, 300); Canvas.Click(100, 300);
			});
			// a third length started and pulled out, then left for another tool before its end is clicked, adds nothing to the
			// running total
			Func<float> running = () => Launched.OnMain(() => Launched.Core.MeasurementManager.MeasurementTotalsModel.TotalLength);
			float measured = running();
			Launched.OnMain(() => { Canvas.Click(300, 100); Canvas.Move(300, 300); Tool("MeasureArea"); });
			Assert.Equal(measured, running());
			Func<double> total = () => doc.Pages[0].Annotations.OfType<AnnotationLine>().Sum(a => a.GetLengthScaled());
			Func<string> listed = () =>
			{
				var flyout = Markups.MarkupJobTests.Flyout(OpenAndViewTests.PropertiesToolbar()[3]);
				var rows = Launched.OnMain(() => flyout.ContentViewController.View.Subviews[0].Subviews.Select(r => string.Join(" ", r.Subviews.OfType<NSTextField>().Select(f => f.StringValue))).ToArray());
				KeyboardShortcutJobTests.Press("\u001b", 53);
				return rows[0];
			};
			double both = total();
			Assert.Equal($"Length {both:F2} m", listed());
			Launched.OnMain(() => { Canvas.Run("Toggle.Reuse"); Launched.Core.InputManager.SetDefaultInteraction(); });
			Assert.Equal(2, doc.Pages[0].Annotations.Count);
			Assert.True(Launched.Menu("Edit > Undo"));
			Assert.Equal((1, $"Length {total():F2} m"), (doc.Pages[0].Annotations.Count, listed()));
			Assert.True(Launched.Menu("Edit > Redo"));
			Assert.Equal((2, $"Length {both:F2} m"), (doc.Pages[0].Annotations.Count, listed()));
			// both undone, the flyout opened (no total) and closed; both redone: opened again, it lists the length as wide as
			// itself, above its Detach button
			Assert.True(Launched.Menu("Edit > Undo") && Launched.Menu("Edit > Undo"));
			Markups.MarkupJobTests.Flyout(OpenAndViewTests.PropertiesToolbar()[3]);
			KeyboardShortcutJobTests.Press("\u001b", 53);
			Assert.True(Launched.Menu("Edit > Redo") && Launched.Menu("Edit > Redo"));
			var shownAgain = Markups.MarkupJobTests.Flyout(OpenAndViewTests.PropertiesToolbar()[3]);
			var stacked = Launched.OnMain(() =>
			{
				var container = (NSStackView)shownAgain.ContentViewController.View.Subviews[0];
				container.LayoutSubtreeIfNeeded();
				return container.Views.Select(r => (string.Join(" ", r.Subviews.OfType<NSTextField>().Select(f => f.StringValue)), r.Frame.Width == container.Frame.Width)).ToArray();
			});
			KeyboardShortcutJobTests.Press("\u001b", 53);
			Assert.Equal(new[] { ($"Length {both:F2} m", true), ("", false) }, stacked);
			// the first length clicked on: its toolbar's font and size lists show Helvetica and 12; Times, then 18 picked (clicked at
			// their places), shown when it is clicked on again; one step each, undone (Helvetica 12 back) and redone; saved and read back so
			Func<(string, string)> font = () => Launched.OnMain(() =>
			{
				Launched.Core.ActiveDocumentContext.ActiveAnnotation = null; Canvas.ClickAt(150, 100);
				return (InToolbar<BBRenderedFontDropdown>().TitleOfSelectedItem, InToolbar<global::Mac.Common.UI.DynamicPropertiesToolbar.Controls.Fonts.FontSizeDropdownButton>().Title);
			});
			Assert.Equal(("Helvetica", "12"), font());
			NSApplication.QueueAnswers("Times");
			Launched.OnMain(() => KeyboardShortcutJobTests.ClickIn(InToolbar<BBRenderedFontDropdown>()));
			NSApplication.QueueAnswers("18");
			Launched.OnMain(() => KeyboardShortcutJobTests.ClickIn(InToolbar<global::Mac.Common.UI.DynamicPropertiesToolbar.Controls.Fonts.FontSizeDropdownButton>()));
			Assert.Equal(("Times", "18"), font());
			Assert.True(Launched.Menu("Edit > Undo"));
			Assert.Equal(("Times", "12"), font());
			Assert.True(Launched.Menu("Edit > Undo"));
			Assert.Equal(("Helvetica", "12"), font());
			Assert.True(Launched.Menu("Edit > Redo") && Launched.Menu("Edit > Redo"));
			Assert.True(Launched.OnMain(() => NSApplication.SharedApplication.Validate(NSApplication.SharedApplication.FindMenuItem("File > Save"))));
			Launched.OnMain(() => doc.Save());
			Canvas.Close(doc);
			doc = Canvas.Open(path);
			Assert.Equal(both, total(), 3);
			Assert.Equal(("Times", "18"), font());
			Canvas.Close(doc);
		}

		[Fact]
		public void LengthAreaPerimeterVolumeCountAndPolylineKeepTheirPoints()
		{
			Launched.Start();
			string path = Launched.WritePlanPdf("measure.pdf");
			var doc = Canvas.Open(path);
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
					Tool("AddPolyLine"); Canvas.Click(300, 250); Canvas.Click(400, 150); Canvas.Click(450, 250); Canvas.Click(450, 250, 2);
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
				var depthControl = Launched.OnMain(() => BookmarkJobTests.Find<DepthControl>(((MeasurementsTab)Mirilix.Framework.Redline.Core.DockTabs["Measurements"]).View, d => true));
				Launched.OnMain(() =>
				{
					NSApplication.QueueAnswers("ft");
					KeyboardShortcutJobTests.Click(depthControl.UnitDropDown);
				});
				Assert.Equal("ft", areas[1].GetCulturallyInvariantDepthUnit());
				// 'abc' typed into the depth field (clicked at its place), then Return: refused, and the depth it had is put back;
				// 2 typed is the selected volume's depth
				string shownDepth = Launched.OnMain(() => depthControl.DepthLabel.StringValue);
				var depthField = depthControl.DepthLabel.TextField;
				Launched.OnMain(() => { KeyboardShortcutJobTests.WheelTo(depthField, depthField.Bounds); KeyboardShortcutJobTests.ClickIn(depthField); KeyboardShortcutJobTests.Type("abc\r"); });
				Assert.Equal(shownDepth, Launched.OnMain(() => depthControl.DepthLabel.StringValue));
				Launched.OnMain(() => { KeyboardShortcutJobTests.ClickIn(depthField); KeyboardShortcutJobTests.Type(new string('\b', 12) + "2\r"); });
				Assert.Equal(2, areas[1].Depth);
				// a click on the page, off the markups, gives the keys back to the page
				Launched.OnMain(() => Canvas.ClickView(500, 700));
				// the polyline tool's markup keeps its three points
				var polyline = marks.Single(l => l.GetType() == typeof(AnnotationPolyline)) as AnnotationPolyline;
				Assert.Equal(3, polyline.Points.Count);
				// Control Point > Add, picked from a right-click on its first segment, puts a vertex there; Convert to Arc, picked
				// at a vertex, bends a segment
				NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrControlPoint + " > " + Mirilix.Apple.Resources.Resources.StrFeatureAddControlPoint);
				Launched.OnMain(() => Canvas.RightClick(350, 200));
				Assert.Equal(4, polyline.Points.Count);
				Assert.True(Launched.OnMain(() => Canvas.Near(polyline.Points[1].Point, 350, 200)));
				var vertex = polyline.Points[2].Point;
				NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrConvertToArc);
				Launched.OnMain(() => Canvas.RightClick(vertex.X, vertex.Y));
				Assert.Contains(polyline.Points, p => p.HasControlPointNext || p.HasControlPointPrev);
				// Control Point > Subtract, picked from a right-click on the vertex added, takes it away
				NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrControlPoint + " > " + Mirilix.Apple.Resources.Resources.StrFeatureSubControlPoint);
				Launched.OnMain(() => Canvas.RightClick(350, 200));
				Assert.Equal(3, polyline.Points.Count);
				Assert.DoesNotContain(polyline.Points, p => Canvas.Near(p.Point, 350, 200));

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

				// Content snap on (the status bar's check box clicked), a length whose end is dropped a few points off the page's
				// box's corner (36, 108) ends on the corner
				Launched.OnMain(() =>
				{
					KeyboardShortcutJobTests.ClickIn(BookmarkJobTests.Find<StatusToolbar>(Launched.Core.ActiveViewManager.View.Window.ContentView, v => true).RightToolStrip.ContentCheck);
					Tool("MeasureLength"); Canvas.Click(300, 300); Canvas.Click(40, 105);
					Launched.Core.InputManager.SetDefaultInteraction();
				});
				var end = page.Annotations.OfType<AnnotationLine>().Last(a => a.IsMeasure).Points[1].Point;
				Assert.True(Math.Abs(end.X - 36) < 0.01 && Math.Abs(end.Y - 108) < 0.01, end.ToString());

				// saved and opened again, the polyline keeps its vertices and its arc's handles
				var handles = polyline.Points.Select(p => (p.Point, p.ControlPointPrev, p.ControlPointNext)).ToList();
				Launched.OnMain(() => doc.Save());
				Canvas.Close(doc);
				doc = Canvas.Open(path);
				Assert.Equal(handles, ((AnnotationPolyline)doc.Pages[0].Annotations.Single(l => l.GetType() == typeof(AnnotationPolyline))).Points.Select(p => (p.Point, p.ControlPointPrev, p.ControlPointNext)));
			}
			finally
			{
				Launched.OnMain(() => Mirilix.PDF.APreferences.Keg.SnapToContent = false);
				Canvas.Close(doc);
			}
		}

		[Fact]
		public void CalibratingTenFeetScalesThePageAndItsMeasurementsWhichKeepItWhenSaved()
		{
			Launched.Start();
			Assert.True(Launched.Menu("View > Tabs > Measurements"));
			string path = Launched.WritePdf("calibrate.pdf", 1);
			var doc = Canvas.Open(path);
			var mm = Launched.Core.MeasurementManager;
			var old = Launched.OnMain(() => (mm.CurrentBaseScale, mm.CurrentTargetScale, mm.CurrentTargetUnit));
			try
			{
				// the page keeps its scale (the Measurements tab's Store scale in page, clicked); in the calibrate dialog ft
				// is picked from its pop-up and then '10' typed into its field
				Launched.OnMain(() => KeyboardShortcutJobTests.Click(((MeasurementsTab)Mirilix.Framework.Redline.Core.DockTabs["Measurements"]).ScaleView.StoreScaleInPage));
				void Calibrate(string pFeet) => NSApplication.QueueModalAnswer(w =>
				{
					var field = ((CalibrateEndDialog)w).InputTextField;
					NSApplication.QueueAnswers("ft");
					KeyboardShortcutJobTests.Click(BookmarkJobTests.Find<NSPopUpButton>(w.ContentView, p => true));
					KeyboardShortcutJobTests.Click(field);
					KeyboardShortcutJobTests.Type(new string('\b', field.StringValue.Length) + pFeet);
					BookmarkJobTests.Find<NSButton>(w.ContentView, b => b.Title == "OK").PerformClick(null);
				});
				Calibrate("10");
				(double Length, double Area, double Volume) Measured(Mirilix.PDF.Document pDoc)
				{
					var marks = pDoc.Pages[0].Annotations.ToList();
					var areas = marks.OfType<AnnotationMeasureArea>().ToList();
					return (marks.OfType<AnnotationLine>().Single().GetLengthScaled(), areas[0].GetAreaScaled(), areas[1].GetVolumeScaled());
				}
				var measured = Launched.OnMain(() =>
				{
					Tool("MeasureCalibrate"); Canvas.Click(100, 100); Canvas.Click(172, 100);
					Tool("MeasureLength"); Canvas.Click(100, 200); Canvas.Click(172, 200);
					Tool("MeasureArea"); Square(100, 300, 72);
					// a quarter of it cut out
					Tool("MeasureAreaCutout"); Canvas.Move(136, 336); Square(118, 318, 36);
					Tool("MeasureVolume"); Square(300, 300, 72);
					Tool("MeasurePerimeter"); Canvas.Click(100, 500); Canvas.Click(172, 500); Canvas.Click(172, 572); Canvas.Click(172, 572, 2);
					Launched.Core.InputManager.SetDefaultInteraction();
					return Measured(doc);
				});
				Assert.Equal("ft", doc.Pages[0].Annotations.OfType<AnnotationLine>().Single().Measure.TargetUnit.Name);
				Assert.Equal(10, measured.Length, 3);
				Assert.InRange(measured.Area, 65, 85);
				Assert.True(measured.Volume > measured.Area);
				string Scale() => Launched.OnMain(() => { var s = mm.PageScale; return s.BaseScale + " " + s.BaseUnits + " = " + s.TargetScale + " " + s.TargetUnits; });
				string scale = Scale();
				Assert.EndsWith(" = 10 ft", scale);

				// saved, closed and opened again: the same lengths, area, volume and page scale
				Launched.OnMain(() => doc.Save());
				Canvas.Close(doc);
				doc = Canvas.Open(path);
				var reopened = Launched.OnMain(() => Measured(doc));
				Assert.Equal(measured.Length, reopened.Length, 3);
				Assert.Equal(measured.Area, reopened.Area, 3);
				Assert.Equal(measured.Volume, reopened.Volume, 3);
				Assert.Equal(scale, Scale());

				// calibrated again, 5 ft for the same length: the perimeter's measurement and contents both read half its 20 ft
				Calibrate("5");
				Launched.OnMain(() => { Tool("MeasureCalibrate"); Canvas.Click(100, 100); Canvas.Click(172, 100); Launched.Core.InputManager.SetDefaultInteraction(); });
				var perimeter = doc.Pages[0].Annotations.OfType<AnnotationMeasurePerimeter>().Single();
				Assert.Equal(10, perimeter.GetPerimeterScaled(), 3);
				Assert.Equal(perimeter.MeasurementText, perimeter.Contents);

				// the tab's scale boxes (scrolled to): '2' typed in the first (with a slip), Tab, '20' in the second, Return; a click
				// on the page gives it the keys back; a 2 in length then reads 50.8 ft (its clicks land on whole screen points, so its
				// reading is taken per 2 in) and is saved with that scale
				var boxes = Launched.OnMain(() => ((MeasurementsTab)Mirilix.Framework.Redline.Core.DockTabs["Measurements"]).ScaleView.ScaleControl);
				Launched.OnMain(() =>
				{
					KeyboardShortcutJobTests.WheelTo(boxes.BaseScale, boxes.BaseScale.Bounds);
					KeyboardShortcutJobTests.ClickIn(boxes.BaseScale);
					KeyboardShortcutJobTests.Type(new string('\b', boxes.BaseScale.StringValue.Length) + "3\b2\t20\r");
				});
				Assert.Equal(("2", "20"), Launched.OnMain(() => (boxes.BaseScale.StringValue, boxes.TargetScale.StringValue)));
				Assert.Equal("2 cm = 20 ft", Scale());
				var length = Launched.OnMain(() =>
				{
					Canvas.ClickView(300, 700);
					Tool("MeasureLength"); Canvas.Click(100, 650); Canvas.Click(244, 650); Launched.Core.InputManager.SetDefaultInteraction();
					return doc.Pages[0].Annotations.OfType<AnnotationLine>().Last();
				});
				Assert.Equal(50.8, length.GetLengthScaled() * 144 / length.LengthPoints, 3);
				// the page's measurements took the new scale at once: the perimeter's reading, per 2 in, is 50.8 ft too
				Assert.Equal((50.8, perimeter.MeasurementText), (Math.Round(perimeter.GetPerimeterScaled() * 144 / perimeter.LengthPoints, 3), perimeter.Contents));
				Launched.OnMain(() => doc.Save());
				string R(string pScale) => "/R <FEFF" + Convert.ToHexString(System.Text.Encoding.BigEndianUnicode.GetBytes(pScale)) + ">";
				Assert.Contains(R("2 cm = 20 ft"), System.IO.File.ReadAllText(path));

				// Store scale in page clicked off, so the page has no scale; m picked from the tab's target unit pop-up and '2', Tab,
				// '20', Return typed into the boxes; a 2 in length drawn; then '30' typed into the second box, and a second 2 in
				// length: the first keeps its 50.8 m, the second reads 76.2 m, each saved with its own scale and read back so
				var tab = (MeasurementsTab)Mirilix.Framework.Redline.Core.DockTabs["Measurements"];
				Launched.OnMain(() => KeyboardShortcutJobTests.Click(tab.ScaleView.StoreScaleInPage));
				Assert.Null(Launched.OnMain(() => mm.PageScale));
				AnnotationLine Drawn(NSTextField pBox, string pTyped, float y) => Launched.OnMain(() =>
				{
					KeyboardShortcutJobTests.ClickIn(pBox);
					KeyboardShortcutJobTests.Type(new string('\b', pBox.StringValue.Length) + pTyped);
					Canvas.ClickView(300, 700);
					Tool("MeasureLength"); Canvas.Click(100, y); Canvas.Click(244, y); Launched.Core.InputManager.SetDefaultInteraction();
					return doc.Pages[0].Annotations.OfType<AnnotationLine>().Last();
				});
				NSApplication.QueueAnswers("m");
				Launched.OnMain(() => KeyboardShortcutJobTests.ClickIn(boxes.TargetUnits));
				var first = Drawn(boxes.BaseScale, "2\t20\r", 720);
				var second = Drawn(boxes.TargetScale, "30\r", 760);
				Assert.Equal("2 cm = 30 m", Launched.OnMain(() => mm.CurrentBaseScale + " " + mm.CurrentBaseUnit + " = " + mm.CurrentTargetScale + " " + mm.CurrentTargetUnit));
				(double, double) Read(AnnotationLine a, AnnotationLine b) => (Math.Round(a.GetLengthScaled() * 144 / a.LengthPoints, 3), Math.Round(b.GetLengthScaled() * 144 / b.LengthPoints, 3));
				Assert.Equal((50.8, 76.2), Read(first, second));
				Assert.True(Launched.OnMain(() => NSApplication.SharedApplication.Validate(NSApplication.SharedApplication.FindMenuItem("File > Save"))));
				Launched.OnMain(() => doc.Save());
				Assert.Contains(R("2 cm = 20 m"), System.IO.File.ReadAllText(path));
				Assert.Contains(R("2 cm = 30 m"), System.IO.File.ReadAllText(path));
				Canvas.Close(doc);
				doc = Canvas.Open(path);
				var lines = doc.Pages[0].Annotations.OfType<AnnotationLine>().ToList();
				Assert.Equal((50.8, 76.2), Read(lines[lines.Count - 2], lines[lines.Count - 1]));
			}
			finally
			{
				Canvas.Close(doc);
				Launched.OnMain(() => mm.UpdateScale(old.CurrentBaseScale, old.CurrentTargetScale, old.CurrentTargetUnit));
			}
		}

		/// <summary>The markup drawn on a new plan, zoomed in, the select tool's click off it, the page scrolled a line down and one
		/// right (the wheel turned with Control held, which scrolls where the wheel zooms), then a click at (x, y): the markup
		/// selected.</summary>
		static Annotation SelectedByClickAt(float x, float y, Action pDraw)
		{
			Launched.Start();
			var doc = Canvas.Open(Launched.WritePlanPdf("hit-" + Guid.NewGuid().ToString("N") + ".pdf"));
			try
			{
				return Launched.OnMain(() =>
				{
					Canvas.Run("Zoom.In");
					pDraw();
					Launched.Core.InputManager.SetDefaultInteraction();
					Canvas.ClickAt(x + 40, y + 40);
					var view = ((global::Mac.Common.Windows.View.DocumentCanvas)Launched.Core.ActiveDocumentContext.DocumentCanvas).DocumentCanvasView;
					var zoom = Launched.Core.ActiveDocumentContext.Scale;
					foreach (var control in new NSEventModifierMask[] { NSEventModifierMask.ControlKeyMask, 0 })
					{
						NSApplication.SharedApplication.SendEvent(NSEvent.KeyEvent(NSEventType.FlagsChanged, CoreGraphics.CGPoint.Empty, control, 0, 0, null, "", "", false, 59));
						if (control != 0)
							KeyboardShortcutJobTests.ScrollAt(view.Window, view.ConvertPointToView(new CoreGraphics.CGPoint(view.Bounds.Width / 2, view.Bounds.Height / 2), null), -1, -1);
					}
					Assert.Equal(zoom, Launched.Core.ActiveDocumentContext.Scale);
					Canvas.ClickAt(x, y);
					return Launched.Core.ActiveDocumentContext.ActiveAnnotation;
				});
			}
			finally
			{
				Canvas.Close(doc);
			}
		}

		[Fact]
		public void PerimeterClickedOnItsFirstSegmentIsSelected()
		{
			// its first segment is its top edge as shown
			Assert.IsType<AnnotationMeasurePerimeter>(SelectedByClickAt(150, 200, () =>
			{
				Tool("MeasurePerimeter"); Canvas.Click(100, 200); Canvas.Click(200, 200); Canvas.Click(200, 100); Canvas.Click(200, 100, 2);
			}));
		}

		[Fact]
		public void CountClickedOnItsPointIsSelected()
		{
			Assert.IsType<AnnotationMeasureCount>(SelectedByClickAt(300, 300, () => { Tool("MeasureCount"); Canvas.Click(300, 300); }));
		}

		[Fact]
		public void CountPointDraggedLandsWhereDroppedTheOthersKeptAndSaved()
		{
			Launched.Start();
			string path = Launched.WritePlanPdf("count-" + Guid.NewGuid().ToString("N") + ".pdf");
			var doc = Canvas.Open(path);
			try
			{
				// a count of three points, all selected (Edit > Select All), then its middle point dragged 20 screen points right
				BBPointF[] Points(Mirilix.PDF.Document pDoc) => pDoc.Pages[0].Annotations.OfType<AnnotationMeasureCount>().SelectMany(c => c.Points).Select(p => p.Point).ToArray();
				Launched.OnMain(() => { Tool("MeasureCount"); Canvas.Click(100, 300); Canvas.Click(150, 300); Canvas.Click(200, 300); Launched.Core.InputManager.SetDefaultInteraction(); });
				var placed = Points(doc);
				Assert.True(Launched.Menu("Edit > Select All"));
				// (the page point it is dropped at is taken before: a drag that takes no point pans the page with it)
				var drop = Launched.OnMain(() =>
				{
					var canvas = Launched.Core.ActiveDocumentContext.DocumentCanvas;
					var at = canvas.PDFToScreen(new BBPointF(150, 300));
					var to = canvas.ScreenToPDF(new BBPointF(at.X + 20, at.Y));
					Canvas.DragAt(150, 300, 20);
					return to;
				});
				var points = Points(doc);
				Assert.True(Launched.OnMain(() => Canvas.Near(points[1], drop.X, drop.Y)), points[1] + " " + drop);
				Assert.Equal(new[] { placed[0], placed[2] }, new[] { points[0], points[2] });
				// Edit > Undo puts it back, Edit > Redo drops it there again
				Assert.True(Launched.Menu("Edit > Undo"));
				Assert.Equal(placed, Points(doc));
				Assert.True(Launched.Menu("Edit > Redo"));
				Assert.Equal(points, Points(doc));
				// saved and opened again, the points are where they were left
				Assert.True(Launched.OnMain(() => NSApplication.SharedApplication.Validate(NSApplication.SharedApplication.FindMenuItem("File > Save"))));
				Launched.OnMain(() => doc.Save());
				Canvas.Close(doc);
				doc = Canvas.Open(path);
				Assert.Equal(points, Points(doc));
			}
			finally
			{
				Canvas.Close(doc);
			}
		}

		[Fact]
		public void PerimeterVertexDraggedGivesItsNewLengthInItsTextAndSavedContents()
		{
			Launched.Start();
			string path = Launched.WritePlanPdf("perimeter-" + Guid.NewGuid().ToString("N") + ".pdf");
			var doc = Canvas.Open(path);
			try
			{
				// a perimeter of three points, then its last vertex (at its place on screen) dragged 20 screen points right
				var perimeter = Launched.OnMain(() =>
				{
					Canvas.Run("Measure.MeasurePerimeter"); Canvas.Click(100, 100); Canvas.Click(200, 100); Canvas.Click(200, 200); Canvas.Click(200, 200, 2);
					return doc.Pages[0].Annotations.OfType<AnnotationMeasurePerimeter>().Single();
				});
				string before = perimeter.Contents;
				var drop = Launched.OnMain(() => Canvas.DragAt(perimeter.Points[2].Point.X, perimeter.Points[2].Point.Y, 20));
				Assert.True(Launched.OnMain(() => Canvas.Near(perimeter.Points[2].Point, drop.X, drop.Y)), perimeter.Points[2].Point + " " + drop);
				// its text gives the new length, and so does its saved /Contents
				Assert.NotEqual(before, perimeter.Contents);
				Assert.Equal(perimeter.MeasurementText, perimeter.Contents);
				Assert.True(Launched.OnMain(() => NSApplication.SharedApplication.Validate(NSApplication.SharedApplication.FindMenuItem("File > Save"))));
				Launched.OnMain(() => doc.Save());
				Assert.Contains("/Contents <FEFF" + Convert.ToHexString(System.Text.Encoding.BigEndianUnicode.GetBytes(perimeter.Contents)) + ">", System.IO.File.ReadAllText(path));
			}
			finally
			{
				Canvas.Close(doc);
			}
		}

		[Fact]
		public void CenterRadiusHandlesDraggedTurnItsArcAndGiveItsNewRadiusSavedAndReadBack()
		{
			Launched.Start();
			string path = Launched.WritePlanPdf("radius-" + Guid.NewGuid().ToString("N") + ".pdf");
			var doc = Canvas.Open(path);
			try
			{
				// a Center Radius drawn with its tool: its centre clicked, then a point of its ring 50 pt to the right
				var radius = Launched.OnMain(() =>
				{
					Canvas.Run("Measure.MeasureCenterRadius"); Canvas.Click(200, 300); Canvas.Click(250, 300);
					return doc.Pages[0].Annotations.OfType<AnnotationMeasureRadius>().Single();
				});
				Assert.True(Launched.OnMain(() => Canvas.Near(radius.Center, 200, 300)));
				float before = radius.Radius;
				string measured = radius.Contents;
				// the handle on its ring (at its place on screen) dragged 20 screen points straight out: an arc end is held on
				// its circle and that angle is its own, so it stays; dragged down, it turns the arc, the radius kept
				var ring = radius.Points[0].Point;
				Launched.OnMain(() => Canvas.DragAt(ring.X, ring.Y, 20));
				Assert.True(Launched.OnMain(() => Canvas.Near(radius.Points[0].Point, ring.X, ring.Y)), radius.Points[0].Point + " " + ring);
				Assert.Equal(before, radius.Radius, 2);
				Launched.OnMain(() => Canvas.DragAt(ring.X, ring.Y, 0, -20));
				Assert.True(Math.Abs(radius.Angle1 - radius.Angle2) > 5, radius.Angle1 + " " + radius.Angle2);
				Assert.Equal(before, radius.Radius, 2);
				// its centre's handle dragged 20 screen points away from the ring: the circle through the arc's ends grows,
				// and its text gives the new radius
				Launched.OnMain(() => Canvas.DragAt(radius.Center.X, radius.Center.Y, -20));
				Assert.True(radius.Radius > before, radius.Radius + " " + before);
				Assert.NotEqual(measured, radius.Contents);
				Assert.Equal(radius.MeasurementText, radius.Contents);
				// the Markups list's Measurement column gives it as its text does
				var list = Launched.OnMain(() => Launched.Core.MarkupList);
				Assert.Equal(radius.Contents, Launched.OnMain(() => list.Columns.OfType<global::PlatformCommon.MeasurementColumn>().Single()
					.GetSummaryString(list.MarkupNodes.GetNodes().SelectMany(n => n.Children).OfType<Mirilix.Framework.Views.IAnnotationNode>().Single(n => n.Annotation == radius))));
				// saved, closed and opened again with its new radius
				float dragged = radius.Radius;
				Assert.True(Launched.OnMain(() => NSApplication.SharedApplication.Validate(NSApplication.SharedApplication.FindMenuItem("File > Save"))));
				Launched.OnMain(() => doc.Save());
				Canvas.Close(doc);
				doc = Canvas.Open(path);
				Assert.Equal(dragged, doc.Pages[0].Annotations.OfType<AnnotationMeasureRadius>().Single().Radius, 3);
			}
			finally
			{
				Canvas.Close(doc);
			}
		}

		/// <summary>The control of the properties toolbar of the active document's window.</summary>
		internal static T InToolbar<T>() where T : NSView => BookmarkJobTests.Find<T>(Markups.MarkupJobTests.Toolbar(), v => true);

		[Fact]
		public void CountStylePickedInThePropertiesToolbarIsTheCountsSavedAndUndone()
		{
			Launched.Start();
			string path = Launched.WritePlanPdf("count-style-" + Guid.NewGuid().ToString("N") + ".pdf");
			var doc = Canvas.Open(path);
			try
			{
				// a count placed, then selected by a click on it
				Launched.OnMain(() => { Tool("MeasureCount"); Canvas.Click(300, 300); Launched.Core.InputManager.SetDefaultInteraction(); Canvas.ClickAt(300, 300); });
				var count = doc.Pages[0].Annotations.OfType<AnnotationMeasureCount>().Single();
				Assert.Same(count, Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActiveAnnotation));
				var style = count.CountStyle;
				// the toolbar's symbol dropdown clicked at its place, its square picked (an item shown by its picture)
				NSApplication.QueueAnswers(System.IO.Path.GetFileNameWithoutExtension(Launched.OnMain(() =>
					global::Mac.Common.UI.DynamicPropertiesToolbar.Controls.Count.CountTypeDropdownDataSource.ConvertIconToImage(Mirilix.Types.Core.Enums.MeasureCountStyleEnum.Square).GetImagePath())));
				Launched.OnMain(() => KeyboardShortcutJobTests.ClickIn(InToolbar<global::Mac.Common.UI.DynamicPropertiesToolbar.Controls.Count.CountTypeDropdownButton>()));
				Assert.Equal(Mirilix.Types.Core.Enums.MeasureCountStyleEnum.Square, count.CountStyle);
				// undone, the symbol is as it was; redone, the square
				Assert.True(Launched.Menu("Edit > Undo"));
				Assert.Equal(style, count.CountStyle);
				Assert.True(Launched.Menu("Edit > Redo"));
				// saved and opened again, the count is a square
				Assert.True(Launched.OnMain(() => NSApplication.SharedApplication.Validate(NSApplication.SharedApplication.FindMenuItem("File > Save"))));
				Launched.OnMain(() => doc.Save());
				Canvas.Close(doc);
				doc = Canvas.Open(path);
				Assert.Equal(Mirilix.Types.Core.Enums.MeasureCountStyleEnum.Square, doc.Pages[0].Annotations.OfType<AnnotationMeasureCount>().Single().CountStyle);
			}
			finally
			{
				Canvas.Close(doc);
			}
		}

		[Fact]
		public void PerimetersLabelAndCaptionAndAnAreasFillSetFromThePropertiesToolbarAreSavedAndUndone()
		{
			Launched.Start();
			string path = Launched.WritePlanPdf("caption-" + Guid.NewGuid().ToString("N") + ".pdf");
			var doc = Canvas.Open(path);
			try
			{
				// a perimeter placed, then selected by a click on its first segment
				Launched.OnMain(() =>
				{
					Tool("MeasurePerimeter"); Canvas.Click(100, 200); Canvas.Click(200, 200); Canvas.Click(200, 100); Canvas.Click(200, 100, 2);
					Launched.Core.InputManager.SetDefaultInteraction();
					Canvas.ClickAt(150, 200);
				});
				var perimeter = doc.Pages[0].Annotations.OfType<AnnotationMeasurePerimeter>().Single();
				Assert.Same(perimeter, Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActiveAnnotation));
				Assert.False(perimeter.ShowCaption);
				// its subject, label and layer flyout: "North" typed into the label field (clicked at its place), then Return; closed with Escape
				var popover = Markups.MarkupJobTests.Flyout();
				Launched.OnMain(() => { KeyboardShortcutJobTests.ClickIn(((global::Mac.Common.UI.DynamicPropertiesToolbar.Controls.SubjectLayer.SubjectLabelLayerViewController)popover.ContentViewController).LabelField); KeyboardShortcutJobTests.Type("North\r"); });
				Assert.Equal("North", perimeter.Label);
				KeyboardShortcutJobTests.Press("\u001b", 53);
				// the toolbar's caption button clicked at its place shows its flyout (which changes nothing); its Show Caption box clicked
				int steps = Launched.OnMain(() => Launched.Core.Undo.GetUndoItems(doc).Count);
				popover = Markups.MarkupJobTests.Flyout(Launched.OnMain(() => BookmarkJobTests.Find<InvertibleIconButton>(InToolbar<DynamicPropertiesToolbarView>(),
					b => b.Icon.LightThemeIconPath == Mirilix.MacCommon.Properties.ResourcesMac.IconMeasureCaption_Light)));
				Assert.Equal(steps, Launched.OnMain(() => Launched.Core.Undo.GetUndoItems(doc).Count));
				Launched.OnMain(() => KeyboardShortcutJobTests.ClickIn(BookmarkJobTests.Find<ElriLio.UIControls.BBStyledCheckbox>(popover.ContentViewController.View, b => true)));
				Assert.True(perimeter.ShowCaption);
				// and its Label box, which the caption then lists
				uint label = (uint)Mirilix.PDF.Measurement.MeasurementTypeBits.MEAS_TYPE_LABEL, types = perimeter.MeasurementTypes;
				Launched.OnMain(() => KeyboardShortcutJobTests.ClickIn(BookmarkJobTests.Find<ElriLio.UIControls.BBStyledCheckbox>(popover.ContentViewController.View,
					b => b.Title == Mirilix.Apple.Resources.Resources.StrLabel)));
				Assert.Equal(types | label, perimeter.MeasurementTypes);
				// undone, the caption lists what it did and is hidden again; redone, shown with its label
				Assert.True(Launched.Menu("Edit > Undo"));
				Assert.Equal(types, perimeter.MeasurementTypes);
				Assert.True(Launched.Menu("Edit > Undo"));
				Assert.False(perimeter.ShowCaption);
				Assert.True(Launched.Menu("Edit > Redo") && Launched.Menu("Edit > Redo"));
				// an area placed, then selected by a click on its edge; blue picked from the toolbar's fill colour button clicked at its place
				Launched.OnMain(() => { Tool("MeasureArea"); Square(300, 300); Launched.Core.InputManager.SetDefaultInteraction(); Canvas.ClickAt(350, 300); });
				var area = doc.Pages[0].Annotations.OfType<AnnotationMeasureArea>().Single();
				Assert.Same(area, Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActiveAnnotation));
				var fill = area.InteriorColor;
				var picker = Launched.OnMain(() => BookmarkJobTests.Find<ElriLio.UIControls.BBStyledColorPickerButton>(InToolbar<DynamicPropertiesToolbarView>(),
					b => b.ToolTip == Mirilix.Core.Localization.CoreLocBind.Strings.StrFillColor));
				var blue = Launched.OnMain(() => picker.ItemsSource.First(c => c.BlueComponent > 0.5 && c.RedComponent < 0.5));
				Launched.OnMain(() => BookmarkJobTests.PickColour(picker, c => c == blue));
				var picked = BBColor.FromArgb(255, (int)(blue.RedComponent * 255), (int)(blue.GreenComponent * 255), (int)(blue.BlueComponent * 255));
				Assert.Equal(picked, area.InteriorColor);
				// undone, the fill is as it was; redone, blue
				Assert.True(Launched.Menu("Edit > Undo"));
				Assert.Equal(fill, area.InteriorColor);
				Assert.True(Launched.Menu("Edit > Redo"));
				// saved and opened again, the perimeter shows its caption with its label, the area is filled blue
				Assert.True(Launched.OnMain(() => NSApplication.SharedApplication.Validate(NSApplication.SharedApplication.FindMenuItem("File > Save"))));
				Launched.OnMain(() => doc.Save());
				Canvas.Close(doc);
				doc = Canvas.Open(path);
				var read = doc.Pages[0].Annotations.OfType<AnnotationMeasurePerimeter>().Single();
				Assert.Equal((true, types | label, "North"), (read.ShowCaption, read.MeasurementTypes, read.Label));
				Assert.Equal(picked, doc.Pages[0].Annotations.OfType<AnnotationMeasureArea>().Single().InteriorColor);
			}
			finally
			{
				Canvas.Close(doc);
			}
		}

		[Fact]
		public void CenterRadiusEndDroppedOnTheOtherEndIsRefusedAndLeavesTheArcAsItWasWithNoUndoStep()
		{
			Launched.Start();
			var doc = Canvas.Open(Launched.WritePlanPdf("radius-refused-" + Guid.NewGuid().ToString("N") + ".pdf"));
			try
			{
				var radius = Launched.OnMain(() =>
				{
					Canvas.Run("Measure.MeasureCenterRadius"); Canvas.Click(200, 300); Canvas.Click(250, 300);
					return doc.Pages[0].Annotations.OfType<AnnotationMeasureRadius>().Single();
				});
				// a handle at its place dragged, Shift held (its angle snaps to 15 degrees), onto the place given
				void ShiftDrag(BBPointF pFrom, BBPointF pTo) => Launched.OnMain(() =>
				{
					var canvas = Launched.Core.ActiveDocumentContext.DocumentCanvas;
					BBPointF from = canvas.PDFToScreen(pFrom), to = canvas.PDFToScreen(pTo);
					Canvas.DragAt(pFrom.X, pFrom.Y, to.X - from.X, to.Y - from.Y, NSEventModifierMask.ShiftKeyMask);
				});
				// the arc's start turned to 45 degrees, then its end dragged through 15 and 30 onto the start: refused
				ShiftDrag(radius.Points[0].Point, new BBPointF(235.36f, 335.36f));
				Assert.Equal(45, radius.Angle1, 1);
				var end = radius.Points[2].Point;
				ShiftDrag(end, radius.Points[0].Point);
				Assert.Equal(end, radius.Points[2].Point);
				// Edit > Undo undoes the start's turn, the step before
				Assert.True(Launched.Menu("Edit > Undo"));
				Assert.Equal(0, radius.Angle1, 1);
			}
			finally
			{
				Canvas.Close(doc);
			}
		}
	}
}
