using System;
using System.IO;
using System.Linq;
using AppKit;
using Mac.Common;
using Mirilix.Foundation.Core.FileAccess;
using Mirilix.Framework.User;
using ValviDor.Tests.Launch;
using Xunit;

namespace ValviDor.Tests.Jobs
{
	[Collection("Launched")]
	public class OpenAndViewTests
	{
		static void Run(string pKey) => Launched.OnMain(() => Launched.Core.FeatureManager[pKey].Execute(null, EventArgs.Empty));

		static int Page => Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActivePageIndex);

		static string Active => Launched.OnMain(() => Path.GetFileName(Launched.Core.ActiveDocument?.FullFileName));

		static int Count => Launched.OnMain(() => Mirilix.Framework.Redline.Core.Documents.Count());

		[Fact]
		public void OpenSwitchNavigateZoomAndClose()
		{
			Launched.Start();
			string log = Mirilix.PDF.Util.PDFUtil.Report.OpenLogFilePath;
			long logged = new FileInfo(log).Length;
			string five = Launched.WritePdf("view-five.pdf", 5);
			string two = Launched.WritePdf("view-two.pdf", (612, 792, 0), (792, 612, 90));
			int before = Count;

			Assert.Equal(5, Launched.Open(five).DocCatalog.Pages.Count);
			NSApplication.QueueAnswers(two);
			Assert.True(Launched.Menu("File > Open"));
			Assert.Equal("view-two.pdf", Active);
			Assert.Equal(90, Launched.OnMain(() => Launched.Core.ActiveDocument.DocCatalog.Pages[1].Rotate));
			// a second open of the same file switches to its tab
			Launched.Open(five);
			Assert.Equal("view-five.pdf", Active);
			Assert.Equal(before + 2, Count);

			Run("View.PageLast");
			Assert.Equal(4, Page);
			Run("View.PagePrevious");
			Assert.Equal(3, Page);
			// Go To Page: 3 typed into its field, then Return, which presses OK, the default button (a dialog left open
			// is cancelled, so the page stays)
			NSApplication.QueueModalAnswer(w =>
			{
				KeyboardShortcutJobTests.Click(((GoToPageDialog)w).InputTextField);
				KeyboardShortcutJobTests.Type("3\r");
				if (w.IsVisible)
					((GoToPageDialog)w).CancelPressed();
			});
			Run("View.GoToPage");
			Assert.Equal(2, Page);
			Run("View.PageFirst");
			Run("View.PageNext");
			Assert.Equal(1, Page);

			Run("View.ActualSize");
			float scale = Launched.OnMain(() => Launched.Core.ActiveDocumentContext.Scale);
			Run("Zoom.In");
			Assert.Equal(scale * 1.333333f, Launched.OnMain(() => Launched.Core.ActiveDocumentContext.Scale), 3);
			// the navigation bar's Zoom button, clicked at its place, takes up the zoom tool
			Launched.OnMain(() => KeyboardShortcutJobTests.ClickIn(BookmarkJobTests.Find<global::Mac.Common.ToolStrip.ToolStripButton>(Launched.Core.ActiveViewManager.View.Window.ContentView, b => b.ButtonFeature?.Key == "Zoom")));
			Assert.Equal("ZoomRectangle", Launched.OnMain(() => Launched.Core.InputManager.CurrentInteractionKey));
			Run("Select");

			// a close with the Markups list shown, which then lists the other document's markup, and one with the
			// File Access tab shown (that markup not saved)
			Assert.True(Launched.Menu("View > Tabs > Markups"));
			// (each closed with Cmd-W: the first after a click where its document tab, the second of three, is drawn)
			Launched.OnMain(() => { Canvas.Run("Markup.Rectangle"); Canvas.Drag(100, 100, 200, 200); });
			var three = Launched.Open(Launched.WritePdf("view-three.pdf", 1));
			Launched.OnMain(() =>
			{
				var tab = Launched.Core.ActiveViewManager.DocumentTabs.OfType<global::Mac.Common.Windows.View.PDFDocumentTab>().Single(t => t.Document.FileName.EndsWith("view-two.pdf"));
				KeyboardShortcutJobTests.ClickIn(tab);
			});
			Assert.Equal("view-two.pdf", Active);
			// Show in Finder, picked from the menu of a right-click on that tab, has its file shown
			NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrFeatureShowInFinder);
			Assert.Contains("Show in Finder " + Path.GetFullPath(two), Launched.Printed(() => Launched.OnMain(() =>
			{
				var tab = (NSView)Launched.Core.ActiveViewManager.ActiveTab;
				NSApplication.SharedApplication.SendEvent(NSEvent.MouseEvent(NSEventType.RightMouseDown, tab.ConvertPointToView(
					new CoreGraphics.CGPoint(tab.Bounds.Width / 2, tab.Bounds.Height / 2), null), 0, 0, tab.Window.WindowNumber, null, 0, 1, 1));
			})));
			KeyboardShortcutJobTests.Press("w", 13, NSEventModifierMask.CommandKeyMask);
			Canvas.Close(three);
			Assert.Equal(before + 1, Count);
			Assert.True(Launched.Menu("View > Tabs > File Access"));
			NSApplication.QueueModalAnswer(w => ((SaveChangesDialog)w).NoPressed());
			KeyboardShortcutJobTests.Press("w", 13, NSEventModifierMask.CommandKeyMask);
			Assert.Equal(before, Count);
			// nothing drawn on the way threw: the log keeps what the drawing code catches
			using (var read = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
			{
				read.BaseStream.Seek(logged, SeekOrigin.Begin);
				Assert.DoesNotContain("NullReferenceException", read.ReadToEnd());
			}

			// the Search tab: a click where its Case Sensitive option is drawn changes it
			Assert.True(Launched.Menu("View > Tabs > Search"));
			var search = Launched.OnMain(() => (SearchTab)Mirilix.Framework.Redline.Core.DockTabs[SearchTab.DOCK_TAB_KEY]);
			bool caseSensitive = Launched.OnMain(() => search.SearchManager.CaseSensitive);
			Launched.OnMain(() =>
			{
				var option = BookmarkJobTests.Find<SearchOptionsView>(search.View, v => true).CaseSensitive;
				KeyboardShortcutJobTests.ClickIn(option);
			});
			Assert.NotEqual(caseSensitive, Launched.OnMain(() => search.SearchManager.CaseSensitive));
			// on the plan, its field emptied and 'plan' typed key by key: a row for each line it is on, on pages 1 and 3; a
			// click on the second row goes to page 3
			Launched.Open(Launched.WritePlanPdf("view-plan.pdf"));
			using (var done = new System.Threading.ManualResetEventSlim(false))
			{
				global::PlatformCommon.Support.Search.SearchManager.SearchHandler completed = done.Set;
				Launched.OnMain(() =>
				{
					KeyboardShortcutJobTests.Click(search.SearchField);
					KeyboardShortcutJobTests.Type(new string('\b', search.SearchField.StringValue.Length) + "plan");
					search.SearchManager.OnSearchComplete += completed;
				});
				Assert.True(done.Wait(60000));
				Launched.OnMain(() => search.SearchManager.OnSearchComplete -= completed);
			}
			Assert.Equal(new[] { "Check the plan dimensions", "Revised plan issued" }, Launched.OnMain(() => Enumerable.Range(0, (int)search.ResultsTableView.RowCount)
				.Select(r => (search.ResultsTableView.GetView(0, r, true) as NSTextField)?.StringValue).ToArray()));
			Launched.OnMain(() => KeyboardShortcutJobTests.ClickIn(search.ResultsTableView.GetView(0, 1, true)));
			Assert.Equal(2, Page);
			Assert.True(Launched.Menu("File > Close"));

			// the recent files (RevuDB.db) and File > Open Recent
			Assert.NotNull(Launched.OnMain(() => Launched.Core.FileAccessViewModel.GetRecentItem(two)));
			Assert.True(Launched.Menu("File > Open Recent > view-two.pdf"));
			Assert.Equal("view-two.pdf", Active);
			Assert.True(Launched.Menu("File > Close"));
		}

		// more documents than the tab bar has room for, so it shows the last ones opened and trims the first: a shown tab
		// dragged onto a place in the bar is drawn there, before the tab that was drawn there, or last when dropped past the last
		[Fact]
		public void ATabDraggedInABarThatTrimsTheFirstTabsLandsWhereItIsDropped()
		{
			Launched.Start();
			var docs = Enumerable.Range(0, 9).Select(i => Launched.Open(Launched.WritePdf("view-tab" + i + ".pdf", 1))).ToArray();
			var bar = Launched.OnMain(() => Launched.Core.ActiveViewManager.DocumentTabs);
			const int width = 164;
			// the tab drawn at a place after the first (the trimmed tabs keep the first place's frame)
			global::Mac.Common.Windows.View.PDFDocumentTab At(int pPlace) => Launched.OnMain(() =>
				bar.Tabs.OfType<global::Mac.Common.Windows.View.PDFDocumentTab>().Single(t => t.Frame.X == pPlace * width));
			// the drop as AppKit brings it to the bar: the drag moves over the place, then the tab is let go there
			void Drop(global::Mac.Common.Windows.View.PDFDocumentTab pTab, int pPlace) => Launched.OnMain(() =>
			{
				var source = new global::Mac.Common.Windows.View.DocumentTabDragSource(pTab) { AcceptImage = pTab.GetImage(), DefaultImage = pTab.GetImage(), CanDrop = true };
				var board = NSPasteboard.FromName(NSPasteboard.NSDragPasteboardName);
				board.ClearContents();
				board.SetDataForType(Foundation.NSData.FromString(global::Mac.Common.Windows.View.DocumentViewManager.PASTEBOARD_NAME), global::Mac.Common.Windows.View.DocumentViewManager.PASTEBOARD_NAME);
				var info = new NSDraggingInfo(bar.ConvertPointToView(new CoreGraphics.CGPoint(pPlace * width + 20, 10), null), board, source, NSDragOperation.Move);
				bar.DraggingUpdated(info);
				Assert.True(bar.PerformDragOperation(info));
			});
			try
			{
				int shown = Launched.OnMain(() => bar.Tabs.Count(t => t.Frame.X > 0)) + 1;
				Assert.True(shown >= 4 && shown < Launched.OnMain(() => bar.TabCount));
				var (second, third, fourth) = (At(1), At(2), At(3));
				Drop(second, 3);
				Assert.Equal(new[] { third, second, fourth }, new[] { At(1), At(2), At(3) });
				Drop(second, shown);
				Assert.Equal(second, At(shown - 1));
			}
			finally
			{
				Canvas.Close(docs);
			}
		}

		[Fact]
		public void AFolderSearchLooksInEachPdfOfTheFolder()
		{
			Launched.Start();
			Directory.CreateDirectory(Path.Combine(Launched.Files, "search-folder"));
			Launched.WritePlanPdf("search-folder/plan.pdf");
			Launched.WritePdf("search-folder/blank.pdf", 2);
			var search = new global::PlatformCommon.Support.Search.SearchManager();
			using (var done = new System.Threading.ManualResetEventSlim(false))
			{
				search.OnSearchComplete += done.Set;
				search.Search(new global::PlatformCommon.Support.Search.SearchManager.SearchModeItem(
					global::PlatformCommon.Support.Search.SearchManager.SearchModeItem.SearchModeEnum.Folder, Path.Combine(Launched.Files, "search-folder"), false), "plan");
				Assert.True(done.Wait(60000));
			}
			// both files are searched; only the plan has hits, on its pages 1 and 3
			Assert.Equal(2, search.Results.Single().Results.Count);
			Launched.OnMain(() =>
			{
				foreach (var d in Mirilix.Framework.Redline.Core.Documents.Where(d => d.FullFileName.Contains("search-folder")).ToList())
					Mirilix.Framework.Redline.Core.Documents.Close(d, false);
			});
		}

		[Fact]
		public void SplitShowsTheDocumentInTwoPanesUntilTooSmall()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WritePdf("view-split.pdf", 3));
			var views = Launched.Core.DocumentViewManager;
			int count = Count;

			// side by side, then the new (right) pane stacked in two; a pane under 250 points is not split again
			Assert.True(Launched.Menu("Window > Split Vertical"));
			Assert.Equal(2, views.ViewManagerCount);
			var frames = Launched.OnMain(() => views.ViewManagers.Select(v => v.View.Frame).ToArray());
			Assert.True(frames[0].Width > 300 && frames[0].Width == frames[1].Width && frames[0].Height == frames[1].Height);
			// Window > Zoom: the window fills the screen, its panes growing with it; again, and it is as it was. Window >
			// Minimize puts it in the Dock (back from there, it is key again); Bring All to Front is there to choose
			var window = Launched.OnMain(() => NSApplication.SharedApplication.MainWindow);
			var unzoomed = Launched.OnMain(() => window.Frame);
			Assert.True(Launched.Menu("Window > Zoom"));
			Assert.Equal(Launched.OnMain(() => NSScreen.MainScreen.Frame), Launched.OnMain(() => window.Frame));
			Assert.True(Launched.OnMain(() => views.ViewManagers.First().View.Frame.Width) > frames[0].Width);
			Assert.True(Launched.Menu("Window > Zoom"));
			Assert.Equal(unzoomed, Launched.OnMain(() => window.Frame));
			Assert.Equal(frames[0], Launched.OnMain(() => views.ViewManagers.First().View.Frame));
			Assert.True(Launched.Menu("Window > Minimize"));
			Assert.True(Launched.OnMain(() => window.IsMiniaturized && !window.IsVisible && !window.IsKeyWindow));
			Launched.OnMain(() => window.Deminiaturize(null));
			Assert.True(Launched.OnMain(() => window.IsKeyWindow));
			Assert.True(Launched.Menu("Window > Bring All to Front"));
			Assert.True(Launched.Menu("Window > Split Horizontal"));
			Assert.Equal(3, views.ViewManagerCount);
			Assert.True(Launched.OnMain(() => views.ActiveViewManager.View.Frame.Height) < 250);
			Assert.True(Launched.Menu("Window > Split Horizontal"));
			Assert.Equal(3, views.ViewManagerCount);
			Assert.All(views.ViewManagers, v => Assert.Same(doc, Launched.OnMain(() => v.DocumentCanvas.DocumentContext.Document)));

			// each close takes the document out of one pane, the last one closes it
			for (int i = 3; i > 0; i--)
				Assert.True(Launched.Menu("File > Close"));
			Assert.Equal(1, views.ViewManagerCount);
			Assert.Equal(count - 1, Count);
		}

		[Fact]
		public void RecentFilesAreInRevuDBAndInOpenRecentAfterARelaunch()
		{
			Launched.Start();
			string path = Launched.WritePdf("view-recent.pdf", 2);
			Launched.Open(path);
			Assert.True(Launched.Menu("File > Close"));
			string db = Launched.OnMain(() => Path.Combine(new MacFileAccessDatabaseDescriptor().Location, "RevuDB.db"));
			Launched.Quit();

			// what a new process reads: the file, as the quit left it
			using (var read = new SQLite.SQLiteConnection(db, true))
			{
				Assert.Contains(Path.GetDirectoryName(path), read.Query<Mirilix.PDF.Database.RecentFile>("select * from RecentFile where sFileName = ?", "view-recent.pdf").Select(f => f.sPath));
				// a file opened from the disk is recorded as a local file, not a cloud one
				Assert.All(read.Query<Mirilix.PDF.Database.RecentFile>("select * from RecentFile where sFileName = ?", "view-recent.pdf"), f => Assert.False(f.bIsCloudFile));
			}
			Launched.Start();
			Assert.Contains("view-recent.pdf", Launched.OnMain(() => Launched.Core.FileAccessViewModel.GetRecent(RecentFileSortType.byDate, out _).Select(r => r.Name)));
			Assert.True(Launched.Menu("File > Open Recent > view-recent.pdf"));
			Assert.Equal("view-recent.pdf", Active);
			Assert.True(Launched.Menu("File > Close"));
		}

		[Fact]
		public void NotAPdfAndAMissingFileOpenNothing()
		{
			Launched.Start();
			string text = Path.Combine(Launched.Files, "not-a-pdf.pdf");
			File.WriteAllText(text, "plain text");
			int before = Count;
			foreach (string path in new[] { text, Path.Combine(Launched.Files, "missing.pdf") })
				Assert.Equal(FileOpenResult.Error, Launched.OnMain(() => Launched.Core.GetFactory().GetFileOpenHandler().Open(path)));
			Assert.Equal(before, Count);
		}

		// a partial render's snapshot waits for the view's next draw, though progress goes on before it
		[Fact]
		public void APartialRenderSnapshotIsKeptUntilTheViewDrawsIt()
		{
			Launched.Start();
			int rate = Mirilix.PDF.APreferences.Keg.RenderRate;
			Mirilix.PDF.APreferences.Keg.RenderRate = 10;
			try
			{
				var cache = new CGCacheUtilities(null, new NSView { Frame = new CoreGraphics.CGRect(0, 0, 20, 10) });
				var page = cache.CreateRenderSurface(20, 10);
				cache.BeginPageDraw();
				System.Threading.Thread.Sleep(40);
				cache.IterativePageDraw(page, false, Mirilix.Core.Graphics.BBPoint.Empty, default);
				cache.IterativePageDraw(page, false, Mirilix.Core.Graphics.BBPoint.Empty, default);
				var graphics = new Mirilix.Apple.PDF.PDFGraphicsCG(page.ToIRenderSurface(), default);
				Assert.True(cache.DrawIterativeSurface(graphics, new System.Collections.Generic.List<Mirilix.Core.PDF.Adapter.PageRenderCaching.CachePageView>()));
			}
			finally
			{
				Mirilix.PDF.APreferences.Keg.RenderRate = rate;
			}
		}

		/// <summary>The controls the properties toolbar of the documents' window shows now, in order.</summary>
		internal static NSView[] PropertiesToolbar() => Launched.OnMain(() => BookmarkJobTests.Find<NSStackView>(
			BookmarkJobTests.Find<DynamicPropertiesToolbarView>(Launched.Core.ActiveViewManager.View.Window.ContentView, v => true), v => true).ArrangedSubviews);

		// with no document open, the properties toolbar offers file access, each button clicked at its place: New Document
		// (OK in its dialog) makes a document; closed, file access is back, and Open shows the open panel, the file picked opens
		[Fact]
		public void PropertiesToolbarOffersNewDocumentAndOpenWithNoDocumentOpen()
		{
			Launched.Start();
			Canvas.Close(Launched.OnMain(() => Mirilix.Framework.Redline.Core.Documents.ToArray()));
			var access = (global::Mac.Common.UI.DynamicPropertiesToolbar.Controls.FileAccess.FileAccessDynamicPropertiesToolbarView)PropertiesToolbar().Single();
			NSApplication.QueueModalAnswer(w => ((CreateNewDocumentDialog)w).OkPressed());
			Launched.OnMain(() => KeyboardShortcutJobTests.ClickIn(access.NewDocumentButton));
			var made = Launched.OnMain(() => Launched.Core.ActiveDocument);
			Assert.Equal((1, 1), (Count, made.Pages.Count));
			Assert.DoesNotContain(access, PropertiesToolbar());
			Canvas.Close(made);
			access = (global::Mac.Common.UI.DynamicPropertiesToolbar.Controls.FileAccess.FileAccessDynamicPropertiesToolbarView)PropertiesToolbar().Single();
			NSApplication.QueueAnswers(Launched.WritePdf("view-toolbar.pdf", 2));
			Launched.OnMain(() => KeyboardShortcutJobTests.ClickIn(access.OpenDocumentButton));
			Assert.Equal("view-toolbar.pdf", Active);
			Assert.True(Launched.Menu("File > Close"));
		}
	}
}
