using System;
using System.IO;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using ValviDor.Tests.Launch;
using Xunit;
using Kind = ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components.SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType;

namespace ValviDor.Tests.Markups
{
	/// <summary>The markup jobs through the launched program: tools and menu items down to the markups on the page.</summary>
	[Collection("Launched")]
	public class MarkupJobTests
	{
		/// <summary>Opens a new PDF of pPages letter pages, as the Finder does.</summary>
		static Document OpenNew(string pName, int pPages)
		{
			Launched.Start();
			return Launched.Open(Launched.WritePdf(pName + "-" + Guid.NewGuid().ToString("N") + ".pdf", pPages));
		}

		static void Close(Document pDocument) => Launched.OnMain(() =>
		{
			pDocument.IsDirty = false;
			Mirilix.Framework.Redline.Core.Documents.Close(pDocument, false);
		});

		/// <summary>Presses at pFrom, drags to pTo and releases (page points), through the input manager.</summary>
		static void Drag(BBPointF pFrom, BBPointF pTo) => Launched.OnMain(() =>
		{
			var im = Launched.Core.InputManager;
			var canvas = (IDocumentCanvas)Launched.Core.ActiveDocumentContext.DocumentCanvas;
			BBPointF a = canvas.PDFToScreen(pFrom), b = canvas.PDFToScreen(pTo);
			im.MouseDown(new BBMouseEventArgs(BBMouseButtons.Left, 1, (int)Math.Round(a.X), (int)Math.Round(a.Y), 0));
			im.Drag(new BBPointF((float)Math.Round(b.X), (float)Math.Round(b.Y)), 1);
			im.MouseUp(new BBPointF((float)Math.Round(b.X), (float)Math.Round(b.Y)), 1);
		});

		static void Run(string pFeature) => Launched.OnMain(() => Launched.Core.FeatureManager[pFeature].Execute(null, EventArgs.Empty));

		/// <summary>The lasso tool drawn through the page points, through the input manager; gives the markups it selects.</summary>
		static System.Collections.Generic.List<Annotation> Lasso(params (float, float)[] pPath)
		{
			Run("SelectLasso");
			return Launched.OnMain(() =>
			{
				var canvas = (IDocumentCanvas)Launched.Core.ActiveDocumentContext.DocumentCanvas;
				var lasso = pPath.Select(p => canvas.PDFToScreen(new BBPointF(p.Item1, p.Item2))).ToList();
				Launched.Core.InputManager.MouseDown(new BBMouseEventArgs(BBMouseButtons.Left, 1, (int)lasso[0].X, (int)lasso[0].Y, 0));
				foreach (var p in lasso.Skip(1))
					Launched.Core.InputManager.Drag(p, 1);
				Launched.Core.InputManager.MouseUp(lasso.Last(), 1);
				return Launched.Core.ActiveDocumentContext.ActiveAnnotations.ToList();
			});
		}

		[Fact]
		public void RectangleToolDrawsThenMoveDeleteAndUndo()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WritePlanPdf("draw-" + Guid.NewGuid().ToString("N") + ".pdf"));
			Run("Markup.Rectangle");
			Drag(new BBPointF(100, 100), new BBPointF(220, 200));
			var square = Assert.IsType<AnnotationSquare>(Assert.Single(doc.Pages[0].Annotations));
			// the size and place of the drag, at the zoom the file opened with
			Assert.Equal(100, square.Rect.X, 1.5);
			Assert.Equal(100, square.Rect.Y, 1.5);
			Assert.Equal(120, square.Rect.Width, 1.5);
			Assert.Equal(100, square.Rect.Height, 1.5);
			// the drawing is one undo step, redone with its shape
			Assert.True(Launched.Menu("Edit > Undo"));
			Assert.Empty(doc.Pages[0].Annotations);
			Assert.True(Launched.Menu("Edit > Redo"));
			Assert.Same(square, Assert.Single(doc.Pages[0].Annotations));
			Assert.Equal(120, square.Rect.Width, 1.5);

			// nothing selected: pressing on the markup selects it, the drag moves it
			Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActiveAnnotation = null);
			Drag(new BBPointF(160, 150), new BBPointF(200, 170));
			Assert.Equal(140, square.Rect.X, 3.0);
			Assert.Equal(120, square.Rect.Y, 3.0);
			// selected, its top right corner (on screen) dragged 30 right and 20 up resizes it from the opposite corner
			// (a screen point is 2 page points at this zoom, Fit Page)
			Assert.Same(square, Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActiveAnnotation));
			Assert.InRange(Launched.OnMain(() => Launched.Core.ActiveDocumentContext.Scale), 0.3f, 0.7f);
			var moved = square.Rect;
			Drag(new BBPointF(moved.Right, moved.Bottom), new BBPointF(moved.Right + 30, moved.Bottom + 20));
			Assert.Equal(moved.Location, square.Rect.Location);
			Assert.Equal(moved.Width + 30, square.Rect.Width, 2.5);
			Assert.Equal(moved.Height + 20, square.Rect.Height, 2.5);
			// the resize is an undo step, redone
			var resized = square.Rect;
			Assert.True(Launched.Menu("Edit > Undo"));
			Assert.Equal(moved, square.Rect);
			Assert.True(Launched.Menu("Edit > Redo"));
			Assert.Equal(resized, square.Rect);
			Assert.True(Launched.Menu("Edit > Undo"));

			Assert.Same(square, Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActiveAnnotation));
			Assert.True(Launched.Menu("Edit > Delete"));
			Assert.Empty(doc.Pages[0].Annotations);
			Assert.True(Launched.Menu("Edit > Undo"));
			var back = Assert.Single(doc.Pages[0].Annotations);
			Assert.Equal(140, back.Rect.X, 3.0);

			// among other markups too
			Run("Markup.Rectangle");
			Drag(new BBPointF(300, 400), new BBPointF(400, 500));
			Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActiveAnnotation = back);
			Assert.True(Launched.Menu("Edit > Delete"));
			Assert.Single(doc.Pages[0].Annotations);
			Assert.True(Launched.Menu("Edit > Undo"));
			Assert.Equal(2, doc.Pages[0].Annotations.Count);
			// the Markups list lists both again, once the Undo's reload of the file's markups has posted it
			AssertListed(2);
			// saved, the pages keep their own text with the markups, and read back
			Launched.OnMain(() => doc.Save());
			var lines = new[] { "Check the plan dimensions", "Wall thickness 200 mm", "Door opening 900 mm", "Window schedule", "Roof slope 30 degrees", "Revised plan issued", "Sign off by the architect" };
			Assert.Equal(lines, Launched.ShownText(doc.FullFileName));
			Assert.Equal(2, new Documents(null).Open(doc.FullFileName, true, out _).Pages[0].Annotations.Count);

			// with a third drawn, a lasso drawn round the last two (at this zoom, Fit Page) selects those two
			Run("Markup.Rectangle");
			Drag(new BBPointF(420, 560), new BBPointF(540, 680));
			var marks = doc.Pages[0].Annotations.ToList();
			Assert.Equal(marks.Skip(1), Lasso((280f, 380f), (560f, 380f), (560f, 700f), (280f, 700f), (280f, 390f)));

			// the status bar's Grid snap check box, clicked at its place, turns snapping to the grid on, and off again
			var grid = Launched.OnMain(() => Jobs.BookmarkJobTests.Find<global::Mac.Common.BBCheckBoxFeature>(Launched.Core.ActiveViewManager.View.Window.ContentView, c => c.Feature.Key == "Toggle.GridSnap"));
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(grid));
			Assert.True(Launched.OnMain(() => grid.State == AppKit.NSCellStateValue.On && Mirilix.PDF.APreferences.Keg.SnapToGrid));
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(grid));
			Assert.False(Launched.OnMain(() => Mirilix.PDF.APreferences.Keg.SnapToGrid));
			Close(doc);
		}
	
		[Fact]
		public void LassoRoundALinesEmptyBoxCornerPicksNothingAndRoundTheLinePicksIt()
		{
			var doc = OpenNew("lasso-line", 1);
			Run("Markup.Line");
			Drag(new BBPointF(100, 100), new BBPointF(300, 300));
			var line = Assert.IsType<AnnotationLine>(Assert.Single(doc.Pages[0].Annotations));
			Assert.Empty(Lasso((250f, 110f), (295f, 110f), (295f, 160f), (250f, 160f), (250f, 115f)));
			Assert.Same(line, Assert.Single(Lasso((80f, 80f), (320f, 80f), (320f, 320f), (80f, 320f), (80f, 90f))));
			Close(doc);
		}

		[Fact]
		public void LinesSnapToTheGridShownOnAFirstLaunchAndToARectanglesCorner()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WritePlanPdf("snap-" + Guid.NewGuid().ToString("N") + ".pdf"));
			var status = Launched.OnMain(() => Jobs.BookmarkJobTests.Find<global::Mac.Common.StatusToolbar>(AppKit.NSApplication.SharedApplication.MainWindow.ContentView, v => true));
			var snap = status.RightToolStrip;
			// the status bar gives the page's size in inches
			Assert.Equal("8.50 x 11.00 in", Launched.OnMain(() => status.LeftView.PageSizeLabel.StringValue));
			try
			{
				// Grid snap on (its check box clicked at its place): a line drawn ends on
				// the grid's points, half an inch apart, within a screen point
				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(snap.GridCheck));
				Run("Markup.Line");
				Drag(new BBPointF(100, 100), new BBPointF(230, 170));
				var line = Assert.IsType<AnnotationLine>(doc.Pages[0].Annotations.Last());
				Assert.All(line.Points, p => Assert.True(Launched.OnMain(() => Jobs.Canvas.Near(p.Point, MathF.Round(p.Point.X / 36) * 36, MathF.Round(p.Point.Y / 36) * 36)), p.Point.ToString()));
				Assert.NotEqual(line.Points[0].Point, line.Points[1].Point);
				// the status bar's Show Grid, clicked: the page is drawn again with the grid, and the program goes on
				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(snap.ShowGridButton));
				Assert.Equal(Mirilix.Apple.Resources.Resources.StrHideGrid, Launched.OnMain(() => snap.ShowGridButton.Title));
				Launched.OnMain(() => { Jobs.KeyboardShortcutJobTests.ClickIn(snap.GridCheck); Jobs.KeyboardShortcutJobTests.ClickIn(snap.ShowGridButton); });

				// Markup snap on: a line's end dropped a few points off a rectangle's corner ends on the corner
				Run("Markup.Rectangle");
				Drag(new BBPointF(300, 300), new BBPointF(400, 360));
				var box = doc.Pages[0].Annotations.Last().Rect;
				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(snap.MarkupCheck));
				Run("Markup.Line");
				Drag(new BBPointF(200, 500), new BBPointF(box.Right + 4, box.Bottom + 3));
				Assert.Equal(new BBPointF(box.Right, box.Bottom), Assert.IsType<AnnotationLine>(doc.Pages[0].Annotations.Last()).Points[1].Point);
			}
			finally
			{
				Launched.OnMain(() => { APreferences.Keg.SnapToGrid = APreferences.Keg.SnapToMarkup = APreferences.Keg.ShowGrid = false; });
				Close(doc);
			}
		}
	
		[Fact]
		public void LineEndAndPolylineVertexDraggedAreWhereTheyAreDroppedAndSaved()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WritePlanPdf("vertex-" + Guid.NewGuid().ToString("N") + ".pdf"));
			try
			{
				// a line drawn, then its end (at its place on screen) dragged 20 screen points right: the end is where it is
				// dropped, the start kept
				Run("Markup.Line");
				Drag(new BBPointF(350, 300), new BBPointF(450, 380));
				var line = Assert.IsType<AnnotationLine>(doc.Pages[0].Annotations.Last());
				var start = line.Points[0].Point;
				var drop = Launched.OnMain(() => Jobs.Canvas.DragAt(line.Points[1].Point.X, line.Points[1].Point.Y, 20));
				Assert.Equal(start, line.Points[0].Point);
				Assert.True(Launched.OnMain(() => Jobs.Canvas.Near(line.Points[1].Point, drop.X, drop.Y)), line.Points[1].Point + " " + drop);
				// a polyline of three points drawn, then its middle vertex dragged: it is where it is dropped, the others kept
				Run("Markup.Polyline");
				Launched.OnMain(() => { Jobs.Canvas.Click(300, 500); Jobs.Canvas.Click(400, 450); Jobs.Canvas.Click(500, 500); Jobs.Canvas.Click(500, 500, 2); });
				var polyline = Assert.IsType<AnnotationPolyline>(doc.Pages[0].Annotations.Last());
				var ends = (polyline.Points[0].Point, polyline.Points[2].Point);
				drop = Launched.OnMain(() => Jobs.Canvas.DragAt(polyline.Points[1].Point.X, polyline.Points[1].Point.Y, 20));
				Assert.Equal(ends, (polyline.Points[0].Point, polyline.Points[2].Point));
				Assert.True(Launched.OnMain(() => Jobs.Canvas.Near(polyline.Points[1].Point, drop.X, drop.Y)), polyline.Points[1].Point + " " + drop);
				// saved (File > Save enabled) and read back with their points
				var points = new[] { line, polyline }.Select(a => a.Points.Select(p => p.Point).ToList()).ToList();
				Assert.True(Launched.OnMain(() => AppKit.NSApplication.SharedApplication.Validate(AppKit.NSApplication.SharedApplication.FindMenuItem("File > Save"))));
				Launched.OnMain(() => doc.Save());
				var saved = new Documents(null).Open(doc.FullFileName, true, out _).Pages[0].Annotations;
				Assert.Equal(points, saved.Cast<AnnotationPolyline>().Select(a => a.Points.Select(p => p.Point).ToList()));
			}
			finally
			{
				Close(doc);
			}
		}

		[Fact]
		public void ImageToolPlacesAnImageFromAFileAtItsOwnSize()
		{
			var doc = OpenNew("image", 1);
			// a 4 x 4 PNG, the largest image side left as a new user has it
			string png = Path.Combine(Launched.Files, "dot.png");
			File.WriteAllBytes(png, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAIAAAAmkwkpAAAAEElEQVR4nGP4z8AARwzEcQCukw/x0F8jngAAAABJRU5ErkJggg=="));
			AppKit.NSApplication.QueueAnswers(png);
			Run("Markup.Image");
			Launched.OnMain(() => ValviDor.Tests.Jobs.Canvas.Click(200, 300));
			var image = Assert.IsType<AnnotationBBImage>(Assert.Single(doc.Pages[0].Annotations));
			Assert.Equal(4, image.Rect.Width, 1.0);
			Assert.Equal(4, image.Rect.Height, 1.0);
			// a click whose hand slipped a point before the release is a click too: the image at its own size, not a sliver
			AppKit.NSApplication.QueueAnswers(png);
			Run("Markup.Image");
			Drag(new BBPointF(300, 300), new BBPointF(301, 300));
			image = Assert.IsType<AnnotationBBImage>(doc.Pages[0].Annotations.Last());
			Assert.Equal((4f, 4f), ((float)Math.Round(image.Rect.Width), (float)Math.Round(image.Rect.Height)));
			Close(doc);
		}

		[Fact]
		public void TextBoxToolPlacesABoxToTypeIn()
		{
			var doc = OpenNew("textbox", 2);
			Run("Markup.TextBox");
			Drag(new BBPointF(100, 300), new BBPointF(300, 340));
			var box = Assert.IsAssignableFrom<AnnotationFreeText>(Assert.Single(doc.Pages[0].Annotations));
			Assert.Equal(100, box.Rect.X, 1.5);
			// typed into, then double-clicked to edit again: the editor opens on its text, typing goes on after it
			Action<string> type = pText => Launched.OnMain(() =>
			{
				((global::Mac.Common.Windows.View.DocumentCanvas)Launched.Core.ActiveDocumentContext.DocumentCanvas).View.Window.MakeKeyAndOrderFront(null);
				Jobs.KeyboardShortcutJobTests.Type(pText);
				Jobs.Canvas.Click(400, 100);
			});
			// typed into (a slip mended with Backspace), Escape, then Cmd-Z: the box shows no text and opens empty; Shift-Cmd-Z
			// brings the text back (saved and read back with it, below)
			var keys = Launched.OnMain(() => ((global::Mac.Common.Windows.View.DocumentCanvas)Launched.Core.ActiveDocumentContext.DocumentCanvas).View.Window);
			Launched.OnMain(() => { keys.MakeKeyAndOrderFront(null); Jobs.KeyboardShortcutJobTests.Type("Hello wx\ball"); });
			Jobs.KeyboardShortcutJobTests.Press("\u001b", 53);
			Jobs.KeyboardShortcutJobTests.Press("z", 6, AppKit.NSEventModifierMask.CommandKeyMask);
			Assert.Equal(("", ""), (box.Contents ?? "", box.RichText.GetFlatText()));
			Launched.OnMain(() => Jobs.Canvas.Click(200, 320, 2));
			Assert.Equal("", Launched.OnMain(() => ((AppKit.NSTextView)keys.FirstResponder).Value));
			Jobs.KeyboardShortcutJobTests.Press("\u001b", 53);
			Jobs.KeyboardShortcutJobTests.Press("Z", 6, AppKit.NSEventModifierMask.ShiftKeyMask | AppKit.NSEventModifierMask.CommandKeyMask);
			Assert.Equal(("Hello wall", "Hello wall"), (box.Contents, box.RichText.GetFlatText()));
			Assert.True(Launched.OnMain(() => AppKit.NSApplication.SharedApplication.Validate(AppKit.NSApplication.SharedApplication.FindMenuItem("File > Save"))));
			Launched.OnMain(() => doc.Save());
			var saved = (AnnotationMarkup)new Documents(null).Open(doc.FullFileName, true, out _).Pages[0].Annotations.Single();
			Assert.Equal(("Hello wall", "Hello wall"), (saved.Contents, saved.RichText.GetFlatText()));
			Launched.OnMain(() => Jobs.Canvas.Click(200, 320, 2));
			// typed on, End (the caret left at the end) and forward Delete (nothing after it): the box stays on the page with its text
			type(" now\uF72B\uF728");
			Assert.Equal(("Hello wall now", true), (box.Contents, doc.Pages[0].Annotations.Contains(box)));
			// the Search tab, its Search Markups option clicked, then its field clicked, emptied and typed into key by key: it searches
			// as the field changes and lists the box once
			Assert.True(Launched.Menu("View > Tabs > Search"));
			var search = Launched.OnMain(() => (global::Mac.Common.SearchTab)Mirilix.Framework.Redline.Core.DockTabs["Search"]);
			using (var done = new System.Threading.ManualResetEventSlim(false))
			{
				// a search that completes (is not cancelled by a later key; it completes on its own thread, so it is
				// listened for before the keys), then the rows of the one after the last key
				global::PlatformCommon.Support.Search.SearchManager.SearchHandler completed = done.Set;
				Launched.OnMain(() =>
				{
					search.SearchManager.OnSearchComplete += completed;
					Jobs.KeyboardShortcutJobTests.Click(Jobs.BookmarkJobTests.Find<global::Mac.Common.SearchOptionsView>(search.View, v => true).SearchMarkups);
					Jobs.KeyboardShortcutJobTests.Click(search.SearchField);
					Jobs.KeyboardShortcutJobTests.Type(new string('\b', search.SearchField.StringValue.Length) + "wall");
				});
				Assert.True(done.Wait(60000));
				Launched.OnMain(() => search.SearchManager.OnSearchComplete -= completed);
			}
			Func<string[]> rows = () => Launched.OnMain(() => Enumerable.Range(0, (int)search.ResultsTableView.RowCount)
				.Select(r => (search.ResultsTableView.GetView(0, r, false) as AppKit.NSTextField)?.StringValue).ToArray());
			for (int i = 0; i < 50 && !rows().SequenceEqual(new[] { "Hello wall now" }); i++)
				System.Threading.Thread.Sleep(100);
			Assert.Equal(new[] { "Hello wall now" }, rows());
			// in the search field, Cmd-A and Cmd-C copy its text (the field's editor answers the Edit menu, as AppKit's does)
			Jobs.KeyboardShortcutJobTests.Press("a", 0, AppKit.NSEventModifierMask.CommandKeyMask);
			Jobs.KeyboardShortcutJobTests.Press("c", 8, AppKit.NSEventModifierMask.CommandKeyMask);
			Assert.Equal("wall", Launched.OnMain(() => AppKit.NSPasteboard.GeneralPasteboard.GetStringForType(AppKit.NSPasteboard.NSStringType)));
			// a longer text typed: Autosize Text Box, picked from the box's right-click menu, makes the box as wide as its
			// text (a character about half the font's size wide), its top kept
			Launched.OnMain(() => Jobs.Canvas.Click(200, 320, 2));
			type(" and the door frame beside it");
			var drawn = box.Rect;
			AppKit.NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrAutoSizeTextBox);
			Launched.OnMain(() => Jobs.Canvas.RightClick(200, 320));
			Assert.InRange(box.Rect.Width, box.Contents.Length * 12 * 0.5f, box.Contents.Length * 12 * 0.7f + 10);
			Assert.InRange(box.Rect.Height, 12, drawn.Height);
			Assert.Equal(drawn.Bottom, box.Rect.Bottom, 0.5);
			// typed into again, then Escape: the text is kept, the edit has ended (the text view no longer takes the keys)
			// and the default tool is back
			var window = Launched.OnMain(() => ((global::Mac.Common.Windows.View.DocumentCanvas)Launched.Core.ActiveDocumentContext.DocumentCanvas).View.Window);
			Launched.OnMain(() => { Jobs.Canvas.Click(200, 320, 2); window.MakeKeyAndOrderFront(null); Jobs.KeyboardShortcutJobTests.Type("!"); });
			Jobs.KeyboardShortcutJobTests.Press("\u001b", 53);
			Assert.Equal("Hello wall now and the door frame beside it!", box.Contents);
			Assert.False(Launched.OnMain(() => window.FirstResponder is AppKit.NSTextView));
			Assert.True(Launched.OnMain(() => Launched.Core.InputManager.IsDefaultInteractionMode));
			// edited again, Cmd-A, Cmd-C and Cmd-V twice: its text is copied and pasted twice (the text view answers the Edit menu,
			// as AppKit's does; no markup is copied or pasted)
			Launched.OnMain(() => { Jobs.Canvas.Click(200, 320, 2); window.MakeKeyAndOrderFront(null); });
			foreach (var (key, code) in new[] { ("a", 0), ("c", 8), ("v", 9), ("v", 9) })
				Jobs.KeyboardShortcutJobTests.Press(key, (ushort)code, AppKit.NSEventModifierMask.CommandKeyMask);
			Launched.OnMain(() => Jobs.Canvas.Click(400, 100));
			Assert.Equal(string.Concat(Enumerable.Repeat("Hello wall now and the door frame beside it!", 2)), Assert.Single(doc.Pages[0].Annotations).Contents);

			// Cloud+ from the Markup menu: the cloud clicked corner by corner and closed on its first, the callout's box
			// placed with a click where the mouse moved to, its text typed (a slip mended with Backspace) and ended with
			// Escape: the cloud and the callout stay, grouped
			Run("Markup.CloudPlus");
			Launched.OnMain(() =>
			{
				foreach (var (x, y) in new[] { (100, 500), (200, 500), (200, 600), (100, 600), (100, 500) })
					Jobs.Canvas.Click(x, y);
				Jobs.Canvas.Move(250, 400);
				Jobs.Canvas.Click(250, 400);
				// the keys go to the key window: the document's, as a click in it makes it (after a relaunch in this
				// process the document shows in a window other than the key one)
				((global::Mac.Common.Windows.View.DocumentCanvas)Launched.Core.ActiveDocumentContext.DocumentCanvas).View.Window.MakeKeyAndOrderFront(null);
			});
			foreach (var (key, code) in new[] { ("F", 3), ("i", 34), ("z", 6), ("\u007f", 51), ("x", 7), ("\u001b", 53) })
				Jobs.KeyboardShortcutJobTests.Press(key, (ushort)code);
			var cloud = Assert.IsType<AnnotationPolygon>(doc.Pages[0].Annotations[1]);
			var callout = Assert.IsType<AnnotationFreeText>(Assert.Single(doc.Pages[0].Annotations, a => a != box && a != cloud));
			Assert.Same(callout, cloud.GroupParent);
			Assert.Equal("Fix", callout.Contents);
			Close(doc);

			// on a plan, a callout drawn (its arrow's tip, then its box): Add Leader, picked from a right-click on the middle
			// of its leader, the mouse not moved since, adds a leader that a click ends where the right-click was; again, the
			// mouse moved to a place and clicked there, one that ends there; Delete Leader, picked from a right-click there
			// once saved and opened again, takes that one away
			string planPath = Launched.WritePlanPdf("leaders-" + Guid.NewGuid().ToString("N") + ".pdf");
			var plan = Launched.Open(planPath);
			Run("Markup.Callout");
			Launched.OnMain(() =>
			{
				Jobs.Canvas.Click(100, 500);
				Jobs.Canvas.Move(300, 400);
				Jobs.Canvas.Click(300, 400);
				Jobs.KeyboardShortcutJobTests.Type("Door");
				Jobs.Canvas.Click(500, 100);
			});
			var leader = Assert.IsType<AnnotationFreeText>(Assert.Single(plan.Pages[0].Annotations));
			BBPointF tip = Assert.Single(leader.CalloutStartPoints), middle = new BBPointF((tip.X + leader.CalloutKnee.X) / 2, (tip.Y + leader.CalloutKnee.Y) / 2);
			AppKit.NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrAddLeader);
			Launched.OnMain(() => Jobs.Canvas.RightClick(middle.X, middle.Y));
			Launched.OnMain(() => Jobs.Canvas.Click(middle.X, middle.Y));
			Assert.Equal(2, leader.CalloutStartPoints.Count);
			AppKit.NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrAddLeader);
			Launched.OnMain(() => { Jobs.Canvas.RightClick(middle.X, middle.Y); Jobs.Canvas.Move(300, 650); Jobs.Canvas.ClickAt(300, 650); });
			Assert.True(Jobs.Canvas.Near(leader.CalloutStartPoints[2], 300, 650));
			Launched.OnMain(() => plan.Save());
			Close(plan);
			plan = Launched.Open(planPath);
			leader = Assert.IsType<AnnotationFreeText>(Assert.Single(plan.Pages[0].Annotations));
			Assert.Equal(3, leader.CalloutStartPoints.Count);
			AppKit.NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrDeleteLeader);
			Launched.OnMain(() => Jobs.Canvas.RightClick(300, 650));
			Assert.Equal(2, leader.CalloutStartPoints.Count);
			Assert.True(Jobs.Canvas.Near(leader.CalloutStartPoints[0], tip.X, tip.Y) && Jobs.Canvas.Near(leader.CalloutStartPoints[1], middle.X, middle.Y));
			Close(plan);
		}

		[Fact]
		public void FormTextFieldRefusesAPastePastItsLengthWholeAndTakesTheKeyThatFits()
		{
			// a text field of 5 characters at most holding 'abcd' (put on the page as a file's field is read: the stand-in
			// reader reads no form fields), clicked: its editor opens on its text, the insertion point after it
			var doc = OpenNew("form", 1);
			var field = new Mirilix.PDF.Forms.AcroFormFieldText { Name = "Code", MaxLen = 5, Value = "abcd" };
			Launched.OnMain(() =>
			{
				var widget = new AnnotationWidget { FormField = field, Rect = new BBRectangleF(100, 100, 200, 30) };
				field.RichText = new Mirilix.PDF.Fonts.RichText.PDFRichText(widget);
				field.RichText.LoadFlatText("abcd");
				doc.Pages[0].Annotations.Add(widget);
				Jobs.Canvas.Click(150, 115);
			});
			var window = Launched.OnMain(() => ((global::Mac.Common.Windows.View.DocumentCanvas)Launched.Core.ActiveDocumentContext.DocumentCanvas).View.Window);
			var editor = Launched.OnMain(() => (AppKit.NSTextView)window.FirstResponder);
			Func<(string, string)> texts = () => Launched.OnMain(() => (editor.Value, field.RichText.GetFlatText()));
			Assert.Equal(("abcd", "abcd"), texts());
			// 'xy' pasted with Cmd-V: its second character would pass the field's length, so the paste is refused whole, in the
			// field's text as in its editor; 'e' typed fits and is taken; a click away ends the edit with that text
			Launched.OnMain(() =>
			{
				AppKit.NSPasteboard.GeneralPasteboard.ClearContents();
				AppKit.NSPasteboard.GeneralPasteboard.SetStringForType("xy", AppKit.NSPasteboard.NSStringType);
				window.MakeKeyAndOrderFront(null);
			});
			Jobs.KeyboardShortcutJobTests.Press("v", 9, AppKit.NSEventModifierMask.CommandKeyMask);
			Assert.Equal(("abcd", "abcd"), texts());
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.Type("e"));
			Assert.Equal(("abcde", "abcde"), texts());
			Launched.OnMain(() => Jobs.Canvas.Click(400, 500));
			Assert.Equal("abcde", field.RichText.GetFlatText());
			Close(doc);
		}

		static int ListedMarkups() => Launched.OnMain(() => Launched.Core.MarkupList.MarkupNodes.GetNodes().Sum(n => n.Children.Count()));

		/// <summary>Asserts that the Markups list lists pCount markups, once the program has listed the file's markups again
		/// (5 s at most): it does so when it has loaded them, on a thread of its own, after an open or an Undo (after a
		/// relaunch in this process, the list no longer hears of a switch to the opened file: only then).</summary>
		internal static void AssertListed(int pCount)
		{
			for (int i = 0; i < 50 && ListedMarkups() != pCount; i++)
				System.Threading.Thread.Sleep(100);
			Assert.Equal(pCount, ListedMarkups());
		}

		[Fact]
		public void MarkupsListFollowsTheDocumentSetsStatusAndReplies()
		{
			Launched.Start();
			var page = (612, 792, 0, new[] { "Check the plan dimensions" });
			var first = Launched.Open(Launched.WriteTextPdf("list-a.pdf", page, page));
			// the Markups list panel, shown with the file open
			Assert.True(Launched.Menu("View > Tabs > Markups"));
			Assert.IsType<global::Mac.Common.MarkupListTab>(Launched.OnMain(() => Mirilix.Framework.Redline.Core.DockTabs["MarkupList"]));
			Run("Markup.Rectangle");
			Drag(new BBPointF(100, 100), new BBPointF(220, 200));
			var square = (AnnotationMarkup)Assert.Single(first.Pages[0].Annotations);
			AssertListed(1);
			// a user name typed in the General preferences' User field (until then the login name): the author of what the user adds from now on
			Launched.OnMain(() =>
			{
				var user = Jobs.BookmarkJobTests.Find<ElriLio.UIControls.BBStyledTextField>(new global::Mac.Common.Preferences.GeneralPreferencesView(new global::Mac.Common.GeneralPreferencesViewModelMac()), f => true);
				user.StringValue = "Dana";
				user.DidChange(null);
			});
			// the rectangle's row reads its page in the Page column
			Assert.Equal("Page 1", Launched.OnMain(() =>
			{
				var rows = ((global::Mac.Common.MarkupListTab)Mirilix.Framework.Redline.Core.DockTabs["MarkupList"]).Table;
				var cell = (global::Mac.Common.ColumnView)rows.GetView(Array.FindIndex(rows.TableColumns(), c => c.HeaderCell.Title == "Page"), 1, false);
				return cell.Annotation.Annotation == square ? cell.Column.GetStringValue(cell.Annotation) : null;
			}));


			// the status menu offers the format's state models; choosing one sets the selected markup's state
			Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActiveAnnotation = square);
			var models = Launched.OnMain(() => Launched.Core.MenuManager.GetStatusMenuItems().Cast<global::Mac.Common.NativeMenuItem>().ToList());
			Assert.Equal(new[] { "Review", "Marked" }, models.Select(m => m.Title));
			var accepted = models[0].Item.Submenu.Items.Single(i => i.Title == "Accepted");
			Launched.OnMain(() => ((global::Mac.Common.NativeMenuItem)accepted.Target).MenuAction());
			Assert.Equal("Accepted", square.StateLatest.State);
			// Check, then Uncheck, picked from the square's right-click menu
			AppKit.NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrMarkupCheckFeature);
			Launched.OnMain(() => Jobs.Canvas.RightClick(160, 150));
			Assert.True(square.Checked);
			AppKit.NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrUncheckFeature);
			Launched.OnMain(() => Jobs.Canvas.RightClick(160, 150));
			Assert.False(square.Checked);

			// Reply picked from the markup's right-click menu, its text typed, then Reply from the right-click menu of the new
			// reply's row, selected (the press closes the first reply's box and keeps its text): both replies have rows at once
			var table = Launched.OnMain(() => ((global::Mac.Common.MarkupListTab)Mirilix.Framework.Redline.Core.DockTabs["MarkupList"]).Table);
			Func<object> selectedRow = () => Launched.OnMain(() => ((IAnnotationNode)table.ItemAtRow(table.SelectedRow)).Annotation);
			AppKit.NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrReplyFeature);
			Launched.OnMain(() => Jobs.Canvas.RightClick(160, 150));
			var reply1 = Assert.Single(square.Replies);
			Assert.Same(reply1, selectedRow());
			// (typed with no click in its box: the reply's popover, shown key, gives its text box the keys)
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.Type("Seen"));
			AppKit.NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrReplyFeature);
			Launched.OnMain(() => AppKit.NSApplication.SharedApplication.SendEvent(AppKit.NSEvent.MouseEvent(AppKit.NSEventType.RightMouseDown, table.ConvertPointToView(
				new CoreGraphics.CGPoint(table.TableColumns()[0].Width / 2, table.RectForRow(table.SelectedRow).GetMidY()), null), 0, 0, table.Window.WindowNumber, null, 0, 1, 1)));
			var reply2 = Assert.Single(reply1.Replies);
			Assert.Equal("Seen", reply1.Contents);
			Assert.Same(reply2, selectedRow());
			Func<int> replyRows = () => Launched.OnMain(() => Enumerable.Range(0, (int)table.RowCount).Count(i => new object[] { reply1, reply2 }.Contains((table.ItemAtRow(i) as IAnnotationNode)?.Annotation)));
			Assert.Equal(2, replyRows());
			// the second reply's box closed with Escape, which gives the keys back to the document: the first reply, selected and
			// deleted with the Delete key, takes its reply with it, leaving the square's replies; Undo puts both back
			Jobs.KeyboardShortcutJobTests.Press("\u001b", 53);
			Launched.OnMain(() => { Launched.Core.ActiveDocumentContext.ActiveAnnotation = reply1; Jobs.KeyboardShortcutJobTests.Type("\b"); });
			Assert.Equal(new Annotation[] { square }, first.Pages[0].Annotations);
			Assert.Empty(square.Replies);
			Assert.Equal(0, replyRows());
			Assert.True(Launched.Menu("Edit > Undo"));
			Assert.Same(reply2, Assert.Single(Assert.Single(square.Replies).Replies));
			Assert.Equal(3, first.Pages[0].Annotations.Count);
			// (the Undo empties the list until the file's markups are loaded again, on a thread of its own, which then posts
			// the rebuilt list to the main loop: the rows are waited for)
			for (int i = 0; i < 50 && replyRows() != 2; i++)
				System.Threading.Thread.Sleep(100);
			Assert.Equal(2, replyRows());

			// replies to replies: Reply answers the markup selected; once the list is built again, as Bring to Front on the
			// square builds it, selecting the third reply to the square's second reply selects its row
			Func<AnnotationMarkup, AnnotationMarkup> select = pMarkup => Launched.OnMain(() => (AnnotationMarkup)(Launched.Core.ActiveDocumentContext.ActiveAnnotation = pMarkup));
			Action rebuild = () => { select(square); Run("Markup.BringToFront"); };
			Func<AnnotationMarkup, AnnotationMarkup> reply = pTo =>
			{
				select(pTo);
				Run("Markup.Reply");
				return pTo.Replies.Last();
			};
			var answer = reply(square);
			rebuild();
			reply(answer);
			reply(answer);
			var third = reply(answer);
			rebuild();
			Assert.Same(select(third), selectedRow());
			// with those replies open, page 1's section collapsed: a markup drawn on page 2 gets its own row selected
			Launched.OnMain(() => { table.CollapseItem(table.ItemAtRow(0)); Launched.Core.ActiveDocumentContext.ActivePageIndex = 1; });
			Run("Markup.Rectangle");
			Drag(new BBPointF(100, 100), new BBPointF(220, 200));
			Assert.Same(Assert.Single(first.Pages[1].Annotations), selectedRow());
			// then an ellipse drawn there: its Subject cell, brought into view and double-clicked, opens its field; clicked into,
			// its subject erased with Backspace, 'Door' typed and Return set its subject
			Run("Markup.Ellipse");
			Drag(new BBPointF(300, 100), new BBPointF(400, 200));
			var ellipse = (AnnotationMarkup)first.Pages[1].Annotations.Last();
			int rowOf(Annotation pMarkup) => Enumerable.Range(0, (int)table.RowCount).Single(i => (table.ItemAtRow(i) as IAnnotationNode)?.Annotation == pMarkup);
			var subject = Launched.OnMain(() =>
			{
				var cell = table.GetView(Array.FindIndex(table.TableColumns(), c => c.HeaderCell.Title == "Subject"), rowOf(ellipse), false);
				Jobs.KeyboardShortcutJobTests.WheelTo(cell, cell.Bounds);
				return cell;
			});
			Studio.StudioProjectTests.DoubleClickIn(subject);
			Launched.OnMain(() =>
			{
				Jobs.KeyboardShortcutJobTests.ClickIn(Jobs.BookmarkJobTests.Find<AppKit.NSTextField>(subject, f => f.GetType().Name == "MarkupListTextField"));
				Jobs.KeyboardShortcutJobTests.Type(new string('\b', ellipse.Subject.Length) + "Door\r");
			});
			Assert.Equal("Door", ellipse.Subject);
			// the rectangle's row clicked, then Down (the list holding the keys): the next row, the ellipse's, is selected and
			// the ellipse on the page; no markup moved, no undo step made
			var places = first.Pages[1].Annotations.Select(a => a.Rect).ToList();
			int steps = Launched.OnMain(() => Launched.Core.Undo.GetUndoItems(first).Count);
			Jobs.BookmarkJobTests.ClickRow(table, Launched.OnMain(() => rowOf(first.Pages[1].Annotations[0])));
			Jobs.KeyboardShortcutJobTests.Press("\uF701", 125);
			Assert.Same(ellipse, selectedRow());
			Assert.Same(ellipse, Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActiveAnnotation));
			Assert.Equal(places, first.Pages[1].Annotations.Select(a => a.Rect));
			Assert.Equal(steps, Launched.OnMain(() => Launched.Core.Undo.GetUndoItems(first).Count));

			// a Number column and a Room column imported from a file as opening it does; the value typed in Cost's cell
			// shows (Room, after it, left empty), the Colour column shows the markup's colour; they and the status read
			// back from the saved file, whose CSV summary lists the markup
			// (first a column file that is not well-formed XML, opened: the invalid-file alert tells of it, no column is added)
			string bad = Path.Combine(Launched.Files, "columns-bad.xml");
			File.WriteAllText(bad, "<MirilixUserDefinedColumns><Columns>");
			AppKit.NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrOk);
			Assert.Contains(string.Format(Mirilix.Apple.Resources.Resources.StrXNotValidCustomColumnXMLFile, "columns-bad.xml"), Launched.Printed(() => Launched.Open(bad)));
			string columns = Path.Combine(Launched.Files, "columns.xml");
			File.WriteAllText(columns, "<MirilixUserDefinedColumns><Columns><Column Name=\"Cost\" Type=\"Number\" DisplayOrder=\"0\" /><Column Name=\"Room\" DisplayOrder=\"1\" /></Columns></MirilixUserDefinedColumns>");
			Launched.Open(columns);
			var list = Launched.OnMain(() => Launched.Core.MarkupList);
			var node = Launched.OnMain(() => list.MarkupNodes.GetNodes().SelectMany(n => n.Children).OfType<IAnnotationNode>().Single(n => n.Annotation == square));
			var cost = Launched.OnMain(() => list.UserDefinedColumns.OfType<global::PlatformCommon.CustomColumnNumber>().Single());
			// Cost's cell in the square's row, brought into view by the wheel turned sideways over the list, double-clicked, and
			// the number typed into the editor it shows, clicked into; then Cost's column header, clicked, sorts the list by it
			Launched.OnMain(() =>
			{
				int column = Array.FindIndex(table.TableColumns(), c => c.HeaderCell.Title == "Cost");
				var cell = table.GetView(column, table.RowForItem((Foundation.NSObject)node), false);
				Jobs.KeyboardShortcutJobTests.WheelTo(cell, cell.Bounds);
				var at = cell.ConvertPointToView(new CoreGraphics.CGPoint(cell.Bounds.Width / 2, cell.Bounds.Height / 2), null);
				foreach (nint clicks in new nint[] { 1, 2 })
					foreach (var type in new[] { AppKit.NSEventType.LeftMouseDown, AppKit.NSEventType.LeftMouseUp })
						AppKit.NSApplication.SharedApplication.SendEvent(AppKit.NSEvent.MouseEvent(type, at, 0, 0, table.Window.WindowNumber, null, 0, clicks, 1));
				table.Window.MakeKeyAndOrderFront(null);
				Jobs.KeyboardShortcutJobTests.ClickIn(Jobs.BookmarkJobTests.Find<AppKit.NSTextField>(cell, f => true));
				Jobs.KeyboardShortcutJobTests.Type("12.5\r");
				var header = table.HeaderView.GetHeaderRect(column);
				Jobs.KeyboardShortcutJobTests.WheelTo(table.HeaderView, header);
				Jobs.KeyboardShortcutJobTests.ClickAt(table.Window, table.HeaderView.ConvertPointToView(new CoreGraphics.CGPoint(header.X + 10, header.GetMidY()), null));
			});
			Assert.Same(cost, list.SelectedColumn);
			Assert.Equal("12.50", Launched.OnMain(() => cost.GetStringValue(node)));
			Assert.True(string.IsNullOrEmpty(Launched.OnMain(() => list.UserDefinedColumns.Single(c => c != cost).GetStringValue(node))));
			Assert.Equal("#FF0000", Launched.OnMain(() => list.Columns.OfType<global::PlatformCommon.ColorColumn>().Single().GetStringValue(node)));
			// the list's panel, 254 wide, widened by its slider (just past its edge) dragged 420 points right: Manage Columns,
			// clicked at its place, lists the two columns; its check button, Check picked, checks the square; dragged back
			var tab = Launched.OnMain(() => (global::Mac.Common.MarkupListTab)Mirilix.Framework.Redline.Core.DockTabs["MarkupList"]);
			Func<CoreGraphics.CGRect> panel = () => Launched.OnMain(() => tab.View.ConvertRectToView(tab.View.Bounds, null));
			Action<float> slide = pBy => { var edge = panel(); Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.DragAt(tab.View.Window, new CoreGraphics.CGPoint(edge.Right + 4, edge.GetMidY()), pBy)); };
			Func<string, global::Mac.Common.ToolStrip.ToolStripButton> button = pTip => Jobs.BookmarkJobTests.Find<global::Mac.Common.ToolStrip.ToolStripButton>(tab.View, b => b.ToolTip == pTip);
			var wide = panel().Width + 420;
			slide(420);
			Assert.Equal(wide, panel().Width);
			string[] listed = null;
			AppKit.NSApplication.QueueModalAnswer(w =>
			{
				var t = ((global::Mac.Common.CustomColumnsDialog)w).Table.TableView;
				listed = Enumerable.Range(0, (int)t.RowCount).Select(r => ((AppKit.NSTextField)t.GetView(0, r, true)).StringValue).ToArray();
				((MacUIControls.BBPanel)w).CancelPressed();
			});
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(button(Mirilix.Apple.Resources.Resources.StrManageColumns)));
			Assert.Equal(new[] { "Cost", "Room" }, listed);
			Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActiveAnnotation = square);
			AppKit.NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrMarkupCheckFeature);
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(button(Mirilix.Apple.Resources.Resources.StrCheckmark)));
			Assert.True(square.Checked);
			slide(-420);
			Assert.Equal(wide - 420, panel().Width);
			Launched.OnMain(() => first.Save());
			// reopened in a later second than the markup's dates
			System.Threading.Thread.Sleep(1000 - DateTime.Now.Millisecond);
			var saved = new Documents(null).Open(first.FullFileName, true, out _);
			Assert.Equal(2, saved.DocCatalog.BSIColumns.Count);
			var savedSquare = saved.Pages[0].Annotations.OfType<AnnotationSquare>().Single();
			Assert.Equal("12.5", savedSquare.BSIColumnData[0]);
			Assert.Equal(BBColor.Red, savedSquare.FilterColor);
			Assert.Equal("Accepted", savedSquare.StateLatest?.State);
			// its replies and the replies to them read back as the replies they are; the markup, its state and its reply by the
			// user named in the preferences
			Assert.Equal(new[] { 1, 3 }, savedSquare.Replies.Select(r => r.Replies.Length));
			Assert.Equal("Seen", savedSquare.Replies[0].Contents);
			Assert.Equal(new[] { Environment.UserName, "Dana", "Dana" }, new[] { savedSquare.Author, savedSquare.StateLatest.Title, savedSquare.Replies[0].Author });
			// its modified and creation dates and its state's date, to the second the PDF date form keeps
			Assert.Equal(new[] { square.ModDate, square.CreationDate, square.StateLatest.ModDate }.Select(d => d.ToString("s")),
				new[] { savedSquare.ModDate, savedSquare.CreationDate, savedSquare.StateLatest.ModDate }.Select(d => d.ToString("s")));
			string csv = Summarize(() => new global::Mac.Common.CSVSummaryDialog("CSV", new global::PlatformCommon.CSVSummaryViewModel(new global::Mac.Common.MacSummaryDialogService())
				{ CurrentPageCount = 2, CurrentPageIndex = 0 }), Path.Combine(Launched.Files, "list.csv"));
			Assert.Contains("12.50", csv);

			// a text box with 'Wall' typed in it; 'wall' typed (a slip, Backspace) into the list's search field, clicked at its left
			// (the part within the panel): only the box's row is left; the field emptied with Backspace: all the rows again
			int all = ListedMarkups() + 1;
			Run("Markup.TextBox");
			Drag(new BBPointF(100, 400), new BBPointF(300, 440));
			Launched.OnMain(() => { table.Window.MakeKeyAndOrderFront(null); Jobs.KeyboardShortcutJobTests.Type("Wall"); Jobs.Canvas.Click(400, 100); });
			var wall = first.Pages.SelectMany(p => p.Annotations).OfType<AnnotationFreeText>().Single();
			var field = Launched.OnMain(() => Jobs.BookmarkJobTests.Find<AppKit.NSSearchField>(tab.View, f => true));
			Launched.OnMain(() => { Jobs.KeyboardShortcutJobTests.ClickAt(field.Window, field.ConvertPointToView(new CoreGraphics.CGPoint(10, 11), null)); Jobs.KeyboardShortcutJobTests.Type("wak\bll"); });
			AssertListed(1);
			Assert.Same(wall, Launched.OnMain(() => list.MarkupNodes.GetNodes().SelectMany(n => n.Children).OfType<IAnnotationNode>().Single().Annotation));
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.Type("\b\b\b\b"));
			AssertListed(all);

			// another document opened: the list shows its markups (none)
			var second = OpenNew("list-b", 3);
			AssertListed(0);
			Close(second);
			Close(first);
		}

		[Fact]
		public void MarkupsListPreviousAndNextStepFromTheSelectionAndStopAtItsEnds()
		{
			// three rectangles drawn on a page: the Markups list shows the page's row, then theirs
			var doc = OpenNew("list-steps", 1);
			Assert.True(Launched.Menu("View > Tabs > Markups"));
			foreach (int x in new[] { 100, 250, 400 })
			{
				Run("Markup.Rectangle");
				Drag(new BBPointF(x, 100), new BBPointF(x + 100, 200));
			}
			AssertListed(3);
			var tab = Launched.OnMain(() => (global::Mac.Common.MarkupListTab)Mirilix.Framework.Redline.Core.DockTabs["MarkupList"]);
			var table = tab.Table;
			Action<string> press = pTip => Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(
				Jobs.BookmarkJobTests.Find<global::Mac.Common.ToolStrip.ToolStripButton>(tab.View, b => b.ToolTip == pTip)));
			Func<nuint[]> selected = () => Launched.OnMain(() => table.SelectedRows.ToArray());
			// the last row clicked, then Next: it stays selected; the first markup's row clicked, then Previous: it stays selected
			Jobs.BookmarkJobTests.ClickRow(table, 3);
			press(Mirilix.Apple.Resources.Resources.StrNext);
			Assert.Equal(new nuint[] { 3 }, selected());
			Jobs.BookmarkJobTests.ClickRow(table, 1);
			press(Mirilix.Apple.Resources.Resources.StrPrevious);
			Assert.Equal(new nuint[] { 1 }, selected());
			// the second row clicked and the third Command-clicked, then Previous: the row above both is selected
			Jobs.BookmarkJobTests.ClickRow(table, 2);
			Launched.OnMain(() =>
			{
				var at = table.ConvertPointToView(new CoreGraphics.CGPoint(table.TableColumns()[0].Width / 2, table.RectForRow(3).GetMidY()), null);
				foreach (var type in new[] { AppKit.NSEventType.LeftMouseDown, AppKit.NSEventType.LeftMouseUp })
					AppKit.NSApplication.SharedApplication.SendEvent(AppKit.NSEvent.MouseEvent(type, at, AppKit.NSEventModifierMask.CommandKeyMask, 0, table.Window.WindowNumber, null, 0, 1, 1));
			});
			Assert.Equal(new nuint[] { 2, 3 }, selected());
			press(Mirilix.Apple.Resources.Resources.StrPrevious);
			Assert.Equal(new nuint[] { 1 }, selected());
			Close(doc);
		}
	
		[Fact]
		public void TextSelectedIsCopiedAndUnderlinedOrSquigglyMarkedReviewedAndSaved()
		{
			Launched.Start();
			string path = Launched.WritePlanPdf("text-" + Guid.NewGuid().ToString("N") + ".pdf");
			var doc = Launched.Open(path);
			// a click on the page, Edit > Select > Select All Text: the page's three lines, which Cmd-C copies (in one pass of the
			// main loop, so that no refresh the open left pending enables Copy in between)
			Launched.OnMain(() =>
			{
				AppKit.NSPasteboard.GeneralPasteboard.ClearContents();
				Jobs.KeyboardShortcutJobTests.ClickIn(((global::Mac.Common.Windows.View.DocumentCanvas)Launched.Core.ActiveDocumentContext.DocumentCanvas).DocumentCanvasView);
				Assert.True(AppKit.NSApplication.SharedApplication.RunCommand("Edit > Select > Select All Text"));
				foreach (var type in new[] { AppKit.NSEventType.KeyDown, AppKit.NSEventType.KeyUp })
					AppKit.NSApplication.SharedApplication.SendEvent(AppKit.NSEvent.KeyEvent(type, CoreGraphics.CGPoint.Empty, AppKit.NSEventModifierMask.CommandKeyMask, 0, 0, null, "c", "c", false, 8));
			});
			Assert.Equal("Check the plan dimensions\r\nWall thickness 200 mm\r\nDoor opening 900 mm\r\n", Launched.OnMain(() => AppKit.NSPasteboard.GeneralPasteboard.GetStringForType(AppKit.NSPasteboard.NSStringType)));
			// Edit > Select > Select Text, a drag along the first line (from its start at 72 to past its end), Edit > Copy
			Assert.True(Launched.Menu("Edit > Select > Select Text"));
			Launched.OnMain(() => Jobs.Canvas.Drag(73, 700, 450, 700));
			Assert.True(Launched.Menu("Edit > Copy"));
			Assert.Equal("Check the plan dimensions", Launched.OnMain(() => AppKit.NSPasteboard.GeneralPasteboard.GetStringForType(AppKit.NSPasteboard.NSStringType)));
			// a drag from 'plan' on the first line to 'Wall' on the second: the words from the one to the other (a drag across
			// lines takes whole words, each with the space after it)
			Launched.OnMain(() => Jobs.Canvas.Drag(193, 700, 101, 670));
			Assert.True(Launched.Menu("Edit > Copy"));
			Assert.Equal("plan dimensions\r\nWall ", Launched.OnMain(() => AppKit.NSPasteboard.GeneralPasteboard.GetStringForType(AppKit.NSPasteboard.NSStringType)));
			// that drag ended snapped on the space after 'Wall'; the next one, from 'plan' to the 'W' of 'Wall', copies from the 'p' to
			// the letter under the mouse
			Launched.OnMain(() => Jobs.Canvas.Drag(193, 700, 90, 670));
			Assert.True(Launched.Menu("Edit > Copy"));
			Assert.Equal("plan dimensions\r\n", Launched.OnMain(() => AppKit.NSPasteboard.GeneralPasteboard.GetStringForType(AppKit.NSPasteboard.NSStringType)));
			// the same on page 2, turned 90: its first line, shown along the right edge of the page turned on its side
			Run("View.PageNext");
			Launched.OnMain(() => Jobs.Canvas.Drag(73, 700, 450, 700));
			Assert.True(Launched.Menu("Edit > Copy"));
			Assert.Equal("Window schedule", Launched.OnMain(() => AppKit.NSPasteboard.GeneralPasteboard.GetStringForType(AppKit.NSPasteboard.NSStringType)));
			Run("View.PagePrevious");
			// Document > Review > Underline dragged along the second line to its last letter, Squiggly along the third: each marks
			// its line, saved with its /QuadPoints and read back
			Assert.True(Launched.Menu("Document > Review > Underline"));
			Launched.OnMain(() => Jobs.Canvas.Drag(73, 670, 316, 670));
			Assert.True(Launched.Menu("Document > Review > Squiggly"));
			Launched.OnMain(() => Jobs.Canvas.Drag(73, 640, 450, 640));
			// Review Text dragged along the first line: a caret after it, the line struck out under it
			Assert.True(Launched.Menu("Document > Review > Review Text"));
			Launched.OnMain(() => Jobs.Canvas.Drag(73, 700, 450, 700));
			var caret = Assert.Single(doc.Pages[0].Annotations.OfType<AnnotationCaret>());
			Assert.Equal(360, caret.Rect.X + caret.Rect.Width / 2, 0);
			Assert.Same(caret, Assert.Single(doc.Pages[0].Annotations.OfType<AnnotationStrikeOut>(), a => a.Rect.Y > 680 && a.Rect.Right > 359).GroupParent);
			Launched.OnMain(() => Launched.Core.InputManager.SetDefaultInteraction());
			// the underline clicked, Edit > Delete, Edit > Undo: it is back with its quads; its page copied and pasted, the copy has them
			Predicate<AnnotationUnderline> underline = a => a.Mode == AnnotationUnderline.UnderlineModeEnum.Underline;
			var quads = Assert.Single(doc.Pages[0].Annotations.OfType<AnnotationUnderline>(), underline).QuadRects.ToList();
			Launched.OnMain(() => Jobs.Canvas.Click(200, 660));
			Assert.True(Launched.Menu("Edit > Delete"));
			Assert.True(Launched.Menu("Edit > Undo"));
			Assert.Equal(quads, Assert.Single(doc.Pages[0].Annotations.OfType<AnnotationUnderline>(), underline).QuadRects);
			Run("Document.CopyPages");
			Run("Document.PastePages");
			var copies = doc.Pages.SelectMany(p => p.Annotations.OfType<AnnotationUnderline>()).Where(a => underline(a)).ToList();
			Assert.Equal(2, copies.Count);
			Assert.All(copies, a => Assert.Equal(quads, a.QuadRects));
			Assert.True(Launched.Menu("Edit > Undo"));
			Launched.OnMain(() => doc.Save());
			Close(doc);
			Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(File.ReadAllText(path), @"/Subtype /(Underline|Squiggly) .*?/QuadPoints \[72 [\d.]+ [\d.]+ [\d.]+ 72 6[25]7\.032 ").Count);
			doc = Launched.Open(path);
			var read = doc.Pages[0].Annotations.OfType<AnnotationUnderline>().ToList();
			Assert.Equal(new[] { AnnotationUnderline.UnderlineModeEnum.Underline, AnnotationUnderline.UnderlineModeEnum.Squiggly }, read.Select(a => a.Mode));
			Assert.Equal(new[] { 657f, 627f }, read.Select(a => (float)Math.Round(a.QuadRects.Single().Y)));
			Close(doc);
		}
	
		[Fact]
		public void ReviewTextReleasedTwiceAtOneSpotLeavesAnOpenBatchOpen()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WritePlanPdf("review-" + Guid.NewGuid().ToString("N") + ".pdf"));
			var batches = Mirilix.Framework.Redline.Core.BatchAnnotationManager;
			// with a batch open on the document, Review Text clicked twice at one spot in the first line: one caret, and the
			// second release, which adds nothing, ends no batch
			Assert.True(Launched.Menu("Document > Review > Review Text"));
			Launched.OnMain(() => batches.Begin(doc, "Outer"));
			Launched.OnMain(() => Jobs.Canvas.ClickAt(150, 700));
			Launched.OnMain(() => Jobs.Canvas.ClickAt(150, 700));
			Launched.Settle();
			Assert.Single(doc.Pages[0].Annotations.OfType<AnnotationCaret>());
			Assert.True(Launched.OnMain(() => batches.GetQueueing(doc)));
			Launched.OnMain(() => { batches.End(doc); Launched.Core.InputManager.SetDefaultInteraction(); });
			Close(doc);
		}

		[Fact]
		public void CopyThenPasteInPlaceAndPasteIntoAnotherDocument()
		{
			// the first page turned 90 (Paste In Place measures from the corner shown at the bottom left)
			Launched.Start();
			var doc = Launched.Open(Launched.WritePdf("paste-" + Guid.NewGuid().ToString("N") + ".pdf", (612, 792, 90), (612, 792, 0)));
			Run("Markup.Rectangle");
			Drag(new BBPointF(100, 100), new BBPointF(220, 200));
			var original = Assert.Single(doc.Pages[0].Annotations);
			Assert.True(Launched.Menu("Edit > Copy"));
			// pasted, it is listed in the Markups list beside the one drawn
			Assert.True(Launched.Menu("Edit > Paste"));
			AssertListed(2);

			Run("Edit.PasteInPlace");
			var inPlace = doc.Pages[0].Annotations.Last();
			Assert.Equal(original.Rect.X, inPlace.Rect.X, 1.0);
			Assert.Equal(original.Rect.Y, inPlace.Rect.Y, 1.0);

			var other = OpenNew("paste-into", 3);
			Assert.True(Launched.Menu("Edit > Paste"));
			var pasted = Assert.Single(other.Pages[0].Annotations);
			Assert.Equal(original.Rect.Width, pasted.Rect.Width, 1.0);
			Assert.True(new BBRectangleF(0, 0, 612, 792).Contains(pasted.Rect), pasted.Rect.ToString());
			Close(other);
			// with no window key (Window > Minimize), Edit > Copy and Edit > Paste still copy and paste the markup selected
			var window = Launched.OnMain(() => AppKit.NSApplication.SharedApplication.MainWindow);
			int count = doc.Pages.Sum(p => p.Annotations.Count);
			Assert.True(Launched.Menu("Window > Minimize"));
			Assert.True(Launched.Menu("Edit > Copy"));
			Assert.True(Launched.Menu("Edit > Paste"));
			Launched.OnMain(() => window.Deminiaturize(null));
			Assert.Equal(count + 1, doc.Pages.Sum(p => p.Annotations.Count));
			Close(doc);
		}
	
		[Fact]
		public void CopiedPagesCarryTheirMarkupsIntoAnotherDocument()
		{
			var doc = OpenNew("pages-from", 2);
			Run("Markup.Rectangle");
			Drag(new BBPointF(100, 100), new BBPointF(220, 200));
			Run("Document.CopyPages");

			var other = OpenNew("pages-into", 3);
			Run("Document.PastePages");
			Assert.Equal(4, other.Pages.Count);
			var pasted = Assert.IsType<AnnotationSquare>(Assert.Single(other.Pages[1].Annotations));
			Assert.Empty(other.Pages.Where((p, i) => i != 1).SelectMany(p => p.Annotations));
			Assert.Equal(120, pasted.Rect.Width, 1.5);
			Close(other);
			Close(doc);
		}

		[Fact]
		public void NewMarkupGoesOnTheMarkupLayer()
		{
			var doc = OpenNew("layer", 2);
			Run("Markup.Rectangle");
			Drag(new BBPointF(50, 50), new BBPointF(100, 100));
			var before = Assert.Single(doc.Pages[0].Annotations);

			// Layers panel: add a layer named "Walls" (its dialog answered as the user would), select it, Make Markup Layer
			var tab = Assert.IsType<global::Mac.Common.LayersTab>(Launched.OnMain(() => Mirilix.Framework.Redline.Core.DockTabs["Layers"]));
			var add = (global::Mac.Common.ToolStrip.ToolStripButton)typeof(global::Mac.Common.LayersTab).GetField("_addButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(tab);
			foreach (string name in new[] { "  ", "Walls" })
			{
				AppKit.NSApplication.QueueModalAnswer(w =>
				{
					var dialog = (global::Mac.Common.TextInputDialog)w;
					dialog.InputTextField.StringValue = name;
					dialog.OkPressed();
				});
				Launched.OnMain(() => add.ClickHandler(add, EventArgs.Empty));
				// a blank name makes no layer
				Assert.Equal(name == "Walls" ? 1 : 0, Launched.OnMain(() => doc.DocCatalog.OCProperties?.GetOCGroups().Count ?? 0));
			}
			Launched.OnMain(() => tab.Outline.SelectRow(0, false));
			Run("Layer.MarkupLayer");
			var layer = Launched.OnMain(() => doc.ActiveOCGroup);
			Assert.NotNull(layer);

			Run("Markup.Rectangle");
			Drag(new BBPointF(200, 200), new BBPointF(300, 260));
			var after = Assert.Single(doc.Pages[0].Annotations, a => a != before);
			Assert.Same(layer, after.OptionalContentGroup);
			Assert.Null(before.OptionalContentGroup);
			Close(doc);
		}
	
		/// <summary>OK on a summary dialog as its feature opens it once the registration check has passed (the test
		/// begins behind that check); the save panel answered with pPath. Gives the file's text.</summary>
		static string Summarize(Func<MacUIControls.BBPanel> pDialog, string pPath)
		{
			AppKit.NSApplication.QueueAnswers(pPath);
			Launched.OnMain(() => pDialog().OkPressed());
			return File.Exists(pPath) ? File.ReadAllText(pPath) : null;
		}

		[Fact]
		public void SummariesAndCommentsExportAndImport()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WritePlanPdf("summary-" + Guid.NewGuid().ToString("N") + ".pdf"));
			Run("Markup.Rectangle");
			Drag(new BBPointF(100, 100), new BBPointF(220, 200));
			Launched.OnMain(() => doc.Pages[0].Annotations[0].Contents = "check the wall");

			string csv = Summarize(() => new global::Mac.Common.CSVSummaryDialog("CSV", new global::PlatformCommon.CSVSummaryViewModel(new global::Mac.Common.MacSummaryDialogService())
				{ CurrentPageCount = 2, CurrentPageIndex = 0 }), Path.Combine(Launched.Files, "summary.csv"));
			Assert.Contains("check the wall", csv);
			// run as its feature runs it: a click on the Current radio chooses it, a click in the custom range field chooses
			// Custom; the summary runs on the range typed there (page 2, no markup)
			var chosen = new System.Collections.Generic.List<global::PlatformCommon.PageRangeViewModel.RangeTypeEnum>();
			AppKit.NSApplication.QueueModalAnswer(w =>
			{
				var range = ((global::Mac.Common.CSVSummaryDialog)w).PageRangeView;
				var radio = range.PageSelectionRadio;
				// its second row from the top (AppKit's matrix is flipped), found from its frame in its superview
				Jobs.KeyboardShortcutJobTests.ClickAt(w, radio.Superview.ConvertPointToView(new CoreGraphics.CGPoint(radio.Frame.X + radio.CellSize.Width / 2,
					radio.Frame.GetMaxY() - radio.CellSize.Height * 1.5 - radio.IntercellSpacing.Height), null));
				chosen.Add(range.ViewModel.RangeType);
				Jobs.KeyboardShortcutJobTests.ClickIn(range.PageRangeField.TextField);
				chosen.Add(range.ViewModel.RangeType);
				Jobs.KeyboardShortcutJobTests.Type("2");
				AppKit.NSApplication.QueueAnswers(Path.Combine(Launched.Files, "summary-page2.csv"));
				((global::Mac.Common.CSVSummaryDialog)w).OkPressed();
			});
			Launched.OnMain(() => new global::Mac.Common.CSVSummaryDialog("CSV", new global::PlatformCommon.CSVSummaryViewModel(new global::Mac.Common.MacSummaryDialogService())
				{ CurrentPageCount = 2, CurrentPageIndex = 0 }).RunModal());
			Assert.Equal(new[] { global::PlatformCommon.PageRangeViewModel.RangeTypeEnum.Current, global::PlatformCommon.PageRangeViewModel.RangeTypeEnum.Custom }, chosen);
			Assert.DoesNotContain("check the wall", File.ReadAllText(Path.Combine(Launched.Files, "summary-page2.csv")));
			// Include Measurement Units ticked and Markups & Totals picked (clicked at their places): the totals row has as many cells
			// as the markup's row, a blank one under each measurement's units (the choices, kept in the preferences, put back after)
			var (units, totals) = Launched.OnMain(() => (APreferences.Keg.MarkupSummaryIncludeMeasurementUnits, APreferences.Keg.MarkupSummaryIncludeTotalsStyle));
			AppKit.NSApplication.QueueModalAnswer(w =>
			{
				var box = Jobs.BookmarkJobTests.Find<global::Mac.Common.CheckmarkLabelView>(w.ContentView, c => c.Label.StringValue == Mirilix.Apple.Resources.Resources.StrIncludeMeasurementUnits);
				if (!box.State)
					Jobs.KeyboardShortcutJobTests.ClickIn(Jobs.BookmarkJobTests.Find<AppKit.NSButton>(box, b => true));
				AppKit.NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrMarkupsTotals);
				Jobs.KeyboardShortcutJobTests.ClickIn(Jobs.BookmarkJobTests.Find<AppKit.NSPopUpButton>(w.ContentView, p => p.IndexOfItem(Mirilix.Apple.Resources.Resources.StrMarkupsTotals) >= 0));
				AppKit.NSApplication.QueueAnswers(Path.Combine(Launched.Files, "summary-totals.csv"));
				((global::Mac.Common.CSVSummaryDialog)w).OkPressed();
			});
			Launched.OnMain(() => new global::Mac.Common.CSVSummaryDialog("CSV", new global::PlatformCommon.CSVSummaryViewModel(new global::Mac.Common.MacSummaryDialogService())
				{ CurrentPageCount = 2, CurrentPageIndex = 0 }).RunModal());
			Launched.OnMain(() => { (APreferences.Keg.MarkupSummaryIncludeMeasurementUnits, APreferences.Keg.MarkupSummaryIncludeTotalsStyle) = (units, totals); });
			string cells = "\"" + System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator + "\"";
			var rows = File.ReadAllLines(Path.Combine(Launched.Files, "summary-totals.csv")).Select(l => l.Split(cells).Length).ToArray();
			Assert.Equal(new[] { rows[0], rows[0] }, rows);
			string xml = Summarize(() => new global::Mac.Common.XMLSummaryDialog("XML", new global::PlatformCommon.XMLSummaryViewModel(new global::Mac.Common.MacSummaryDialogService())
				{ CurrentPageCount = 2, CurrentPageIndex = 0 }), Path.Combine(Launched.Files, "summary.xml"));
			Assert.Contains("Document=\"" + Path.GetFileName(doc.FullFileName) + "\"", xml);
			Assert.Contains("check the wall", xml);
			// the PDF summary opens as a new document, named after the summarized one (made off the main thread)
			var pdfSummary = new global::PlatformCommon.PDFSummaryViewModel(doc) { CurrentPageCount = 2, CurrentPageIndex = 0 };
			Launched.OnMain(() => new global::Mac.Common.PDFSummaryDialog("PDF", pdfSummary).OkPressed());
			for (int i = 0; i < 100 && !pdfSummary.Finished; i++)
				System.Threading.Thread.Sleep(100);
			var summary = Launched.OnMain(() => Mirilix.Framework.Redline.Core.Documents.FirstOrDefault(d => d.FullFileName == Path.GetFileNameWithoutExtension(doc.FullFileName) + "_Summary.pdf"));
			Assert.NotEmpty(summary.Pages);
			// the summary published (the Save button's arrow, behind its registration call) Compressed is smaller than
			// Uncompressed; both open with its pages
			var saver = new Mirilix.Core.Application.PDFSaver(Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetSaveOpenUtilities(), Launched.Core.IsRegistered, APreferences.Keg.DocumentSaveMode);
			string compressed = Path.Combine(Launched.Files, "summary-compressed.pdf"), plain = Path.Combine(Launched.Files, "summary-plain.pdf");
			AppKit.NSApplication.QueueAnswers(compressed);
			Assert.True(Launched.OnMain(() => saver.PublishAs(summary, true)));
			AppKit.NSApplication.QueueAnswers(plain);
			Assert.True(Launched.OnMain(() => saver.PublishAs(summary, false)));
			Assert.True(new FileInfo(compressed).Length < new FileInfo(plain).Length);
			foreach (string file in new[] { compressed, plain })
				Assert.Equal(summary.Pages.Count, new Documents(null).Open(file, true, out _).Pages.Count);
			Close(summary);

			// comments out to FDF and into another document, as Import/Export Markups do past their registration
			// check; its second page stays empty; a missing file is reported
			string fdf = Path.Combine(Launched.Files, "comments.fdf");
			Assert.True(Launched.OnMain(() => doc.Annotations.ExportComments(fdf, false, false)));
			var other = OpenNew("summary-into", 2);
			Launched.OnMain(() => other.Annotations.ImportComments(fdf, false, false, null));
			var imported = Assert.Single(other.Pages[0].Annotations);
			Assert.Equal("check the wall", imported.Contents);
			Assert.Equal(doc.Pages[0].Annotations[0].Rect, imported.Rect);
			Assert.Empty(other.Pages[1].Annotations);
			AssertListed(1);

			string reported = null;
			Mirilix.PDF.HandlerDocumentString onError = (d, s) => reported = s;
			Launched.OnMain(() => Mirilix.Framework.Redline.Core.Documents.OnDocError += onError);
			Assert.False(Launched.OnMain(() => other.Annotations.ImportComments(Path.Combine(Launched.Files, "missing.bax"), false, false, null)));
			Assert.Contains("missing.bax", reported);
			// so is an XML file that is not a comments file (the XML summary), which imports nothing
			reported = null;
			Assert.False(Launched.OnMain(() => other.Annotations.ImportComments(Path.Combine(Launched.Files, "summary.xml"), false, false, null)));
			Launched.OnMain(() => Mirilix.Framework.Redline.Core.Documents.OnDocError -= onError);
			Assert.Equal("Not a markup XML file.", reported);
			Assert.Same(imported, Assert.Single(other.Pages[0].Annotations));
			Close(other);
			Close(doc);
		}
	
		internal static System.Collections.Generic.IEnumerable<AppKit.NSView> Descendants(AppKit.NSView pView) =>
			pView.Subviews.SelectMany(v => Descendants(v).Prepend(v));

		[Fact]
		public void PropertiesToolbarFollowsTheSelectionAndSetsTheColour()
		{
			var doc = OpenNew("toolbar", 2);
			Run("Markup.Rectangle");
			Drag(new BBPointF(100, 100), new BBPointF(220, 200));
			var square = Assert.Single(doc.Pages[0].Annotations);
			// selecting a markup leaves its colour as it was and records no undo step
			var navy = BBColor.FromArgb(255, 0, 0, 128);
			Launched.OnMain(() => { Launched.Core.ActiveDocumentContext.ActiveAnnotation = null; square.Color = navy; });
			int steps = Launched.OnMain(() => Launched.Core.Undo.GetUndoItems(doc).Count);
			Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActiveAnnotation = square);
			Assert.Equal(navy, square.Color);
			Assert.Equal(steps, Launched.OnMain(() => Launched.Core.Undo.GetUndoItems(doc).Count));
			// nor does selecting it with another of another colour (Edit > Select All): each keeps its own
			Run("Markup.Rectangle");
			Drag(new BBPointF(300, 400), new BBPointF(400, 500));
			var other = doc.Pages[0].Annotations.Last();
			var red = other.Color;
			steps = Launched.OnMain(() => Launched.Core.Undo.GetUndoItems(doc).Count);
			Assert.True(Launched.Menu("Edit > Select All"));
			Assert.Equal((navy, red), (square.Color, other.Color));
			Assert.Equal(steps, Launched.OnMain(() => Launched.Core.Undo.GetUndoItems(doc).Count));
			Launched.OnMain(() => { Launched.Core.ActiveDocumentContext.ActiveAnnotation = null; Launched.Core.ActiveDocumentContext.ActiveAnnotation = square; });
			// the Properties tab opened now shows the selected markup's appearance
			Assert.True(Launched.Menu("View > Tabs > Properties"));
			var host = Launched.OnMain(() => ((global::Mac.Common.Dock.Properties.PropertiesTab)Mirilix.Framework.Redline.Core.DockTabs["Properties"]).PanelHost);
			var appearance = Launched.OnMain(() => host.TopLevelNodes.Select(n => n.Child).OfType<global::Mac.Common.Dock.Properties.AnnotationRectanglePanelNode>().Single());
			Assert.Equal(navy, ((global::Platform.Common.Dock.Properties.AppearancePropertiesViewModel)appearance.ViewModel).Color);
			// and lists its rows, each section and its panel; the Subject row shows the rectangle's and takes what is typed over it
			Assert.Equal(8, Launched.OnMain(() => (int)host.RowCount));
			Launched.OnMain(() => Assert.Equal((int)host.RowsInRect(host.VisibleRect()).Length, Enumerable.Range(0, (int)host.RowCount).Count(i => host.GetView(0, i, false) != null)));
			Launched.OnMain(() =>
			{
				var subject = Descendants(host).OfType<global::Mac.Common.Dock.Properties.PanelTextFieldControl>().Single(c => c.PropertyInfo.Name == "Subject").Field;
				Assert.Equal("Rectangle", subject.StringValue);
				// clicked into where it is drawn and typed, a slip mended with Backspace, then Return
				Jobs.KeyboardShortcutJobTests.ClickIn(subject);
				Jobs.KeyboardShortcutJobTests.Type(new string('\b', 9) + "Wak\bll\r");
			});
			Assert.Equal("Wall", ((AnnotationMarkup)square).Subject);
			// typed back to what it showed at first, it is the rectangle's again
			Launched.OnMain(() =>
			{
				var subject = Descendants(host).OfType<global::Mac.Common.Dock.Properties.PanelTextFieldControl>().Single(c => c.PropertyInfo.Name == "Subject").Field;
				Jobs.KeyboardShortcutJobTests.ClickIn(subject);
				Jobs.KeyboardShortcutJobTests.Type(new string('\b', 4) + "Rectangle\r");
			});
			Assert.Equal("Rectangle", ((AnnotationMarkup)square).Subject);
			// the Line Width field, brought into view by the wheel over the panel, clicked and typed into
			Launched.OnMain(() =>
			{
				var width = Descendants(Descendants(host).OfType<global::Mac.Common.Dock.Properties.PanelNumericUpDownControl>().Single(c => c.PropertyInfo.Name == "LineWidth").ControlView).OfType<AppKit.NSTextField>().Single();
				Jobs.KeyboardShortcutJobTests.WheelTo(width, width.Bounds);
				Jobs.KeyboardShortcutJobTests.ClickIn(width);
				Jobs.KeyboardShortcutJobTests.Type("\b\b\b\b3\r");
			});
			Assert.Equal(3, square.BorderWidth);
			// the Comments box, clicked into, takes the keys typed (a slip taken out with Left and Delete); a click on the
			// page (the markup's edge) ends its edit and keeps them
			var comments = Launched.OnMain(() => Descendants(host).OfType<global::Mac.Common.Dock.Properties.PanelTextFieldControl>().Single(c => c.MultiLineText != null).MultiLineText);
			Launched.OnMain(() => { Jobs.KeyboardShortcutJobTests.Click(comments); Jobs.KeyboardShortcutJobTests.Type("Wxet\uF702\uF702\uF702\uF728"); });
			Launched.OnMain(() => Jobs.Canvas.ClickView(100, 150));
			Assert.Equal("Wet", square.Contents);
			// the toolbar of the window the document shows in
			var toolbar = Launched.OnMain(() => Descendants(((global::Mac.Common.Windows.View.DocumentCanvas)Launched.Core.ActiveDocumentContext.DocumentCanvas).View.Window.ContentView)
				.OfType<global::Mac.Common.DynamicPropertiesToolbarView>().Single());
			var picker = Launched.OnMain(() => Descendants(toolbar).OfType<ElriLio.UIControls.BBStyledColorPickerButton>().First());
			var blue = Launched.OnMain(() => picker.ItemsSource.First(c => c.BlueComponent > 0.5 && c.RedComponent < 0.5));
			Launched.OnMain(() => Jobs.BookmarkJobTests.PickColour(picker, c => c == blue));
			Assert.Equal(BBColor.FromArgb(255, (int)(blue.RedComponent * 255), (int)(blue.GreenComponent * 255), (int)(blue.BlueComponent * 255)), square.Color);

			Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActiveAnnotation = null);
			Assert.Empty(Launched.OnMain(() => Descendants(toolbar).OfType<ElriLio.UIControls.BBStyledColorPickerButton>().ToList()));
			// selected again, in the Properties tab the line colour's popover: its "no colour" tile (first of the last row,
			// at 20, 130) is not for a line and leaves the colour as it was
			var colour = square.Color;
			Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActiveAnnotation = square);
			Launched.OnMain(() =>
			{
				var line = Descendants(((global::Mac.Common.Dock.Properties.PropertiesTab)Mirilix.Framework.Redline.Core.DockTabs["Properties"]).PanelHost)
					.OfType<global::Mac.Common.Dock.Properties.PanelColorControl>().Single(c => c.PropertyInfo.Name == "Color");
				Descendants(line).OfType<global::Mac.Common.Dock.Properties.ColorPickerButton>().Single().PerformClick(null);
				var tiles = ((global::Mac.Common.Controls.BBColorPopover)typeof(global::Mac.Common.Dock.Properties.PanelColorControl)
					.GetField("m_oColorPopover", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(line)).ColorController.ColorView;
				var at = tiles.ConvertPointToView(new CoreGraphics.CGPoint(28, 138), null);
				tiles.MouseUp(AppKit.NSEvent.MouseEvent(AppKit.NSEventType.LeftMouseUp, at, 0, 0, 0, null, 0, 1, 1));
			});
			Assert.Equal(colour, square.Color);
			Close(doc);
		}

		[Fact]
		public void HatchSetImportedOverOneOfItsNameIsKeptOnStopAndWrittenBesideOnKeepBoth()
		{
			// the hatch list's Import…: the file picked, then the overwrite question answered Stop, then Keep Both
			Launched.Start();
			string name = "Hatch-" + Guid.NewGuid().ToString("N"), file = Path.Combine(Launched.Files, name + ".bhx");
			string kept = Path.Combine(SelleTro.Redline.PreferenceCan.PREFERENCE_LOCATION_PATH, name + ".bhx");
			File.WriteAllText(kept, "<ValviDorHatchSet/>");
			File.WriteAllText(file, "<ValviDorHatchSet></ValviDorHatchSet>");
			foreach (var answer in new[] { Mirilix.Apple.Resources.Resources.StrStop, Mirilix.Apple.Resources.Resources.KeepBothFilesButton })
			{
				AppKit.NSApplication.QueueAnswers(file, answer);
				Launched.OnMain(() => Launched.Core.HatchSetManager.Importer.PromptForImport(null, null));
			}
			Assert.Equal("<ValviDorHatchSet/>", File.ReadAllText(kept));
			Assert.Equal(File.ReadAllText(file), File.ReadAllText(Path.Combine(Path.GetDirectoryName(kept), name + "(1).bhx")));
		}

		/// <summary>The properties toolbar of the window the document shows in.</summary>
		internal static global::Mac.Common.DynamicPropertiesToolbarView Toolbar() => Descendants(((global::Mac.Common.Windows.View.DocumentCanvas)Launched.Core.ActiveDocumentContext.DocumentCanvas).View.Window.ContentView)
			.OfType<global::Mac.Common.DynamicPropertiesToolbarView>().Single();

		/// <summary>Clicks the flyout button (the toolbar's first, the subject and layer's or the selection's, unless given) at
		/// its place and gives back the popover it shows.</summary>
		internal static AppKit.NSPopover Flyout(AppKit.NSView pButton = null) => Launched.OnMain(() =>
		{
			AppKit.NSPopover shown = null;
			var observer = Foundation.NSNotificationCenter.DefaultCenter.AddObserver(AppKit.NSPopover.DidShowNotification, n => shown = (AppKit.NSPopover)n.Object);
			Jobs.KeyboardShortcutJobTests.ClickIn(pButton ?? Descendants(Toolbar()).OfType<global::Mac.Common.InvertibleIconButton>().First());
			Foundation.NSNotificationCenter.DefaultCenter.RemoveObserver(observer);
			return shown;
		});

		[Fact]
		public void ToolbarFlyoutOpenedAndClosedLeavesTheDocumentAsItWas()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WritePlanPdf("flyout-" + Guid.NewGuid().ToString("N") + ".pdf"));
			Run("Markup.Rectangle");
			Drag(new BBPointF(100, 100), new BBPointF(220, 200));
			Launched.OnMain(() => { Launched.Core.InputManager.SetCurrentInteraction("MeasureLength"); Jobs.Canvas.Click(300, 100); Jobs.Canvas.Click(450, 100); Launched.Core.InputManager.SetDefaultInteraction(); });
			Launched.OnMain(() => doc.Save());
			int steps = Launched.OnMain(() => Launched.Core.Undo.GetUndoItems(doc).Count);
			// the rectangle clicked, its subject and layer flyout opened and closed by a click on the page, twice; the length
			// clicked, its label flyout and its caption flyout (the toolbar's last button, at its far end) the same: nothing changed
			var page = Launched.OnMain(() => ((global::Mac.Common.Windows.View.DocumentCanvas)Launched.Core.ActiveDocumentContext.DocumentCanvas).DocumentCanvasView);
			foreach (var (x, y, last) in new[] { (160f, 150f, false), (160f, 150f, false), (375f, 100f, false), (375f, 100f, true) })
			{
				Launched.OnMain(() => { Launched.Core.ActiveDocumentContext.ActiveAnnotation = null; Jobs.Canvas.Click(x, y); });
				Assert.NotNull(Flyout(last ? Launched.OnMain(() => Descendants(Toolbar()).OfType<global::Mac.Common.InvertibleIconButton>().Last()) : null));
				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(page));
			}
			Assert.Equal(steps, Launched.OnMain(() => Launched.Core.Undo.GetUndoItems(doc).Count));
			Assert.False(Launched.OnMain(() => doc.IsDirty));
			Close(doc);
		}

		[Fact]
		public void TwoMarkupsSelectedShowTheMultiSelectFlyout()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WritePlanPdf("multi-" + Guid.NewGuid().ToString("N") + ".pdf"));
			Run("Markup.Rectangle");
			Drag(new BBPointF(100, 100), new BBPointF(220, 200));
			Run("Markup.Ellipse");
			Drag(new BBPointF(300, 300), new BBPointF(400, 380));
			Assert.True(Launched.Menu("Edit > Select All"));
			// the toolbar's selection button clicked at its place: its flyout counts the two markups selected
			var popover = Flyout();
			var view = Launched.OnMain(() => popover.ContentViewController.View);
			Assert.IsType<global::Mac.Common.UI.DynamicPropertiesToolbar.Controls.MultiSelect.MultiSelectInfoView>(view);
			Assert.Contains("2", Launched.OnMain(() => Descendants(view).OfType<ElriLio.UIControls.BBStyledTextLabel>().Select(l => l.StringValue).ToList()));
			Close(doc);
		}

		/// <summary>In the Properties tab, the Comments row clicked at its place, Cmd-A and the keys typed, then the Subject row clicked.</summary>
		internal static void TypeComments(string pKeys)
		{
			var rows = Launched.OnMain(() => Descendants(((global::Mac.Common.Dock.Properties.PropertiesTab)Mirilix.Framework.Redline.Core.DockTabs["Properties"]).PanelHost)
				.OfType<global::Mac.Common.Dock.Properties.PanelTextFieldControl>().ToList());
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(rows.Single(c => c.MultiLineText != null).MultiLineText));
			Jobs.KeyboardShortcutJobTests.Press("a", 0, AppKit.NSEventModifierMask.CommandKeyMask);
			Launched.OnMain(() => { Jobs.KeyboardShortcutJobTests.Type(pKeys); Jobs.KeyboardShortcutJobTests.ClickIn(rows.Single(c => c.PropertyInfo.Name == "Subject").Field); });
		}

		[Fact]
		public void TextBoxFontSizeAndBoldSetOnTheToolbar()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WritePlanPdf("fontsize-" + Guid.NewGuid().ToString("N") + ".pdf"));
			Run("Markup.TextBox");
			Drag(new BBPointF(100, 300), new BBPointF(300, 340));
			var box = Assert.IsAssignableFrom<AnnotationFreeText>(Assert.Single(doc.Pages[0].Annotations));
			Launched.OnMain(() => { Jobs.KeyboardShortcutJobTests.Type("Wall"); Jobs.Canvas.Click(400, 100); Jobs.Canvas.Click(200, 320); });
			Func<AnnotationFreeText, (float, bool)> font = pBox => Launched.OnMain(() =>
			{
				var text = Assert.Single(pBox.RichText.GetElementsInRange(0, pBox.Contents.Length));
				return (text.FontSize, text.FontStyle.HasFlag(Mirilix.PDF.Fonts.Type1.Standard14.Standard14.FontStyleEnu.Bold));
			});
			Assert.Equal((12f, false), font(box));
			// the toolbar's font size list shows 12; 18 picked from it, clicked at its place; Bold clicked in its Style flyout
			var size = Launched.OnMain(() => Descendants(Toolbar()).OfType<global::Mac.Common.UI.DynamicPropertiesToolbar.Controls.Fonts.FontSizeDropdownButton>().Single());
			Assert.Equal("12", Launched.OnMain(() => size.Title));
			AppKit.NSApplication.QueueAnswers("18");
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(size));
			Assert.Equal((18f, false), font(box));
			var style = Flyout(Launched.OnMain(() => Descendants(Toolbar()).OfType<ElriLio.UIControls.BBStyledButton>().Single(b => b.Title == Mirilix.Core.Localization.CoreLocBind.Strings.StrStyle)));
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(Descendants(style.ContentViewController.View).OfType<global::Mac.Common.InvertibleIconButton>().First()));
			Assert.Equal((18f, true), font(box));
			// the cloud (its icon the count circle) picked from the shape list clicked at its place, and shown in the Properties tab
			AppKit.NSApplication.QueueAnswers("count-circle-light");
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(Descendants(Toolbar()).OfType<global::Mac.Common.UI.DynamicPropertiesToolbar.Controls.Shape.FreeTextShapeDropdownButton>().Single()));
			Assert.Equal(AnnotationFreeText.FreeTextShapeEnu.Cloud, box.Shape);
			Assert.True(Launched.Menu("View > Tabs > Properties"));
			Assert.Equal(2, Launched.OnMain(() => ((global::Mac.Common.Dock.Properties.PropertiesTab)Mirilix.Framework.Redline.Core.DockTabs["Properties"]).PanelHost.TopLevelNodes
				.Select(n => n.Child).OfType<global::Mac.Common.Dock.Properties.AppearancePropertiesPanelNode>().Select(n => n.ViewModel).OfType<global::Platform.Common.Dock.Properties.AppearancePropertiesViewModel>().Single().ThisModel.Shape.SelectedIndex));
			// undone, the shape, the bold and then the size are as they were; redone, as set
			Assert.True(Launched.Menu("Edit > Undo"));
			Assert.Equal(AnnotationFreeText.FreeTextShapeEnu.None, box.Shape);
			Assert.True(Launched.Menu("Edit > Undo"));
			Assert.Equal((18f, false), font(box));
			Assert.True(Launched.Menu("Edit > Undo"));
			Assert.Equal((12f, false), font(box));
			Assert.True(Launched.Menu("Edit > Redo") && Launched.Menu("Edit > Redo") && Launched.Menu("Edit > Redo"));
			// typed on after its text (double-clicked): the text typed keeps its font
			Launched.OnMain(() => { Jobs.Canvas.Click(200, 320, 2); Jobs.KeyboardShortcutJobTests.Type(" now"); Jobs.Canvas.Click(400, 100); });
			// saved (File > Save enabled) and read back with them
			Assert.True(Launched.OnMain(() => AppKit.NSApplication.SharedApplication.Validate(AppKit.NSApplication.SharedApplication.FindMenuItem("File > Save"))));
			Launched.OnMain(() => doc.Save());
			var read = (AnnotationFreeText)Assert.Single(new Documents(null).Open(doc.FullFileName, true, out _).Pages[0].Annotations);
			Assert.Equal(("Wall now", (18f, true), AnnotationFreeText.FreeTextShapeEnu.Cloud), (read.Contents, font(read), read.Shape));
			// clicked, its comment typed in the Properties tab ('Dor', Left, 'o', End: the page stays) is its text, in its font: shown,
			// opened in its editor, saved and read back
			Launched.OnMain(() => Jobs.Canvas.ClickAt(200, 320));
			TypeComments("Dor\uF702o\uF72B");
			Assert.Equal(("Door", "Door", (18f, true)), (box.Contents, box.RichText.GetFlatText(), font(box)));
			Launched.OnMain(() => Jobs.Canvas.Click(200, 320, 2));
			Assert.Equal("Door", Launched.OnMain(() => ((AppKit.NSTextView)((global::Mac.Common.Windows.View.DocumentCanvas)Launched.Core.ActiveDocumentContext.DocumentCanvas).View.Window.FirstResponder).Value));
			Launched.OnMain(() => { Jobs.Canvas.Click(400, 100); doc.Save(); });
			read = (AnnotationFreeText)Assert.Single(new Documents(null).Open(doc.FullFileName, true, out _).Pages[0].Annotations);
			Assert.Equal(("Door", "Door", (18f, true)), (read.Contents, read.RichText.GetFlatText(), font(read)));
			// in its editor (double-clicked), Cmd-A and 'Gate' typed: the text typed keeps its font, saved and read back
			Launched.OnMain(() => Jobs.Canvas.Click(200, 320, 2));
			Jobs.KeyboardShortcutJobTests.Press("a", 0, AppKit.NSEventModifierMask.CommandKeyMask);
			Launched.OnMain(() => { Jobs.KeyboardShortcutJobTests.Type("Gate"); Jobs.Canvas.Click(400, 100); doc.Save(); });
			read = (AnnotationFreeText)Assert.Single(new Documents(null).Open(doc.FullFileName, true, out _).Pages[0].Annotations);
			Assert.Equal(("Gate", (18f, true)), (box.RichText.GetFlatText(), font(box)));
			Assert.Equal(("Gate", "Gate", (18f, true)), (read.Contents, read.RichText.GetFlatText(), font(read)));
			// an empty box drawn and clicked: 24 picked from its size list is the text's then typed into it, shown when it is clicked
			Run("Markup.TextBox");
			Drag(new BBPointF(100, 500), new BBPointF(300, 540));
			AppKit.NSApplication.QueueAnswers("24");
			Launched.OnMain(() => { Jobs.Canvas.Click(400, 100); Jobs.Canvas.Click(200, 520); Jobs.KeyboardShortcutJobTests.ClickIn(Descendants(Toolbar()).OfType<global::Mac.Common.UI.DynamicPropertiesToolbar.Controls.Fonts.FontSizeDropdownButton>().Single()); });
			Launched.OnMain(() => { Jobs.Canvas.Click(200, 520, 2); Jobs.KeyboardShortcutJobTests.Type("Door"); Jobs.Canvas.Click(400, 100); Jobs.Canvas.Click(200, 520); });
			Assert.Equal(("Door", "24"), Launched.OnMain(() => (doc.Pages[0].Annotations[1].Contents, Descendants(Toolbar()).OfType<global::Mac.Common.UI.DynamicPropertiesToolbar.Controls.Fonts.FontSizeDropdownButton>().Single().Title)));
			Close(doc);
		}

		[Fact]
		public void MarkupsPlacedByTheirToolsShowTheirKindsFlyoutIconAndAreSavedSo()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WritePlanPdf("kinds-" + Guid.NewGuid().ToString("N") + ".pdf"));
			// a callout (its arrow's tip, then its box, its text typed at the default 12 pt), a cloud clicked corner by
			// corner and closed on its first, a dimension drawn
			Run("Markup.Callout");
			Launched.OnMain(() =>
			{
				Jobs.Canvas.Click(100, 500);
				Jobs.Canvas.Move(300, 400);
				Jobs.Canvas.Click(300, 400);
				// the keys go to the key window: the document's (after a relaunch in this process it may not be the key one)
				((global::Mac.Common.Windows.View.DocumentCanvas)Launched.Core.ActiveDocumentContext.DocumentCanvas).View.Window.MakeKeyAndOrderFront(null);
				Jobs.KeyboardShortcutJobTests.Type("Door");
				Jobs.Canvas.Click(500, 100);
			});
			// two steps: undone, its text, then the callout (no other step between); redone, both
			Assert.True(Launched.Menu("Edit > Undo") && Launched.Menu("Edit > Undo"));
			Assert.Empty(doc.Pages[0].Annotations);
			Assert.True(Launched.Menu("Edit > Redo") && Launched.Menu("Edit > Redo"));
			Assert.Equal("Door", Assert.Single(doc.Pages[0].Annotations).Contents);
			Run("Markup.Cloud");
			Launched.OnMain(() => { foreach (var (x, y) in new[] { (100, 100), (200, 100), (200, 200), (100, 200), (100, 100) }) Jobs.Canvas.Click(x, y); });
			Run("Markup.Dimension");
			Drag(new BBPointF(300, 200), new BBPointF(450, 200));
			Launched.OnMain(() => Jobs.Canvas.Click(500, 100));
			// a line drawn, a highlighter's stroke, a typewriter's text typed where clicked
			Run("Markup.Line");
			Drag(new BBPointF(350, 300), new BBPointF(450, 380));
			Run("Markup.Highlight");
			Drag(new BBPointF(100, 300), new BBPointF(250, 300));
			Run("Markup.Typewriter");
			Launched.OnMain(() => { Jobs.Canvas.Click(450, 560); Jobs.KeyboardShortcutJobTests.Type("Wall"); Jobs.Canvas.Click(500, 100); });
			var typed = Assert.IsType<AnnotationFreeText>(doc.Pages[0].Annotations.Last()).Rect.CenterPoint;
			// each clicked: the toolbar's subject and layer button shows the picture of its kind
			var kinds = new[] { (300f, 400f, Kind.callout), (100f, 150f, Kind.cloud), (375f, 200f, Kind.dimension), (400f, 340f, Kind.line), (175f, 300f, Kind.highlight),
				(typed.X, typed.Y, Kind.typewriter) };
			foreach (var (x, y, kind) in kinds)
			{
				Launched.OnMain(() => { Launched.Core.ActiveDocumentContext.ActiveAnnotation = null; Jobs.Canvas.Click(x, y); });
				Assert.Same(Launched.OnMain(() => global::Mac.Common.UI.DynamicPropertiesToolbar.Controls.SubjectLayer.SubjectLayerFlyoutIconManager.GetFlyoutImage(kind)),
					Launched.OnMain(() => Descendants(Toolbar()).OfType<global::Mac.Common.InvertibleIconButton>().First().Icon));
				// the callout's font list shows its own font, Helvetica; Times picked from it (clicked at its place), Times when clicked again
				Func<string> font = () => Launched.OnMain(() => Descendants(Toolbar()).OfType<global::Mac.Common.BBRenderedFontDropdown>().Single().TitleOfSelectedItem);
				if (kind != Kind.callout)
					continue;
				Assert.Equal("Helvetica", font());
				AppKit.NSApplication.QueueAnswers("Times");
				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(Descendants(Toolbar()).OfType<global::Mac.Common.BBRenderedFontDropdown>().Single()));
				Launched.OnMain(() => { Launched.Core.ActiveDocumentContext.ActiveAnnotation = null; Jobs.Canvas.Click(x, y); });
				Assert.Equal("Times", font());
			}
			// saved and read back: each of its kind, the callout's text in Times at 12 pt
			Launched.OnMain(() => doc.Save());
			var read = new Documents(null).Open(doc.FullFileName, true, out _).Pages[0].Annotations;
			var callout = (AnnotationFreeText)read[0];
			Assert.Equal((AnnotationFreeText.FreeTextTypeEnu.Callout, AnnotationPolygon.PolygonTypeEnum.Cloud, AnnotationLine.LineTypeEnum.Line),
				(callout.FreeTextType, ((AnnotationPolygon)read[1]).PolygonType, ((AnnotationLine)read[2]).LineType));
			var text = Assert.Single(callout.RichText.GetElementsInRange(0, callout.Contents.Length));
			Assert.Equal((12f, "Times"), (text.FontSize, text.FontFamily));
			Close(doc);
		}

		[Fact]
		public void ArrowsLineEndWidthAndDashedStyleSetOnTheToolbar()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WritePlanPdf("arrow-" + Guid.NewGuid().ToString("N") + ".pdf"));
			Run("Markup.Arrow");
			Drag(new BBPointF(100, 100), new BBPointF(300, 200));
			var arrow = Assert.IsType<AnnotationLine>(Assert.Single(doc.Pages[0].Annotations));
			Launched.OnMain(() => { Launched.Core.ActiveDocumentContext.ActiveAnnotation = null; Jobs.Canvas.Click(200, 150); });
			var was = (arrow.LineEnd, arrow.BorderWidth);
			// Diamond picked from the line end list clicked at its place; the line width's upper arrow clicked at its place
			AppKit.NSApplication.QueueAnswers("Diamond");
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(Descendants(Toolbar()).OfType<global::Mac.Common.UI.DynamicPropertiesToolbar.Controls.LineStartEndStyle.LineEndingsView>().Single().LineEndStyleDropdown));
			Assert.Equal(Annotation.LineEndEnum.Diamond, arrow.LineEnd);
			Launched.OnMain(() =>
			{
				var up = Descendants(Toolbar()).OfType<global::Mac.Common.UI.DynamicPropertiesToolbar.Controls.NumericUpDown.NumericUpDownView>().Single(v => v.ToolTip == Mirilix.Core.Localization.CoreLocBind.Strings.StrLineWeight).Stepper;
				Jobs.KeyboardShortcutJobTests.ClickAt(up.Window, up.ConvertPointToView(new CoreGraphics.CGPoint(up.Bounds.Width / 2, up.Bounds.Height * 3 / 4), null));
			});
			Assert.Equal(was.BorderWidth + 0.5f, arrow.BorderWidth);
			// Dashed 2 picked from the line style list clicked at its place
			AppKit.NSApplication.QueueAnswers("Dashed 2");
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(Descendants(Toolbar()).OfType<global::Mac.Common.UI.DynamicPropertiesToolbar.Controls.LineStyle.LineStyleView>().Single().LineStyleDropdown));
			Assert.Equal((Annotation.BorderStyleEnu.Dashed, "3 3"), (arrow.BorderStyle, string.Join(" ", arrow.BorderPattern ?? new float[0])));
			// undone, the style, the width and then the line end are as they were; redone, as set
			Assert.True(Launched.Menu("Edit > Undo"));
			Assert.Equal((Annotation.BorderStyleEnu.Solid, true), (arrow.BorderStyle, arrow.BorderPattern == null));
			Assert.True(Launched.Menu("Edit > Undo") && Launched.Menu("Edit > Undo"));
			Assert.Equal(was, (arrow.LineEnd, arrow.BorderWidth));
			Assert.True(Launched.Menu("Edit > Redo") && Launched.Menu("Edit > Redo") && Launched.Menu("Edit > Redo"));
			// saved (File > Save enabled) and read back with them
			Assert.True(Launched.OnMain(() => AppKit.NSApplication.SharedApplication.Validate(AppKit.NSApplication.SharedApplication.FindMenuItem("File > Save"))));
			Launched.OnMain(() => doc.Save());
			var read = (AnnotationLine)Assert.Single(new Documents(null).Open(doc.FullFileName, true, out _).Pages[0].Annotations);
			Assert.Equal((Annotation.LineEndEnum.Diamond, was.BorderWidth + 0.5f, Annotation.BorderStyleEnu.Dashed, "3 3"),
				(read.LineEnd, read.BorderWidth, read.BorderStyle, string.Join(" ", read.BorderPattern ?? new float[0])));
			Close(doc);
		}

		[Fact]
		public void NoteIconPickedInThePropertiesToolbarIsTheNotesSavedAndUndone()
		{
			var doc = OpenNew("note-icon", 1);
			// a note placed by a click, then selected by a click on it
			Run("Markup.Note");
			Launched.OnMain(() => { Jobs.Canvas.Click(200, 300); Launched.Core.InputManager.SetDefaultInteraction(); Launched.Core.ActiveDocumentContext.ActiveAnnotation = null; Jobs.Canvas.ClickAt(205, 295); });
			var note = Assert.IsType<AnnotationText>(Assert.Single(doc.Pages[0].Annotations));
			Assert.Same(note, Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActiveAnnotation));
			var icon = note.Icon;
			// the Properties tab shows its icon, Note
			Assert.True(Launched.Menu("View > Tabs > Properties"));
			var iconList = Launched.OnMain(() => Descendants(Descendants(((global::Mac.Common.Dock.Properties.PropertiesTab)Mirilix.Framework.Redline.Core.DockTabs["Properties"]).PanelHost)
				.OfType<global::Mac.Common.Dock.Properties.PanelComboBoxControl>().Single(c => c.PropertyInfo.Name == "Icon")).OfType<AppKit.NSPopUpButton>().Single());
			Assert.Equal(("Note", "Note"), Launched.OnMain(() => (icon, iconList.TitleOfSelectedItem)));
			// the toolbar's icon dropdown clicked at its place, its star picked (an item shown by its picture)
			AppKit.NSApplication.QueueAnswers(Path.GetFileNameWithoutExtension(Launched.OnMain(() => global::Mac.Common.UI.DynamicPropertiesToolbar.Controls.Note.NoteIconDataSource
				.ConvertIconToImage(ValviDor.Model.Core.Enums.Annotations.NoteIconEnum.NIE_Star).GetImagePath())));
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(Jobs.MeasurementJobTests.InToolbar<global::Mac.Common.UI.DynamicPropertiesToolbar.Controls.Note.NoteIconDropdownButton>()));
			Assert.Equal("Star", note.Icon);
			// undone, the icon is as it was; redone, the star; saved and read back with it
			Assert.True(Launched.Menu("Edit > Undo"));
			Assert.Equal(icon, note.Icon);
			Assert.True(Launched.Menu("Edit > Redo"));
			// Key picked from the Properties tab's icon list clicked at its place; saved as /Name and read back with it
			AppKit.NSApplication.QueueAnswers("Key");
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(iconList));
			Assert.Equal("Key", note.Icon);
			// its comment typed in the Properties tab is kept when its popup is opened (a double-click) and closed (a click outside it)
			TypeComments("Doox\br");
			Launched.OnMain(() => { Jobs.Canvas.Click(205, 295, 2); Jobs.Canvas.ClickAt(400, 100); });
			Assert.Equal(("Door", "Door"), (note.Contents, note.RichText.GetFlatText()));
			Assert.True(Launched.OnMain(() => AppKit.NSApplication.SharedApplication.Validate(AppKit.NSApplication.SharedApplication.FindMenuItem("File > Save"))));
			Launched.OnMain(() => doc.Save());
			Assert.Contains("/Name /Key", File.ReadAllText(doc.FullFileName));
			Assert.Equal(("Key", "Door"), new Documents(null).Open(doc.FullFileName, true, out _).Pages[0].Annotations.Select(a => (a.Icon, a.Contents)).Single());
			Close(doc);
		}

		[Fact]
		public void PensInkMadeAHighlightersByTheToolbarsHighlightButtonIsSavedAndUndone()
		{
			var doc = OpenNew("pen-highlight", 1);
			// a pen's stroke drawn (kept when the tool is left), then selected by a click on it
			Run("Markup.Pen");
			Drag(new BBPointF(100, 300), new BBPointF(250, 300));
			Launched.OnMain(() => { Launched.Core.InputManager.SetDefaultInteraction(); Launched.Core.ActiveDocumentContext.ActiveAnnotation = null; Jobs.Canvas.ClickAt(175, 300); });
			var ink = Assert.IsType<AnnotationInk>(Assert.Single(doc.Pages[0].Annotations));
			Assert.Same(ink, Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActiveAnnotation));
			Assert.Equal(Mirilix.Core.Utilities.Graphics.BlendModeEnum.Normal, ink.BlendMode);
			// Highlight ticked in the Properties tab, clicked at its place, shows On on the toolbar's highlight button, and Lock ticked
			// there disables it, as after a click on the ink; both unticked, it is Off and enabled again
			global::Mac.Common.InvertibleIconButton Button(string pIcon) => Descendants(Toolbar())
				.OfType<global::Mac.Common.InvertibleIconButton>().Last(b => ((global::Mac.Common.ThemedIcon)b.Icon).DarkThemeIconPath == pIcon);
			var button = () => Button(Mirilix.MacCommon.Properties.ResourcesMac.IconHighlighter_Dark);
			void Tick(string pName) => Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(Descendants(Descendants(((global::Mac.Common.Dock.Properties.PropertiesTab)Mirilix.Framework.Redline.Core.DockTabs["Properties"]).PanelHost)
				.OfType<global::Mac.Common.Dock.Properties.PanelCheckBoxControl>().Single(c => c.PropertyInfo.Name == pName)).OfType<AppKit.NSButton>().Single()));
			// first a typewriter's text typed and clicked, the Properties tab showing its panel (of the plain appearance model): then the
			// ink clicked shows the pen's own panel, with Highlight
			Run("Markup.Typewriter");
			Launched.OnMain(() => { Jobs.Canvas.Click(450, 560); Jobs.KeyboardShortcutJobTests.Type("Wall"); Jobs.Canvas.Click(500, 100); Launched.Core.InputManager.SetDefaultInteraction(); });
			var typed = doc.Pages[0].Annotations.Last().Rect.CenterPoint;
			Launched.OnMain(() => Jobs.Canvas.ClickAt(typed.X, typed.Y));
			Assert.True(Launched.Menu("View > Tabs > Properties"));
			Launched.OnMain(() => Jobs.Canvas.ClickAt(175, 300));
			Assert.Same(ink, Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActiveAnnotation));
			Tick("Highlight");
			Assert.Equal((Mirilix.Core.Utilities.Graphics.BlendModeEnum.Multiply, AppKit.NSCellStateValue.On, true), Launched.OnMain(() => (ink.BlendMode, button().State, button().Enabled)));
			Tick("Lock");
			Assert.Equal((true, false), Launched.OnMain(() => (ink.Locked, button().Enabled)));
			Tick("Lock");
			Tick("Highlight");
			Assert.Equal((Mirilix.Core.Utilities.Graphics.BlendModeEnum.Normal, AppKit.NSCellStateValue.Off, true), Launched.OnMain(() => (ink.BlendMode, button().State, button().Enabled)));
			// the toolbar's highlight button clicked at its place makes it blend as a highlighter's
			void ClickButton(string pIcon) => Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(Button(pIcon)));
			ClickButton(Mirilix.MacCommon.Properties.ResourcesMac.IconHighlighter_Dark);
			Assert.Equal(Mirilix.Core.Utilities.Graphics.BlendModeEnum.Multiply, ink.BlendMode);
			// undone, as it was; redone, saved and read back as a highlighter's
			Assert.True(Launched.Menu("Edit > Undo"));
			Assert.Equal(Mirilix.Core.Utilities.Graphics.BlendModeEnum.Normal, ink.BlendMode);
			Assert.True(Launched.Menu("Edit > Redo"));
			Assert.True(Launched.OnMain(() => AppKit.NSApplication.SharedApplication.Validate(AppKit.NSApplication.SharedApplication.FindMenuItem("File > Save"))));
			Launched.OnMain(() => doc.Save());
			Assert.Equal(Mirilix.Core.Utilities.Graphics.BlendModeEnum.Multiply, new Documents(null).Open(doc.FullFileName, true, out _).Pages[0].Annotations.OfType<AnnotationInk>().Single().BlendMode);
			// a text box typed into and selected: its Auto Size button, made as the highlight button is, clicked at its place
			// sizes its text to the box
			Run("Markup.TextBox");
			Drag(new BBPointF(300, 500), new BBPointF(450, 540));
			Launched.OnMain(() => { Jobs.KeyboardShortcutJobTests.Type("Door"); Jobs.Canvas.Click(500, 100); Launched.Core.InputManager.SetDefaultInteraction(); Jobs.Canvas.ClickAt(375, 520); });
			var box = Assert.IsType<AnnotationFreeText>(Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActiveAnnotation));
			ClickButton(Mirilix.MacCommon.Properties.ResourcesMac.IconAutoSizeText_Dark);
			Assert.True(box.RichText.AutoFontSize);
			// undone, off; redone, on; saved, reopened and the box clicked: its Auto Size button shows On
			Assert.True(Launched.Menu("Edit > Undo"));
			Assert.False(box.RichText.AutoFontSize);
			Assert.True(Launched.Menu("Edit > Redo"));
			Assert.True(box.RichText.AutoFontSize);
			Assert.True(Launched.OnMain(() => AppKit.NSApplication.SharedApplication.Validate(AppKit.NSApplication.SharedApplication.FindMenuItem("File > Save"))));
			Launched.OnMain(() => doc.Save());
			Close(doc);
			doc = Launched.Open(doc.FullFileName);
			Launched.OnMain(() => Jobs.Canvas.ClickAt(375, 520));
			Assert.True(Assert.IsType<AnnotationFreeText>(Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActiveAnnotation)).RichText.AutoFontSize);
			Assert.Equal(AppKit.NSCellStateValue.On, Launched.OnMain(() => Button(Mirilix.MacCommon.Properties.ResourcesMac.IconAutoSizeText_Dark).State));
			// so on an empty text box drawn and clicked: undone, off; redone, saved and read back on
			Run("Markup.TextBox");
			Drag(new BBPointF(100, 500), new BBPointF(250, 540));
			Launched.OnMain(() => { Jobs.Canvas.Click(500, 100); Launched.Core.InputManager.SetDefaultInteraction(); Jobs.Canvas.ClickAt(175, 520); });
			var empty = Assert.IsType<AnnotationFreeText>(Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActiveAnnotation));
			ClickButton(Mirilix.MacCommon.Properties.ResourcesMac.IconAutoSizeText_Dark);
			Assert.True(Launched.Menu("Edit > Undo"));
			Assert.False(empty.RichText.AutoFontSize);
			Assert.True(Launched.Menu("Edit > Redo"));
			Launched.OnMain(() => doc.Save());
			Assert.True(new Documents(null).Open(doc.FullFileName, true, out _).Pages[0].Annotations.OfType<AnnotationFreeText>().Single(a => string.IsNullOrEmpty(a.Contents)).RichText.AutoFontSize);
			Close(doc);
		}

		[Fact]
		public void SubjectTypedInTheToolbarsFlyoutIsTheMarkupsAndSaved()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WritePlanPdf("subject-" + Guid.NewGuid().ToString("N") + ".pdf"));
			try
			{
				// the layers "Walls" and "Doors" added in the Layers panel; two rectangles drawn, the first selected by a click on it
				var tab = Launched.OnMain(() => (global::Mac.Common.LayersTab)Mirilix.Framework.Redline.Core.DockTabs["Layers"]);
				var add = (global::Mac.Common.ToolStrip.ToolStripButton)typeof(global::Mac.Common.LayersTab).GetField("_addButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(tab);
				foreach (string name in new[] { "Walls", "Doors" })
				{
					AppKit.NSApplication.QueueModalAnswer(w => { Jobs.KeyboardShortcutJobTests.ClickIn(((global::Mac.Common.TextInputDialog)w).InputTextField); Jobs.KeyboardShortcutJobTests.Type(name + "\r"); });
					Launched.OnMain(() => add.ClickHandler(add, EventArgs.Empty));
				}
				Run("Markup.Rectangle");
				Drag(new BBPointF(100, 100), new BBPointF(220, 200));
				Run("Markup.Rectangle");
				Drag(new BBPointF(300, 300), new BBPointF(400, 380));
				var squares = doc.Pages[0].Annotations.Cast<AnnotationSquare>().ToList();
				Launched.OnMain(() => { Launched.Core.ActiveDocumentContext.ActiveAnnotation = null; Jobs.Canvas.Click(160, 150); });
				Assert.Same(squares[0], Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActiveAnnotation));
				// the toolbar's subject and layer button clicked at its place: its popover shows the selected rectangle's subject
				var popover = Flyout();
				var field = Launched.OnMain(() => Descendants(popover.ContentViewController.View).OfType<ElriLio.UIControls.BBStyledTextField>().Single());
				Assert.Equal("Rectangle", Launched.OnMain(() => field.StringValue));
				// clicked into and a new subject typed over it (a slip mended with Backspace), then Return
				Launched.OnMain(() => { Jobs.KeyboardShortcutJobTests.ClickIn(field); Jobs.KeyboardShortcutJobTests.Type(new string('\b', 9) + "Doorx\b\r"); });
				Assert.Equal("Door", squares[0].Subject);
				// "Doors" picked from the layer list clicked at its place puts the markup on that layer
				void PickLayer(string pItem)
				{
					AppKit.NSApplication.QueueAnswers(pItem);
					Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(Descendants(popover.ContentViewController.View).OfType<global::Mac.Common.UI.DynamicPropertiesToolbar.Controls.SubjectLayer.LayersDropdownButton>().Single()));
				}
				PickLayer("Doors");
				Assert.Equal("Doors", squares[0].OptionalContentGroup?.Name);
				// a click on the page closes the popover; the document's window takes the keys again
				var page = Launched.OnMain(() => ((global::Mac.Common.Windows.View.DocumentCanvas)Launched.Core.ActiveDocumentContext.DocumentCanvas).DocumentCanvasView);
				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(page));
				Assert.False(Launched.OnMain(() => popover.Shown));
				Assert.True(Launched.OnMain(() => page.Window.IsKeyWindow));
				// undone, the layer and then the subject are as they were; redone, as chosen
				Assert.True(Launched.Menu("Edit > Undo"));
				Assert.Null(squares[0].OptionalContentGroup);
				Assert.True(Launched.Menu("Edit > Undo"));
				Assert.Equal("Rectangle", squares[0].Subject);
				Assert.True(Launched.Menu("Edit > Redo") && Launched.Menu("Edit > Redo"));
				Assert.Equal(("Door", "Doors"), (squares[0].Subject, squares[0].OptionalContentGroup?.Name));
				// the second rectangle selected: the flyout shows its subject (closed with Escape, which gives the keys back, and
				// opened again), and what is typed there is its own, one undo step
				Launched.OnMain(() => { Launched.Core.ActiveDocumentContext.ActiveAnnotation = null; Jobs.Canvas.Click(350, 340); });
				popover = Flyout();
				Jobs.KeyboardShortcutJobTests.Press("\u001b", 53);
				Assert.True(Launched.OnMain(() => !popover.Shown && page.Window.IsKeyWindow));
				popover = Flyout();
				field = Launched.OnMain(() => Descendants(popover.ContentViewController.View).OfType<ElriLio.UIControls.BBStyledTextField>().Single());
				Assert.Equal("Rectangle", Launched.OnMain(() => field.StringValue));
				int steps = Launched.OnMain(() => Launched.Core.Undo.GetUndoItems(doc).Count);
				Launched.OnMain(() => { Jobs.KeyboardShortcutJobTests.ClickIn(field); Jobs.KeyboardShortcutJobTests.Type(new string('\b', 9) + "Window\r"); });
				Assert.Equal(steps + 1, Launched.OnMain(() => Launched.Core.Undo.GetUndoItems(doc).Count));
				// its layer list's new-layer item, picked, makes the layer named in its dialog, "Glass", which holds the rectangle
				AppKit.NSApplication.QueueModalAnswer(w => Jobs.KeyboardShortcutJobTests.Type("Glass\r"));
				PickLayer(Mirilix.Core.Localization.CoreLocBind.Strings.StrCreateNewLayer);
				Assert.Equal("Glass", squares[1].OptionalContentGroup?.Name);
				// the list, still shown, has it picked
				Assert.Equal("Glass", Launched.OnMain(() => Descendants(popover.ContentViewController.View).OfType<global::Mac.Common.UI.DynamicPropertiesToolbar.Controls.SubjectLayer.LayersDropdownButton>().Single().TitleOfSelectedItem));
				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(page));
				// saved (File > Save enabled) and read back with them
				Assert.True(Launched.OnMain(() => AppKit.NSApplication.SharedApplication.Validate(AppKit.NSApplication.SharedApplication.FindMenuItem("File > Save"))));
				Launched.OnMain(() => doc.Save());
				var read = new Documents(null).Open(doc.FullFileName, true, out _).Pages[0].Annotations;
				Assert.Equal(new[] { ("Door", "Doors"), ("Window", "Glass") }, read.Select(a => (a.Subject, a.OptionalContentGroup?.Name)));
			}
			finally
			{
				Close(doc);
			}
		}
	}
}
