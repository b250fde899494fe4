using System;
using System.IO;
using System.Linq;
using System.Threading;
using ClientServers;
using Mac.Common.Application;
using Mirilix.PDF.Util;
using Xamarin.InsightsCore;
using Xunit;

namespace ValviDor.Tests.Launch
{
	[Collection("Launched")]
	public class LaunchTests
	{
		[Fact]
		public void LaunchCompletesOpensTwoFilesAndQuitSavesPreferences()
		{
			Launched.Start();
			Assert.True(Launched.OnMain(() => AppKit.NSApplication.SharedApplication.KeyWindow != null));
			Assert.NotNull(Launched.OnMain(() => Launched.Core.Undo.RecoveryManager));
			Assert.True(Launched.OnMain(() => Mirilix.Framework.Redline.Core.DockTabs.Count) > 0);

			string five = Launched.WritePdf("five.pdf", 5);
			string three = Launched.WritePdf("three.pdf", 3);
			Launched.Open(five, three);
			var open = Launched.OnMain(() => Mirilix.Framework.Redline.Core.Documents.ToDictionary(d => Path.GetFileName(d.FullFileName), d => d.DocCatalog.Pages.Count));
			Assert.Equal(5, open["five.pdf"]);
			Assert.Equal(3, open["three.pdf"]);
			Assert.Equal("three.pdf", Launched.OnMain(() => Path.GetFileName(Launched.Core.ActiveDocument.FullFileName)));

			// in Preferences, the Camera page (the first category, clicked by its label) and its Photo Resolution pop-up,
			// clicked at its place, where High is picked
			var before = Launched.OnMain(() => Mirilix.PDF.APreferences.Keg.CameraToolResolution);
			AppKit.NSApplication.QueueModalAnswer(w =>
			{
				var table = ((global::Mac.Common.PreferencesDialog)w).PreferenceTable.TableView;
				Jobs.KeyboardShortcutJobTests.ClickIn(table.GetView(0, 0, false));
				AppKit.NSApplication.QueueAnswers("High");
				Jobs.KeyboardShortcutJobTests.ClickIn(Jobs.BookmarkJobTests.Find<AppKit.NSPopUpButton>(w.ContentView, p => true));
				w.Close();
			});
			Launched.OnMain(() => Jobs.Canvas.Run("Edit.Preferences"));

			// the first launch's welcome is not shown again and the resolution picked is kept: quitting saved the preferences
			Launched.OnMain(() => { foreach (var d in Mirilix.Framework.Redline.Core.Documents) d.IsDirty = false; });
			Launched.Quit();
			Launched.Start();
			Assert.False(Launched.OnMain(() => Mirilix.Apple.PDF.ApplePreferences.Keg.StartupShowWelcomeDialog));
			Assert.Equal(Mirilix.PDF.APreferences.CameraToolResolutionEnu.High, Launched.OnMain(() => Mirilix.PDF.APreferences.Keg.CameraToolResolution));
			Launched.OnMain(() => Mirilix.PDF.APreferences.Keg.CameraToolResolution = before);
		}
	

		[Fact]
		public void ShowLogHelpAndAboutOpenWhatTheyShowAndShowLogReachesTheCollector()
		{
			Launched.Start();
			using (var collector = new Collector(0))
			{
				CommunicationWorker.CollectorAddress = collector.BaseAddress;
				// a send still under way (to the collector of an earlier test) leaves the journal for the next one
				for (int i = 0; i < 30 && !collector.Journals.Any(j => j.Value.Contains("ShowLog")); i++)
				{
					Assert.True(Launched.Menu("Help > Show Log"));
					Thread.Sleep(500);
				}
				Assert.Contains(collector.Journals, j => j.Value.Contains("ShowLog"));
			}
			Assert.True(File.Exists(Path.Combine(PDFUtil.Report.LogFolder, Launched.OnMain(() => Launched.Core.LogFileName))));
			// the program's help opens its page, and the app menu's About shows the name and version Info.plist gives
			string app = Launched.OnMain(() => AppKit.NSApplication.SharedApplication.MainMenu.ItemAt(0).Title);
			Assert.Matches("Open .*/MacHelp.help/Default.htm", Launched.Printed(() => Assert.True(Launched.Menu("Help > " + Mirilix.Apple.Resources.Resources.StrRevuHelp))));
			Assert.Contains("About ValviDor: Version 1.0 (1)", Launched.Printed(() => Assert.True(Launched.Menu(app + " > " + Mirilix.Apple.Resources.Resources.StrAboutRevu))));
		}
	

		[Fact]
		public void TheFirstLaunchOpensGettingStartedAndTheThumbnailsTabOpensWithADocumentWhoseArrowKeysMoveThePage()
		{
			Launched.Start();
			Assert.Contains("Getting Started.pdf", Launched.OpenedAtFirstLaunch);

			Launched.Open(Launched.WriteTextPdf("thumbs.pdf", Enumerable.Range(1, 12).Select(i => (612, 792, 0, new[] { "Sheet " + i })).ToArray()));
			Assert.True(Launched.Menu("View > Tabs > Thumbnails"));
			Assert.True(Launched.OnMain(() => Mirilix.Framework.Redline.Core.DockTabs["Thumbnails"].IsActive));
			var table = Launched.OnMain(() => ((global::Mac.Common.Docks.Thumbnails.ThumbnailTab)Mirilix.Framework.Redline.Core.DockTabs["Thumbnails"]).TableView);
			// the list opens at its top: the second page's thumbnail clicked at its place, then the first page's, shows each
			foreach (int page in new[] { 1, 0 })
			{
				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickAt(table.Window, table.ConvertPointToView(new CoreGraphics.CGPoint(table.RectForRow(page).GetMidX(), table.RectForRow(page).GetMidY()), null)));
				Assert.Equal(page, Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActivePageIndex));
			}
			// the tenth page's thumbnail, below the visible part of the list, is scrolled to by the wheel over the list and
			// clicked: the page shows
			Launched.OnMain(() =>
			{
				var list = table.EnclosingScrollView;
				Jobs.KeyboardShortcutJobTests.ScrollAt(table.Window, list.ConvertPointToView(new CoreGraphics.CGPoint(list.Bounds.Width / 2, list.Bounds.Height / 2), null), -140);
				Jobs.KeyboardShortcutJobTests.ClickIn(table.GetView(0, 9, false));
			});
			Assert.Equal(9, Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActivePageIndex));

			// a 6-page document, page 2's thumbnail clicked (the list holds the keys): the plain arrows, each pressed in turn
			// (Left, Right, Down, Up: key codes 123 to 126), move the active page, Down and Up by a row, Left and Right by
			// one: Down 3, Right 4, Left 3, Up 2 (indices from 0); with the thumbnails made small enough for two columns
			// (Reduce Thumbnail Size three times, then back) Down goes to 4
			Launched.Open(Launched.WriteTextPdf("six.pdf", Enumerable.Range(1, 6).Select(i => (612, 792, 0, new[] { "Page " + i })).ToArray()));
			Func<string, int[]> arrows = pKeys => pKeys.Select(k => { Jobs.KeyboardShortcutJobTests.Press(k.ToString(), (ushort)(123 + "\uF702\uF703\uF701\uF700".IndexOf(k)));
				return Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActivePageIndex); }).ToArray();
			Pages.PagesTests.ClickThumbnail(table, 2);
			Assert.Equal(new[] { 2, 3, 2, 1 }, arrows("\uF701\uF703\uF702\uF700"));
			Action<string> thrice = pTip => Launched.OnMain(() => { for (int i = 0; i < 3; i++) Jobs.KeyboardShortcutJobTests.ClickIn(
				Jobs.BookmarkJobTests.Find<global::Mac.Common.ToolStrip.ToolStripButton>(table.Window.ContentView, b => b.ToolTip == pTip)); });
			thrice(Mirilix.Apple.Resources.Resources.StrReduceThumbnailSize);
			Assert.Equal(new[] { 3 }, arrows("\uF701"));
			thrice(Mirilix.Apple.Resources.Resources.StrIncreaseThumbnailSize);
			// one column again: on page 1 Left leaves it and Right goes to 2; on the last page Right leaves it
			Pages.PagesTests.ClickThumbnail(table, 1);
			Assert.Equal(new[] { 0, 1 }, arrows("\uF702\uF703"));
			Pages.PagesTests.ClickThumbnail(table, 6);
			Assert.Equal(new[] { 5 }, arrows("\uF703"));
			// the page clicked instead (it holds the keys): Down scrolls it and leaves the active page
			var top = Launched.OnMain(() =>
			{
				Jobs.Canvas.ClickAt(300, 400);
				// (after a relaunch in this process the page is in the first launch's window and the program's main window is
				// another, where the thumbnail's click made the list first responder: the list gives that up there too, as in a
				// new process's one main window)
				Launched.Core.MainViewController.Window.MakeFirstResponder(null);
				return Launched.Core.ActiveDocumentContext.ScreenOffset.Y;
			});
			Assert.Equal(new[] { 5 }, arrows("\uF701"));
			Assert.Equal(top - 10, Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ScreenOffset.Y));
			// in the nav bar's page field, clicked (the insertion point at the end), Left and Right move the insertion point
			var field = Launched.OnMain(() => Jobs.BookmarkJobTests.Find<AppKit.NSTextField>(table.Window.ContentView, f => f.Action?.Name == "GoToPage"));
			Func<string, nint> caret = pKey => Launched.OnMain(() => { Jobs.KeyboardShortcutJobTests.Type(pKey); return ((AppKit.NSTextView)field.CurrentEditor).SelectedRange.Location; });
			int end = Launched.OnMain(() => { Jobs.KeyboardShortcutJobTests.ClickIn(field); return field.StringValue.Length; });
			Assert.Equal(new nint[] { end - 1, end - 2, end - 1 }, new[] { caret("\uF702"), caret("\uF702"), caret("\uF703") });
			Assert.Equal(5, Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActivePageIndex));
			// a click on the page ends the edit, and the document is closed
			Launched.OnMain(() => Jobs.Canvas.ClickAt(300, 400));
			Assert.True(Launched.Menu("File > Close"));
		}
	}
}
