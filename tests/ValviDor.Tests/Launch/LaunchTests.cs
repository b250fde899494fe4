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
		public void TheFirstLaunchOpensGettingStartedAndTheThumbnailsTabOpensWithADocument()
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
		}
	}
}
