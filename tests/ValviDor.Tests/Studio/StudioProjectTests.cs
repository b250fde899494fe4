using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AppKit;
using Mac.Common;
using Mac.Common.UI.View.Studio;
using Mac.Common.Windows.View;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Framework;
using Mirilix.PDF;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.Utilities;
using StudioServer;
using ValviDor.Tests.Launch;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using Xunit;
using Strings = Mirilix.Core.Localization.CoreLocBind.Strings;

namespace ValviDor.Tests.Studio
{
	/// <summary>
	/// Studio projects from the launched program, against stubs/StudioServer hosted in this process: a project of
	/// Bob's with one file, "Plans/A101.pdf", that Ann joins by its ID and works on.
	/// </summary>
	[Collection("Launched")]
	public class StudioProjectTests
	{
		const string Server = "studio.test";
		const string Email = "ann@studio.test";
		static StudioServerHost s_server;
		static string s_project;
		static byte[] s_original;

		static StudioViewModel Studio => Launched.Core.StudioViewModel;

		/// <summary>Starts the server (once), points the program at it and signs Ann in; gives back the setting's
		/// value before, for the test to put back.</summary>
		static string Start()
		{
			if (s_server == null)
			{
				s_server = StudioServerHost.StartAsync(0, Email + ":secret:Ann", "bob@studio.test:secret:Bob").GetAwaiter().GetResult();
				s_project = s_server.AddProject("bob@studio.test", "Tower");
				s_original = File.ReadAllBytes(Launched.WritePdf("A101.pdf", 2));
				s_server.AddProjectFile(s_project, "Plans/A101.pdf", s_original);
			}
			string before = Environment.GetEnvironmentVariable(StudioEndpoint.ServerSetting);
			Environment.SetEnvironmentVariable(StudioEndpoint.ServerSetting, s_server.Address);
			Launched.Start();
			Launched.OnMain(() => Studio.SignIn(Server, Email, "secret")).GetAwaiter().GetResult();
			return before;
		}

		[Fact]
		public void JoinByIdBrowseOpenCheckOutChangeCheckInAndOpenAnOlderRevision()
		{
			string before = Start();
			Document document = null;
			try
			{
				// Join by ID: an ID the server does not know is refused with the program's message.
				string shown = Shown(() => JoinById("000-000-000"), new LegacyStudioException(StudioServerHost.ErrorNoSuchProject).Message);
				Assert.Contains(new LegacyStudioException(StudioServerHost.ErrorNoSuchProject).Message, shown);
				Assert.Null(Launched.OnMain(() => Studio.ProjectViewModel));
				JoinById(s_project);
				Wait(() => Launched.OnMain(() => Studio.ProjectViewModel) != null);
				var project = Launched.OnMain(() => Studio.ProjectViewModel);
				Assert.Equal("Tower", project.ProjectTitle);
				Assert.Same(project, Launched.OnMain(() => Studio.CurrentViewModel));

				// Browse: the root holds the folder Plans, whose contents come when it is expanded.
				var plans = project.FileTree.RootNode.ChildFolders.Single();
				Assert.Equal("Plans", plans.ProjectFolder.Info.Name);
				plans.ProjectFolder.GetContents(false).GetAwaiter().GetResult();
				plans.UpdateContents().GetAwaiter().GetResult();
				var file = plans.ChildFiles.Single();
				Assert.Equal("A101.pdf", file.ProjectFile.Name);
				// Check Out from the tab's menu: the open document is opened again from the server's latest revision, editable.
				ProjectDocumentSource CheckOut()
				{
					TabMenu(Mirilix.Apple.Resources.Resources.StrCheckout);
					Wait(() => file.IsCheckedOutByMe && Launched.OnMain(() => Launched.Core.ActiveDocument?.DMSDocument) is ProjectDocumentSource s && s.CanEdit());
					return (ProjectDocumentSource)(document = Launched.OnMain(() => Launched.Core.ActiveDocument)).DMSDocument;
				}

				// Open it in a tab, read-only until it is checked out (Check Out in the tab's menu).
				project.OpenProjectFileCommand.ExecuteAsync(file).GetAwaiter().GetResult();
				document = Launched.OnMain(() => Launched.Core.ActiveDocument);
				var source = Assert.IsType<ProjectDocumentSource>(document.DMSDocument);
				Assert.Equal("/Plans/A101.pdf", source.RemoteFilePath);
				Assert.False(source.CanEdit());
				source = CheckOut();
				Assert.Equal(Email, file.ProjectFile.Info.LockOwner);

				// A page turned and written, then Undo Check Out from the tab's menu: the open document shows the server's revision again.
				int turn = Launched.OnMain(() => document.Pages[0].Rotate);
				Run("Document.RotatePageClockwise");
				Launched.OnMain(() => document.Save());
				TabMenu(Mirilix.Apple.Resources.Resources.StrUndoCheckOut);
				Wait(() => !file.IsCheckedOut() && Launched.OnMain(() => Launched.Core.ActiveDocument?.DMSDocument) is ProjectDocumentSource s && s != source);
				document = Launched.OnMain(() => Launched.Core.ActiveDocument);
				source = (ProjectDocumentSource)document.DMSDocument;
				Assert.Equal(turn, Launched.OnMain(() => document.Pages[0].Rotate));
				Assert.Equal(s_server.ProjectFileContent(s_project, "Plans/A101.pdf"), File.ReadAllBytes(source.LocalFilePath));
				Assert.False(source.CanEdit());
				source = CheckOut();

				// Change it (a page turned, and the document written) and check it in from the tab's menu with a comment: a new revision.
				Run("Document.RotatePageClockwise");
				Launched.OnMain(() => document.Save());
				byte[] changed = File.ReadAllBytes(source.LocalFilePath);
				Assert.NotEqual(s_original, changed);
				NSApplication.QueueModalAnswer(window => { ((CheckinCommentDialog)window).TextView.Value = "turned"; ((CheckinCommentDialog)window).OkPressed(); });
				TabMenu(Mirilix.Apple.Resources.Resources.StrCheckin);
				Wait(() => !file.IsCheckedOut() && !source.CanEdit());
				Assert.Equal(changed, s_server.ProjectFileContent(s_project, "Plans/A101.pdf"));
				Assert.Equal((turn + 90) % 360, Launched.OnMain(() => document.Pages[0].Rotate));

				// Its revisions, newest first; the older one opens read-only in a tab of its own.
				var history = Modal<FileRevisionHistoryDialog>(() => project.PresentFileRevisionHistoryDialogCommand.Execute("/Plans/A101.pdf"));
				var revisions = Launched.OnMain(() => ViewModelOf<FileRevisionHistoryViewModel>(history));
				Assert.Equal(new[] { 2, 1 }, revisions.RevisionHistory.Select(r => r.RevisionNumber));
				Assert.Equal("turned", revisions.RevisionHistory[0].Comment);
				Launched.OnMain(() =>
				{
					revisions.SelectedVersion = revisions.RevisionHistory[1];
					history.OpenRevisionButton.PerformClick(null);
				});
				Wait(() => Launched.OnMain(() => Launched.Core.ActiveDocument) != document);
				var older = Launched.OnMain(() => Launched.Core.ActiveDocument);
				Assert.True(((ProjectDocumentSource)older.DMSDocument).IsRevisionDocument);
				Assert.Equal(s_original, File.ReadAllBytes(older.FullFileName));
				Launched.OnMain(() => history.CancelPressed());
				Launched.Menu("File > Close");

				// Bob checks the file out, adds a rectangle and checks it in; Ann's Check Out of the open file shows it.
				var bob = new StudioProject(AuthenticatedConnection.SignIn(new StudioEndpoint(Server), "bob@studio.test", "secret").GetAwaiter().GetResult(),
					new StudioProjectId(new StudioEndpoint(Server), s_project), "Tower", Path.Combine(Launched.Home, "bob"));
				var bobs = bob.GetFileByPath("/Plans/A101.pdf").GetAwaiter().GetResult();
				bob.Checkout(bobs).GetAwaiter().GetResult();
				bob.Download(bobs).GetAwaiter().GetResult();
				var copy = new Documents(null).Open(bobs.WorkingCopyPath, false, out _);
				copy.Pages[0].Annotations.Add(new Mirilix.PDF.Annotations.AnnotationSquare { Rect = new Mirilix.Core.Graphics.BBRectangleF(100, 100, 120, 100) });
				copy.Save();
				bob.Checkin(bobs, "boxed").GetAwaiter().GetResult();
				Assert.Same(document, Launched.OnMain(() => Launched.Core.ActiveDocument));
				source = CheckOut();
				Assert.IsType<Mirilix.PDF.Annotations.AnnotationSquare>(Launched.OnMain(() => Assert.Single(document.Pages[0].Annotations)));
				// Ann adds an ellipse and checks in: the new revision holds both.
				Run("Markup.Ellipse");
				Launched.OnMain(() => Jobs.Canvas.DragAt(300, 400, 60, 40));
				Launched.OnMain(() => document.Save());
				NSApplication.QueueModalAnswer(window => { ((CheckinCommentDialog)window).TextView.Value = "ringed"; ((CheckinCommentDialog)window).OkPressed(); });
				TabMenu(Mirilix.Apple.Resources.Resources.StrCheckin);
				Wait(() => !file.IsCheckedOut() && !source.CanEdit());
				Assert.Equal(File.ReadAllBytes(source.LocalFilePath), s_server.ProjectFileContent(s_project, "Plans/A101.pdf"));
				Assert.Equal(new[] { typeof(Mirilix.PDF.Annotations.AnnotationSquare), typeof(Mirilix.PDF.Annotations.AnnotationCircle) },
					new Documents(null).Open(source.LocalFilePath, true, out _).Pages[0].Annotations.Select(a => a.GetType()));
			}
			finally
			{
				if (document != null)
				{
					Launched.OnMain(() => { document.IsDirty = false; Launched.Core.ActivateDocument(document); });
					Launched.Menu("File > Close");
				}
				Launched.OnMain(() => Studio.SignOut(true));
				Environment.SetEnvironmentVariable(StudioEndpoint.ServerSetting, before);
			}
		}

		[Fact]
		public void AShareLinkWantsItsPasswordTwiceAndGivesTheFile()
		{
			string before = Start();
			Document document = null;
			try
			{
				// Share Link for the project file open in a tab (Document.DMSShareLink; no menu the program shows holds it).
				var project = Join();
				project.OpenProjectFileCommand.ExecuteAsync(project.FileTree.RootNode.ChildFolders.Single().ChildFiles.Single()).GetAwaiter().GetResult();
				document = Launched.OnMain(() => Launched.Core.ActiveDocument);
				Assert.True(Launched.OnMain(() => Launched.Core.FeatureManager["Document.DMSShareLink"].Enabled));
				var dialog = Modal<ShareLinkDialog>(() => Launched.Core.FeatureManager["Document.DMSShareLink"].Execute(null, EventArgs.Empty));
				var share = Launched.OnMain(() => (ShareLinkViewModel)typeof(ShareLinkDialog).GetProperty("ViewModel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog));
				// Password Required ticked, and the passwords typed in their fields, each clicked at its place.
				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(dialog.RequirePassword));
				Assert.True(share.PasswordRequired);
				// two passwords that differ are refused, and the fields are emptied
				Shown(() => Launched.OnMain(() => Passwords(dialog, "pw1", "pw2")), Mirilix.Apple.Resources.Resources.StrPasswordsDontMatchError);
				Assert.Equal(string.Empty, Launched.OnMain(() => dialog.Password.StringValue));
				Assert.Null(share.ShareLink);

				var result = Modal<ShareLinkResultDialog>(() => Passwords(dialog, "pw1", "pw1"));
				string link = Launched.OnMain(() => result.Link.StringValue);
				Assert.Equal(share.ShareLink, link);
				Launched.OnMain(() => result.OkPressed());
				using (var client = new System.Net.Http.HttpClient())
				{
					Assert.Equal(System.Net.HttpStatusCode.Forbidden, client.GetAsync(link + "?password=pw2").GetAwaiter().GetResult().StatusCode);
					Assert.Equal(s_server.ProjectFileContent(s_project, "Plans/A101.pdf"), client.GetByteArrayAsync(link + "?password=pw1").GetAwaiter().GetResult());
				}
			}
			finally
			{
				if (document != null)
				{
					Launched.OnMain(() => Launched.Core.ActivateDocument(document));
					Launched.Menu("File > Close");
				}
				Launched.OnMain(() => Studio.SignOut(true));
				Environment.SetEnvironmentVariable(StudioEndpoint.ServerSetting, before);
			}
		}

		[Fact]
		public void AStudioLinkOfAnotherServerSignsInThereAndOpensTheFileOrTheProject()
		{
			string before = Start();
			Document document = null;
			try
			{
				// The link names another server: Yes to the switch, then its sign-in, and the file opens.
				Link("studio://studio2.test/" + s_project + "/Plans/A101.pdf", "Yes");
				var login = Modal<StudioLoginDialog>(null);
				Launched.OnMain(() =>
				{
					Views<NSComboBox>(login.ContentView).Single().StringValue = "studio2.test";
					login.EmailTextField.StringValue = Email;
					Views<NSSecureTextField>(login.ContentView).Single().StringValue = "secret";
					login.OkPressed();
				});
				Wait(() => (document = Launched.OnMain(() => Launched.Core.ActiveDocument))?.DMSDocument is ProjectDocumentSource);
				Assert.Equal("/Plans/A101.pdf", document.DMSDocument.RemoteFilePath);
				Assert.Equal("studio2.test", Launched.OnMain(() => Studio.ActiveServer));
				Assert.Equal(Email, Launched.OnMain(() => Studio.StudioUser.Email));

				// A link of the project alone, on the server in use, opens the project.
				Launched.OnMain(() => Studio.ProjectViewModel = null);
				Link("studio://studio2.test/" + s_project, null);
				Wait(() => Launched.OnMain(() => Studio.ProjectViewModel) != null);
				Assert.Equal("Tower", Launched.OnMain(() => Studio.ProjectViewModel.ProjectTitle));
			}
			finally
			{
				if (document != null)
				{
					Launched.OnMain(() => Launched.Core.ActivateDocument(document));
					Launched.Menu("File > Close");
				}
				Launched.OnMain(() => Studio.SignOut(true));
				Environment.SetEnvironmentVariable(StudioEndpoint.ServerSetting, before);
			}
		}

		/// <summary>With a project file active, View.OpenStudioProjectTab opens the project's dashboard in a tab of its own,
		/// on the documents page with the project's folders; run again from the file, it brings that same tab back; the
		/// file's Close Other Tabs closes it.</summary>
		[Fact]
		public void TheProjectDashboardOpensInATabFromAProjectFileIsReusedAndClosedWithTheOtherTabs()
		{
			string before = Start();
			Document document = null;
			StudioDashboardTab tab = null;
			try
			{
				var project = Join();
				tab = Dashboard(project, out document);
				var manager = Launched.OnMain(() => Launched.Core.ActiveViewManager);
				Assert.Same(tab, Launched.OnMain(() => manager.ActiveTab));
				Assert.Same(project, tab.ViewModel.ProjectViewModel);
				Assert.Same(tab.ViewModel.Documents, tab.ViewModel.Navigation.SelectedItem);
				// the documents page lists the project's top folder
				Wait(() => tab.ViewModel.Documents.Explorer.Items?.Select(i => i.Name).SequenceEqual(new[] { "Plans" }) == true);
				Assert.Null(Launched.OnMain(() => Launched.Core.ActiveDocument));

				Launched.OnMain(() => Launched.Core.ActivateDocument(document));
				Run("View.OpenStudioProjectTab");
				Assert.Same(tab, Launched.OnMain(() => manager.DocumentTabs.OfType<StudioDashboardTab>().Single()));
				Assert.Same(tab, Launched.OnMain(() => manager.ActiveTab));
				Assert.Equal(1, project.TabCount);

				// Close Other Tabs in the file's tab menu closes the dashboard's tab too
				Launched.OnMain(() => Launched.Core.ActivateDocument(document));
				TabMenu(Mirilix.Apple.Resources.Resources.StrFeatureCloseOther);
				Assert.Empty(Launched.OnMain(() => manager.DocumentTabs.OfType<StudioDashboardTab>().ToList()));
				tab = null;
				Assert.Same(document, Launched.OnMain(() => Launched.Core.ActiveDocument));
			}
			finally
			{
				Finish(before, tab, document);
			}
		}

		/// <summary>On the project's dashboard, the folder tree shows the project's row open (as it appears), so its
		/// folder Plans is entered by a click on its row, and the document in it opened by a double click on its tile.</summary>
		[Fact]
		public void ADashboardFolderIsEnteredFromTheTreeAndItsDocumentOpenedFromItsTile()
		{
			string before = Start();
			Document document = null;
			StudioDashboardTab tab = null;
			try
			{
				tab = Dashboard(Join(), out var file);
				// the file closed, the dashboard shows the top folder
				Launched.OnMain(() => Launched.Core.ActivateDocument(file));
				Launched.Menu("File > Close");
				Assert.Same(tab, Launched.OnMain(() => tab.ViewManager.ActiveTab));
				var explorer = tab.ViewModel.Documents.Explorer;
				Wait(() => Launched.OnMain(() => explorer.Items?.Select(i => i.Name).SequenceEqual(new[] { "Plans" }) == true));

				// 'Plans', the tree's second row (below 'Tower'), clicked at its place
				var tree = Launched.OnMain(() => Views<NSOutlineView>(tab.ViewManager.View).Single());
				Assert.Equal(2, Launched.OnMain(() => (int)tree.RowCount));
				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickAt(tree.Window, tree.ConvertPointToView(new CoreGraphics.CGPoint(tree.Bounds.Width / 2, tree.RectForRow(1).GetMidY()), null)));
				Wait(() => Launched.OnMain(() => explorer.Items?.Select(i => i.Name).SequenceEqual(new[] { "A101.pdf" }) == true));

				// A101.pdf's tile double-clicked at its place opens it
				var tile = Launched.OnMain(() => Views<ExplorerCollectionView>(tab.ViewManager.View).Single(v => v.DataContext == explorer).VisibleItems
					.OfType<ExplorerItem>().Single(i => ((IStudioItemViewModel)i.DataContext).Name == "A101.pdf").View);
				DoubleClickIn(tile);
				Wait(() => (document = Launched.OnMain(() => Launched.Core.ActiveDocument))?.DMSDocument?.RemoteFilePath == "/Plans/A101.pdf");
			}
			finally
			{
				Finish(before, tab, document);
			}
		}

		/// <summary>With no document open (those open closed, and opened again after), Tower's dashboard shown as a click on
		/// the project in the Studio panel shows it; the folder Plans' tile double-clicked at its place enters it: the
		/// explorer shows its file; then 'Tower' in the path bar, clicked at its place, goes back up.</summary>
		[Fact]
		public void ADashboardFolderTileDoubleClickedShowsItsDocumentsAndTheProjectInThePathBarGoesBackUp()
		{
			string before = Start();
			StudioDashboardTab tab = null;
			var open = Launched.OnMain(() => Mirilix.Framework.Redline.Core.Documents.ToList());
			try
			{
				foreach (var document in open)
				{
					Launched.OnMain(() => { document.IsDirty = false; Launched.Core.ActivateDocument(document); });
					Launched.Menu("File > Close");
				}
				var project = Join();
				Launched.OnMain(() => ViewOpenStudioProjectTab.ShowDashboard(project, false));
				tab = Launched.OnMain(() => Launched.Core.ActiveViewManager.DocumentTabs.OfType<StudioDashboardTab>().Single());
				var explorer = tab.ViewModel.Documents.Explorer;
				Func<string[], bool> shows = names => Launched.OnMain(() => explorer.Items.Select(i => i.Name).SequenceEqual(names));
				Wait(() => shows(new[] { "Plans" }));
				DoubleClickIn(Launched.OnMain(() => Views<ExplorerCollectionView>(tab.ViewManager.View).Single(v => v.DataContext == explorer).VisibleItems
					.OfType<ExplorerItem>().Single(i => ((IStudioItemViewModel)i.DataContext).Name == "Plans").View));
				Wait(() => shows(new[] { "A101.pdf" }));

				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(Views<BreadcrumbButton>(tab.ViewManager.View).Single(b => b.Title == "Tower")));
				Wait(() => shows(new[] { "Plans" }));
			}
			finally
			{
				Finish(before, tab, null);
				Launched.Open(open.Select(d => d.FullFileName).ToArray());
			}
		}

		/// <summary>In Bob's project Yard, whose folder Plans holds A101.pdf and the folder Details, the dashboard's tree
		/// shows Plans' row with its disclosure; the disclosure clicked at its place opens Plans: Details is listed under it.
		/// A folder Bob adds is listed on the dashboard's tree and page once Sync is picked in its project menu; so is a file he
		/// adds to the folder shown, which stays shown, under its path (also a folder two levels down). A folder made with New
		/// Folder while Sync lists the tree again: no exception, listed on Ann's dashboard and on Bob's.</summary>
		[Fact]
		public void ADashboardSubfolderRowHasItsDisclosureAndItOpensTheFolder()
		{
			string before = Start();
			Document document = null;
			StudioDashboardTab tab = null;
			try
			{
				string id = s_server.AddProject("bob@studio.test", "Yard");
				s_server.AddProjectFile(id, "Plans/A101.pdf", s_original);
				s_server.AddProjectFile(id, "Plans/Details/D1.pdf", s_original);
				Assert.True(Launched.OnMain(() => Studio.JoinStudioProject(new StudioProjectId(new StudioEndpoint(Server), id), Studio.StudioUser)).GetAwaiter().GetResult());
				var project = Launched.OnMain(() => Studio.ProjectViewModel);
				Item(project, "Plans/A101.pdf");
				tab = Dashboard(project, out document);
				var tree = Launched.OnMain(() => Views<NSOutlineView>(tab.ViewManager.View).Single());
				Func<string[]> rows = () => Launched.OnMain(() => Enumerable.Range(0, (int)tree.RowCount)
					.Select(r => ((Xamarin.Forms.Mac.IOutlineItem<IStudioItemViewModel>)tree.ItemAtRow(r)).Data.Name).ToArray());
				Wait(() => rows().SequenceEqual(new[] { "Yard", "Plans" }));
				NSButton disclosure = null;
				Wait(() => (disclosure = Launched.OnMain(() => Views<NSButton>(tree.GetRowView(1, false)).SingleOrDefault(b => b.Identifier == NSOutlineView.DisclosureButtonKey))) != null);
				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(disclosure));
				Wait(() => rows().SequenceEqual(new[] { "Yard", "Plans", "Details" }));

				// Bob adds the folder Sheets; Sync clicked in the dashboard's project menu: its tree and its page list it
				s_server.AddProjectFile(id, "Sheets/S1.pdf", s_original);
				NSApplication.QueueAnswers(Strings.StrSync);
				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(Views<InvertibleIconButton>(Toolbar()).Single()));
				Wait(() => rows().SequenceEqual(new[] { "Yard", "Plans", "Sheets" }));
				Wait(() => Launched.OnMain(() => tab.ViewModel.Documents.Explorer.Items.Select(i => i.Name).SequenceEqual(new[] { "Plans", "Sheets" })));
				// Plans shown (its row clicked), Bob adds Plans/B.pdf; Sync: the page still shows Plans, listed afresh, under its path
				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickAt(tree.Window, tree.ConvertPointToView(new CoreGraphics.CGPoint(tree.Bounds.Width / 2, tree.RectForRow(1).GetMidY()), null)));
				s_server.AddProjectFile(id, "Plans/B.pdf", s_original);
				NSApplication.QueueAnswers(Strings.StrSync);
				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(Views<InvertibleIconButton>(Toolbar()).Single()));
				Wait(() => Launched.OnMain(() => tab.ViewModel.Documents.Explorer.Items.Select(i => i.Name).SequenceEqual(new[] { "Details", "A101.pdf", "B.pdf" })
					&& Views<BreadcrumbButton>(tab.ViewManager.View).Select(b => b.Title).SequenceEqual(new[] { "Yard", "Plans" })));
				// Details shown (its tile double-clicked) and Yard joined again by its ID (its top folder listed afresh, Plans then
				// fetched again by the Sync's listing); Bob adds Details/Sections and Details/D2.pdf; Sync: the path stays whole
				var explorer = tab.ViewModel.Documents.Explorer;
				DoubleClickIn(Launched.OnMain(() => Views<ExplorerCollectionView>(tab.ViewManager.View).Single(v => v.DataContext == explorer).VisibleItems
					.OfType<ExplorerItem>().Single(i => ((IStudioItemViewModel)i.DataContext).Name == "Details").View));
				Wait(() => Launched.OnMain(() => explorer.Items.Select(i => i.Name).SequenceEqual(new[] { "D1.pdf" })));
				JoinById(id);
				Wait(() => Launched.OnMain(() => project.FileTree.RootNode.ChildFolders.All(f => f.HasDummyChild)));
				s_server.AddProjectFile(id, "Plans/Details/Sections/S2.pdf", s_original);
				s_server.AddProjectFile(id, "Plans/Details/D2.pdf", s_original);
				NSApplication.QueueAnswers(Strings.StrSync);
				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(Views<InvertibleIconButton>(Toolbar()).Single()));
				Wait(() => Launched.OnMain(() => explorer.Items.Select(i => i.Name).SequenceEqual(new[] { "Sections", "D1.pdf", "D2.pdf" })
					&& Views<BreadcrumbButton>(tab.ViewManager.View).Select(b => b.Title).SequenceEqual(new[] { "Yard", "Plans", "Details" })));
				// Sections shown, Yard joined again (its folders not listed); New Folder 'Memo' in Sections, and Sync picked twice at
				// once: each Sync lists the top folder only, the first ends, and while the page fetches Plans and Details to find
				// Sections again the second ends too; the page shows Sections with Memo under its whole path, and so after the
				// next Sync (Bob's S3.pdf listed); 'Details' in the path bar goes back
				Func<string[], bool> showsSections = items => Launched.OnMain(() => explorer.Items.Select(i => i.Name).SequenceEqual(items)
					&& Views<BreadcrumbButton>(tab.ViewManager.View).Select(b => b.Title).SequenceEqual(new[] { "Yard", "Plans", "Details", "Sections" }));
				DoubleClickIn(Launched.OnMain(() => Views<ExplorerCollectionView>(tab.ViewManager.View).Single(v => v.DataContext == explorer).VisibleItems
					.OfType<ExplorerItem>().Single(i => ((IStudioItemViewModel)i.DataContext).Name == "Sections").View));
				Wait(() => showsSections(new[] { "S2.pdf" }));
				JoinById(id);
				Wait(() => Launched.OnMain(() => project.FileTree.RootNode.ChildFolders.All(f => f.HasDummyChild)));
				var memo = Modal<AddProjectFolderDialog>(() => project.PresentAddFolderDialogCommand.Execute(((ValviDor.ViewModel.Core.Studio.ProjectDirectoryViewModel)tab.ViewModel.Documents.Navigation.SelectedItem).Node));
				NSApplication.QueueAnswers(Strings.StrSync, Strings.StrSync);
				Launched.OnMain(() =>
				{
					Jobs.KeyboardShortcutJobTests.ClickIn(memo.InputTextField);
					Jobs.KeyboardShortcutJobTests.Type("Memo\r");
					Jobs.KeyboardShortcutJobTests.ClickIn(Views<InvertibleIconButton>(Toolbar()).Single());
					Jobs.KeyboardShortcutJobTests.ClickIn(Views<InvertibleIconButton>(Toolbar()).Single());
				});
				Wait(() => showsSections(new[] { "Memo", "S2.pdf" }));
				s_server.AddProjectFile(id, "Plans/Details/Sections/S3.pdf", s_original);
				NSApplication.QueueAnswers(Strings.StrSync);
				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(Views<InvertibleIconButton>(Toolbar()).Single()));
				Wait(() => showsSections(new[] { "Memo", "S2.pdf", "S3.pdf" }));
				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(Views<BreadcrumbButton>(tab.ViewManager.View).Single(b => b.Title == "Details")));
				Wait(() => Launched.OnMain(() => explorer.Items.Select(i => i.Name).SequenceEqual(new[] { "Sections", "D1.pdf", "D2.pdf" })));

				// Details shown, New Folder: OK with no name refused; 'Notes' typed (with a slip mended), Return, and Sync
				// picked at once: both listings of the tree end with no exception, and the dashboard's tree lists Notes; Bob,
				// signed in instead, opens Yard's dashboard: its page lists Notes too
				string errors = Launched.PrintedOnError(() =>
				{
					var add = Modal<AddProjectFolderDialog>(() => project.PresentAddFolderDialogCommand.Execute(project.FileTree.RootNode));
					Shown(() => Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(Views<NSButton>(add.ContentView).Single(b => b.Title == Mirilix.Apple.Resources.Resources.StrOk))),
						Mirilix.Apple.Resources.Resources.StrPleaseEnterAValidName);
					NSApplication.QueueAnswers(Strings.StrSync);
					Launched.OnMain(() =>
					{
						Jobs.KeyboardShortcutJobTests.ClickIn(add.InputTextField);
						Jobs.KeyboardShortcutJobTests.Type("Notws\b\bes\r");
						Jobs.KeyboardShortcutJobTests.ClickIn(Views<InvertibleIconButton>(Toolbar()).Single());
					});
					Wait(() => rows().SequenceEqual(new[] { "Yard", "Plans", "Sheets", "Notes" }));
					Assert.Equal(new[] { "/Notes/" }, s_server.ProjectPaths(id).Where(p => p.StartsWith("/Notes")));

					Launched.OnMain(() => tab.ViewManager.RemoveDocumentTab(tab));
					Launched.OnMain(() => Studio.SignOut(true));
					Launched.OnMain(() => Studio.SignIn(Server, "bob@studio.test", "secret")).GetAwaiter().GetResult();
					Assert.True(Launched.OnMain(() => Studio.JoinStudioProject(new StudioProjectId(new StudioEndpoint(Server), id), Studio.StudioUser)).GetAwaiter().GetResult());
					Launched.OnMain(() => ViewOpenStudioProjectTab.ShowDashboard(Studio.ProjectViewModel, false));
					tab = Launched.OnMain(() => Launched.Core.ActiveViewManager.DocumentTabs.OfType<StudioDashboardTab>().Single());
					Wait(() => Launched.OnMain(() => tab.ViewModel.Documents.Explorer.Items?.Select(i => i.Name).SequenceEqual(new[] { "Plans", "Sheets", "Notes" }) == true));
				});
				Assert.DoesNotContain("Exception", errors);
			}
			finally
			{
				Finish(before, tab, document);
			}
		}

		/// <summary>Ann's own project, from empty, as the project view's buttons and its tree's menu items run the
		/// commands: a folder made (an empty name and a name taken refused), two files uploaded into it and a folder
		/// beside it, a file renamed (to a name taken, refused), cut and pasted into the other folder, one copied there
		/// and that copy deleted; a file checked out, opened, its server copy updated from the document's menu, and
		/// closed answering the prompt with a check-in; a
		/// check-out given back from the review; a copy downloaded and opened; a file dropped on the project's dashboard
		/// and opened by a double click on its tile there;
		/// a file replaced and checked in; the project left.</summary>
		[Fact]
		public void FilesAndFoldersAreUploadedMadeRenamedMovedCopiedDeletedCheckedOutReviewedDownloadedAndReplaced()
		{
			string before = Start();
			Document document = null, copy = null, opened = null;
			StudioDashboardTab tab = null;
			try
			{
				string id = s_server.AddProject(Email, "Site");
				Assert.True(Launched.OnMain(() => Studio.JoinStudioProject(new StudioProjectId(new StudioEndpoint(Server), id), Studio.StudioUser)).GetAwaiter().GetResult());
				var project = Launched.OnMain(() => Studio.ProjectViewModel);
				var root = project.FileTree.RootNode;
				Func<string[]> paths = () => s_server.ProjectPaths(id);

				// New Folder: no name, then Plans, then Plans again.
				var add = Modal<AddProjectFolderDialog>(() => project.PresentAddFolderDialogCommand.Execute(root));
				Shown(() => Launched.OnMain(() => add.OkPressed()), Mirilix.Apple.Resources.Resources.StrPleaseEnterAValidName);
				Type(add, "Plans");
				Wait(() => paths().SequenceEqual(new[] { "/Plans/" }));
				add = Modal<AddProjectFolderDialog>(() => project.PresentAddFolderDialogCommand.Execute(root));
				Shown(() => Type(add, "plans"), new LegacyStudioException(StudioServerHost.ErrorNameTaken).Message);

				// Upload Files into Plans, Upload Folder into the root.
				string a = Launched.WritePdf("A.pdf", 1), b = Launched.WritePdf("B.pdf", 2);
				string specs = Directory.CreateDirectory(Path.Combine(Launched.Files, "Specs")).FullName;
				File.Copy(a, Path.Combine(specs, "S1.pdf"), true);
				NSApplication.QueueAnswers(a + ";" + b);
				var plans = Folder(project, "Plans");
				Launched.OnMain(() => project.PresentUploadFilesDialogCommand.Execute(plans));
				NSApplication.QueueAnswers(specs);
				Launched.OnMain(() => project.PresentUploadFolderDialogCommand.Execute(root));
				Wait(() => paths().OrderBy(p => p).SequenceEqual(new[] { "/Plans/", "/Plans/A.pdf", "/Plans/B.pdf", "/Specs/", "/Specs/S1.pdf" }));
				Assert.Equal(File.ReadAllBytes(b), s_server.ProjectFileContent(id, "Plans/B.pdf"));

				// Rename B.pdf: to A.pdf (taken), then to B2.pdf.
				var item = Item(project, "Plans/B.pdf");
				var rename = Modal<RenameProjectItemDialog>(() => project.PresentRenameDialogCommand.Execute(item));
				Shown(() => Launched.OnMain(() => { rename.InputTextField.StringValue = "A.pdf"; rename.OkPressed(); }), new LegacyStudioException(StudioServerHost.ErrorNameTaken).Message);
				rename = Modal<RenameProjectItemDialog>(() => project.PresentRenameDialogCommand.Execute(item));
				Launched.OnMain(() => { rename.InputTextField.StringValue = "B2.pdf"; rename.OkPressed(); });
				Wait(() => paths().Contains("/Plans/B2.pdf"));

				// Cut B2.pdf and paste it into Specs; copy A.pdf there, and delete that copy.
				var (b2, specsNode) = (Item(project, "Plans/B2.pdf"), Folder(project, "Specs"));
				Launched.OnMain(() => project.CutItemCommand.Execute(new PasteArgs(b2.Parent, b2)));
				Launched.OnMain(() => project.PasteCommand.ExecuteAsync(specsNode)).GetAwaiter().GetResult();
				item = Item(project, "Plans/A.pdf");
				Launched.OnMain(() => project.CopyItemCommand.Execute(new PasteArgs(item.Parent, item)));
				Launched.OnMain(() => project.PasteCommand.ExecuteAsync(specsNode)).GetAwaiter().GetResult();
				Assert.Equal(new[] { "/Plans/", "/Plans/A.pdf", "/Specs/", "/Specs/A.pdf", "/Specs/B2.pdf", "/Specs/S1.pdf" }, paths().OrderBy(p => p));
				Assert.Equal(File.ReadAllBytes(a), s_server.ProjectFileContent(id, "Specs/A.pdf"));
				NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.Yes);
				item = Item(project, "Specs/A.pdf");
				Launched.OnMain(() => project.PresentDeleteFileDialogCommand.Execute(item));
				// (the tree listed again down to Specs, the last folder, before the file is checked out)
				Wait(() => !paths().Contains("/Specs/A.pdf") && Launched.OnMain(() => root.ChildFolders.Last() is var now && !now.HasDummyChild && now.ChildFiles.Count == 2));

				// Check Plans/A.pdf out and open it; closing it asks, and OK checks it in with the comment.
				var file = (ProjectFileNode)Item(project, "Plans/A.pdf");
				((IAsyncCommand)project.CheckoutFileCommand).ExecuteAsync(new CheckoutFileArgs(file, null, true)).GetAwaiter().GetResult();
				document = Launched.OnMain(() => Launched.Core.ActiveDocument);
				Assert.Equal(Email, s_server.ProjectFileLockOwner(id, "Plans/A.pdf"));
				// Update Server Copy from the document's menu: a new revision with its comment, the file still checked out,
				// its document opened again from it, editable.
				var sdk = Launched.OnMain(() => Studio.StudioUser.authenticatedConnection.Project);
				NSApplication.QueueModalAnswer(window => { ((CheckinCommentDialog)window).TextView.Value = "halfway"; ((CheckinCommentDialog)window).OkPressed(); });
				Run("Document.DMSUpdateServerCopy");
				Wait(() => sdk.GetHistory((StudioProjectFile)file.ProjectFile).Result.Count == 2 && s_server.ProjectFileLockOwner(id, "Plans/A.pdf") == Email
					&& file.ProjectFile.Info.LockOwner == Email && Launched.OnMain(() => Launched.Core.ActiveDocument?.DMSDocument) is ProjectDocumentSource s && s.CanEdit());
				document = Launched.OnMain(() => Launched.Core.ActiveDocument);
				NSApplication.QueueModalAnswer(window =>
				{
					var close = (CloseCheckedOutFileDialog)window;
					Assert.Equal("/Plans/A.pdf", close.ProjectPathLabelField.TextField.StringValue);
					close.CommentTextView.Value = "reviewed";
					close.OkPressed();
				});
				Launched.Menu("File > Close");
				Wait(() => s_server.ProjectFileLockOwner(id, "Plans/A.pdf") == null);
				document = null;
				Assert.Equal(new[] { "", "halfway", "reviewed" }, sdk.GetHistory((StudioProjectFile)file.ProjectFile).GetAwaiter().GetResult().Select(r => r.Comment));

				// The check-out review lists Specs/B2.pdf checked out, and gives it back.
				((IAsyncCommand)project.CheckoutFileCommand).ExecuteAsync(Item(project, "Specs/B2.pdf")).GetAwaiter().GetResult();
				var review = Modal<CheckoutReviewDialog>(() => project.PresentCheckoutReviewDialogCommand.Execute(null));
				var checkouts = ViewModelOf<CheckoutReviewViewModel>(review);
				Assert.Equal(new[] { "/Specs/B2.pdf" }, checkouts.Files.Select(f => f.Info.Path));
				Launched.OnMain(() => { review.FileTable.TableView.SelectRow(0, false); review.UndoCheckoutButton.PerformClick(null); });
				Wait(() => s_server.ProjectFileLockOwner(id, "Specs/B2.pdf") == null && checkouts.Files.Count == 0);
				Launched.OnMain(() => review.OkPressed());

				// Download Copy of Plans/A.pdf, then open that project copy (read-only).
				var a1 = (ProjectFileNode)Item(project, "Plans/A.pdf");
				Launched.OnMain(() => ((IAsyncCommand)project.PresentDownloadCopyDialogCommand).ExecuteAsync(a1)).GetAwaiter().GetResult();
				string copyPath = a1.ProjectFile.GetProjectCopyPath().Result;
				Assert.Equal(s_server.ProjectFileContent(id, "Plans/A.pdf"), File.ReadAllBytes(copyPath));
				Launched.OnMain(() => ((IAsyncCommand)project.OpenProjectCopyCommand).ExecuteAsync(a1)).GetAwaiter().GetResult();
				copy = Launched.OnMain(() => Launched.Core.ActiveDocument);
				Assert.True(((ProjectDocumentSource)copy.DMSDocument).IsProjectCopy);
				Assert.Equal(copyPath, copy.FullFileName);

				// Files dropped on the project dashboard's documents page go into the folder it shows (the top one).
				Run("View.OpenStudioProjectTab");
				tab = Launched.OnMain(() => Launched.Core.ActiveViewManager.DocumentTabs.OfType<StudioDashboardTab>().Single());
				var explorer = tab.ViewModel.Documents.Explorer;
				string c = Launched.WritePdf("C.pdf", 1);
				Launched.OnMain(() => explorer.DropFilesCommand.Execute(new[] { c }));
				Wait(() => paths().Contains("/C.pdf") && Launched.OnMain(() => explorer.Items.Any(i => i.Name == "C.pdf")));
				// C.pdf's tile there, double-clicked at its place, opens the file
				var tile = Launched.OnMain(() => Views<ExplorerCollectionView>(tab.ViewManager.View).Single(v => v.DataContext == explorer).VisibleItems
					.OfType<ExplorerItem>().Single(i => ((IStudioItemViewModel)i.DataContext).Name == "C.pdf").View);
				DoubleClickIn(tile);
				Wait(() => (opened = Launched.OnMain(() => Launched.Core.ActiveDocument))?.DMSDocument?.RemoteFilePath == "/C.pdf");

				// Replace File on a checked-out file, then check it in: the server has the file chosen.
				var s1 = (ProjectFileNode)Item(project, "Specs/S1.pdf");
				((IAsyncCommand)project.CheckoutFileCommand).ExecuteAsync(s1).GetAwaiter().GetResult();
				NSApplication.QueueAnswers(b);
				Launched.OnMain(() => project.PresentReplaceFileDialogCommand.Execute(s1));
				Wait(() => File.ReadAllBytes(((StudioProjectFile)s1.ProjectFile).WorkingCopyPath).SequenceEqual(File.ReadAllBytes(b)));
				((IAsyncCommand)project.CheckinFileCommand).ExecuteAsync(new CheckinFileArgs(s1.Parent, s1, null, "replaced")).GetAwaiter().GetResult();
				Assert.Equal(File.ReadAllBytes(b), s_server.ProjectFileContent(id, "Specs/S1.pdf"));

				// Leave: the project closes and the Studio panel shows the recents.
				Launched.OnMain(() => project.LeaveProjectCommand.Execute(null));
				Assert.Null(Launched.OnMain(() => Studio.ProjectViewModel));
				Assert.Same(Studio.RecentsViewModel, Launched.OnMain(() => Studio.CurrentViewModel));
			}
			finally
			{
				if (tab != null)
					Launched.OnMain(() => tab.ViewManager.RemoveDocumentTab(tab));
				foreach (var open in new[] { document, copy, opened }.Where(d => d != null))
				{
					Launched.OnMain(() => { open.IsDirty = false; Launched.Core.ActivateDocument(open); });
					Launched.Menu("File > Close");
				}
				Launched.OnMain(() => Studio.SignOut(true));
				Environment.SetEnvironmentVariable(StudioEndpoint.ServerSetting, before);
			}
		}

		/// <summary>With no markup selected, the properties toolbar of a project file open in a tab: its status button,
		/// clicked at its place, checks the file out and then in (with a comment) from its menu and shows each state, signed out
		/// and in and the project opened again through its links between (the change made checked out is what is checked in); its
		/// info flyout shows its name and page count; its activity flyout lists the file's uploads, the check-in's with its comment first.</summary>
		[Fact]
		public void AProjectFilesToolbarSetsItsStatusFromItsMenuAndListsItsActivity()
		{
			string before = Start();
			Document document = null;
			try
			{
				var project = Join();
				project.OpenProjectFileCommand.ExecuteAsync(project.FileTree.RootNode.ChildFolders.Single().ChildFiles.Single()).GetAwaiter().GetResult();
				document = Launched.OnMain(() => Launched.Core.ActiveDocument);
				// the project opened again through the file's studio:// link, the file still open: the same project
				Launched.OnMain(() => Studio.ProjectViewModel = null);
				Link("studio://" + Server + "/" + s_project + "/Plans/A101.pdf", null);
				Wait(() => Launched.OnMain(() => Studio.ProjectViewModel == project && Launched.Core.FeatureManager["Document.DMSCheckOut"].Enabled));
				var status = Launched.OnMain(() => Views<InvertibleIconButton>(Toolbar()).Single(b => b.ToolTip == Strings.StrAvailable));
				NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrCheckout);
				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(status));
				// the file is opened again from the server's latest revision, editable
				Wait(() => Launched.OnMain(() => Launched.Core.ActiveDocument?.DMSDocument is ProjectDocumentSource s && s.CanEdit()
					&& Views<InvertibleIconButton>(Toolbar()).Any(b => b.ToolTip == Strings.StrCheckedOut)));
				document = Launched.OnMain(() => Launched.Core.ActiveDocument);
				// a page turned and written; signed out and in again, the project opened again through the file's link
				// and its own: the change stays in the open file, which Check In sends
				Run("Document.RotatePageClockwise");
				Launched.OnMain(() => document.Save());
				byte[] changed = File.ReadAllBytes(document.FullFileName);
				Launched.OnMain(() => Studio.SignOut(true));
				Launched.OnMain(() => Studio.SignIn(Server, Email, "secret")).GetAwaiter().GetResult();
				foreach (string path in new[] { "/Plans/A101.pdf", "" })
				{
					Launched.OnMain(() => Studio.ProjectViewModel = null);
					Link("studio://" + Server + "/" + s_project + path, null);
					Wait(() => Launched.OnMain(() => Studio.ProjectViewModel == project && Launched.Core.FeatureManager["Document.DMSCheckIn"].Enabled));
				}
				status = Launched.OnMain(() => Views<InvertibleIconButton>(Toolbar()).Single(b => b.ToolTip == Strings.StrCheckedOut));
				NSApplication.QueueModalAnswer(window => { ((CheckinCommentDialog)window).TextView.Value = "from the toolbar"; ((CheckinCommentDialog)window).OkPressed(); });
				NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrCheckin);
				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(status));
				Wait(() => Launched.OnMain(() => status.ToolTip) == Strings.StrAvailable);
				Assert.Equal(changed, s_server.ProjectFileContent(s_project, "Plans/A101.pdf"));
				var info = Markups.MarkupJobTests.Flyout(Launched.OnMain(() => Views<InvertibleIconButton>(Toolbar()).First()));
				Assert.Equal(new[] { Mirilix.Apple.Resources.Resources.StrFileNameColon, "A101.pdf", Strings.StrFileTypeColon, "PDF", Mirilix.Apple.Resources.Resources.StrPageCountColon, "2" },
					Launched.OnMain(() => Views<NSTextField>(info.ContentViewController.View).Select(f => f.StringValue).Take(6)));
				Jobs.KeyboardShortcutJobTests.Press("\u001b", 53);

				var popover = Markups.MarkupJobTests.Flyout(Launched.OnMain(() => Views<ElriLio.UIControls.BBStyledButton>(Toolbar()).Single(b => b.Title == Strings.StrUploadStatus)));
				string[] Listed() => Launched.OnMain(() =>
				{
					var table = Views<NSTableView>(popover.ContentViewController.View).Single();
					return Enumerable.Range(0, (int)table.RowCount).Select(r => Views<NSTextField>(table.GetView(0, r, true)).First().StringValue).ToArray();
				});
				Wait(() => Listed().FirstOrDefault()?.EndsWith(": from the toolbar") == true);
				Assert.Contains(" (Checkin, " + Email + ", ", Listed()[0]);
				Assert.StartsWith("A101.pdf 1 (Add, bob@studio.test, ", Listed().Last());
			}
			finally
			{
				Finish(before, null, document);
			}
		}

		/// <summary>On the project's dashboard the properties toolbar holds the project's button: clicked at its place, its
		/// menu's Project Settings shows the project's settings with its name and its file and folder counts.</summary>
		[Fact]
		public void TheDashboardsProjectMenuShowsTheProjectsNameInItsSettings()
		{
			string before = Start();
			Document document = null;
			StudioDashboardTab tab = null;
			try
			{
				tab = Dashboard(Join(), out document);
				// the file's tab clicked, then the dashboard's: the toolbar follows each
				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(tab.ViewManager.DocumentTabs.OfType<PDFDocumentTab>().Single(t => t.Document == document)));
				Assert.Equal(3, Views<NSButton>(Toolbar()).Count());
				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(tab));
				string shown = null;
				NSApplication.QueueModalAnswer(window =>
				{
					var settings = (SessionSettingsDialog)window;
					var general = settings.GeneralView.SettingsView;
					shown = settings.Title + ": " + general.SessionNameField.StringValue + ", " + general.TotalFiles.StringValue + " file, " + general.TotalFolders.StringValue + " folder";
					settings.OkPressed();
				});
				NSApplication.QueueAnswers(Strings.StrProjectSettings);
				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(Views<InvertibleIconButton>(Toolbar()).Single()));
				Wait(() => shown != null);
				Assert.Equal(Mirilix.Apple.Resources.Resources.StrProjectSettings + ": Tower, 1 file, 1 folder", shown);
			}
			finally
			{
				Finish(before, tab, document);
			}
		}

		/// <summary>The properties toolbar of the window shown.</summary>
		static DynamicPropertiesToolbarView Toolbar() => Views<DynamicPropertiesToolbarView>(NSApplication.SharedApplication.MainWindow.ContentView).Single();

		/// <summary>Opens the project's file in a tab, and from it the project's dashboard (View.OpenStudioProjectTab):
		/// gives back the dashboard's tab, and the file's document.</summary>
		static StudioDashboardTab Dashboard(StudioProjectViewModel pProject, out Document pDocument)
		{
			pProject.OpenProjectFileCommand.ExecuteAsync(pProject.FileTree.RootNode.ChildFolders.Single().ChildFiles.Single()).GetAwaiter().GetResult();
			pDocument = Launched.OnMain(() => Launched.Core.ActiveDocument);
			Assert.True(Launched.OnMain(() => Launched.Core.FeatureManager["View.OpenStudioProjectTab"].Enabled));
			Run("View.OpenStudioProjectTab");
			return Launched.OnMain(() => Launched.Core.ActiveViewManager.DocumentTabs.OfType<StudioDashboardTab>().Single());
		}

		/// <summary>Closes the dashboard's tab and the document (each when there is one), signs out and puts the
		/// setting's value before (Start) back.</summary>
		static void Finish(string pBefore, StudioDashboardTab pTab, Document pDocument)
		{
			if (pTab != null)
				Launched.OnMain(() => pTab.ViewManager.RemoveDocumentTab(pTab));
			if (pDocument != null)
			{
				Launched.OnMain(() => Launched.Core.ActivateDocument(pDocument));
				Launched.Menu("File > Close");
			}
			Launched.OnMain(() => Studio.SignOut(true));
			Environment.SetEnvironmentVariable(StudioEndpoint.ServerSetting, pBefore);
		}

		/// <summary>Types the name into the dialog (as typing tells its view model) and presses OK.</summary>
		static void Type(TextInputDialog pDialog, string pName) => Launched.OnMain(() =>
		{
			pDialog.InputTextField.StringValue = pName;
			((EventHandler)typeof(NSTextField).GetField("Changed", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pDialog.InputTextField))?.Invoke(pDialog.InputTextField, EventArgs.Empty);
			pDialog.OkPressed();
		});

		/// <summary>The tree's row at the path, the folders on the way listed as expanding them does.</summary>
		static ProjectFileTreeViewItem Item(StudioProjectViewModel pProject, string pPath)
		{
			ProjectFileTreeViewItem item = pProject.FileTree.RootNode;
			foreach (string name in pPath.Split('/'))
			{
				var folder = (ProjectFolderNode)item;
				if (folder.HasDummyChild)
				{
					folder.ProjectFolder.GetContents(false).GetAwaiter().GetResult();
					Launched.OnMain(() => folder.UpdateContents());
				}
				// the tree is listed again after the server's change
				Wait(() => (item = Launched.OnMain(() => folder.ChildFolders.Cast<ProjectFileTreeViewItem>().Concat(folder.ChildFiles)
					.SingleOrDefault(i => (i is ProjectFileNode f ? f.ProjectFile.Name : ((ProjectFolderNode)i).ProjectFolder.Info.Name) == name))) != null);
			}
			return item;
		}

		static ProjectFolderNode Folder(StudioProjectViewModel pProject, string pPath) => (ProjectFolderNode)Item(pProject, pPath);

		/// <summary>Hands the link to the program as the system does (the URL Apple event), answering its question.</summary>
		static void Link(string pUrl, string pAnswer)
		{
			var getUrl = new Foundation.NSAppleEventDescriptor();
			getUrl.SetParamDescriptorforKeyword(Foundation.NSAppleEventDescriptor.DescriptorWithString(pUrl), BitConverter.ToUInt32(System.Text.Encoding.ASCII.GetBytes("----"), 0));
			if (pAnswer != null)
				NSApplication.QueueAnswers(pAnswer);
			NSApplication.SharedApplication.BeginInvokeOnMainThread(() =>
				Foundation.NSAppleEventManager.SharedAppleEventManager.Dispatch(Foundation.AEEventClass.Internet, Foundation.AEEventID.GetUrl, getUrl, null));
		}

		/// <summary>A double click in the middle of the view, in its window: two clicks, the second of click count 2, sent
		/// as AppKit sends them (NSApplication.SendEvent), to its window (which the view may leave at the second).</summary>
		internal static void DoubleClickIn(NSView pView) => Launched.OnMain(() =>
		{
			var (at, window) = (pView.ConvertPointToView(new CoreGraphics.CGPoint(pView.Bounds.Width / 2, pView.Bounds.Height / 2), null), pView.Window);
			foreach (int count in new[] { 1, 2 })
				foreach (var type in new[] { NSEventType.LeftMouseDown, NSEventType.LeftMouseUp })
					NSApplication.SharedApplication.SendEvent(NSEvent.MouseEvent(type, at, 0, 0, window.WindowNumber, null, 0, count, 1));
		});

		static IEnumerable<T> Views<T>(NSView pView) where T : NSView =>
			pView.Subviews.SelectMany(v => (v is T found ? new[] { found } : new T[0]).Concat(Views<T>(v)));

		/// <summary>The create-project dialog as the Studio tab's New Project opens it once the licence check has
		/// passed (the test begins right behind that check, with the recents' own action): an empty name is refused;
		/// the project it names is created on the server and opened.</summary>
		[Fact]
		public void AProjectCreatedWithANameOpens()
		{
			string before = Start();
			try
			{
				var create = (Action<string>)Delegate.CreateDelegate(typeof(Action<string>), Studio.RecentsViewModel, "CreateProject");
				var dialog = Modal<CreateProjectDialog>(() => new CreateProjectDialog(create).RunModal());
				Shown(() => Launched.OnMain(() => dialog.OkPressed()), Mirilix.Apple.Resources.Resources.StrPleaseEnterAValidName);
				Assert.Same(dialog, Launched.OnMain(() => NSApplication.SharedApplication.ModalWindow));
				Launched.OnMain(() =>
				{
					dialog.InputTextField.StringValue = "Annex";
					dialog.OkPressed();
				});
				Wait(() => Launched.OnMain(() => Studio.ProjectViewModel?.ProjectTitle) == "Annex");
				Assert.Empty(Launched.OnMain(() => Studio.ProjectViewModel.FileTree.RootNode.ChildFolders));
			}
			finally
			{
				Launched.OnMain(() => Studio.SignOut(true));
				Environment.SetEnvironmentVariable(StudioEndpoint.ServerSetting, before);
			}
		}

		static void Passwords(ShareLinkDialog pDialog, string pPassword, string pConfirmation)
		{
			foreach (var (field, text) in new[] { (pDialog.Password.TextField, pPassword), (pDialog.ConfirmPassword.TextField, pConfirmation) })
			{
				Jobs.KeyboardShortcutJobTests.ClickIn(field);
				Jobs.KeyboardShortcutJobTests.Type(text);
			}
			pDialog.OkPressed();
		}

		/// <summary>Opens the project for Ann, its folder Plans listed; gives back its view model.</summary>
		static StudioProjectViewModel Join()
		{
			Assert.True(Launched.OnMain(() => Studio.JoinStudioProject(new StudioProjectId(new StudioEndpoint(Server), s_project), Studio.StudioUser)).GetAwaiter().GetResult());
			var project = Launched.OnMain(() => Studio.ProjectViewModel);
			var plans = project.FileTree.RootNode.ChildFolders.Single();
			plans.ProjectFolder.GetContents(false).GetAwaiter().GetResult();
			plans.UpdateContents().GetAwaiter().GetResult();
			return project;
		}

		/// <summary>The Studio tab's Join Project by ID with the ID typed in, then OK.</summary>
		static void JoinById(string pId)
		{
			var dialog = Modal<JoinByIDDialog>(() => Launched.Core.StudioTabViewModel.JoinProjectByIdCommand.Execute(null));
			Launched.OnMain(() =>
			{
				dialog.InputTextField.StringValue = pId;
				((EventHandler)typeof(NSTextField).GetField("Changed", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog.InputTextField))?.Invoke(dialog.InputTextField, EventArgs.Empty);
				dialog.OkPressed();
			});
		}

		/// <summary>What the program prints (its alerts) while pWork runs, until pExpected has been shown.</summary>
		static string Shown(Action pWork, string pExpected)
		{
			var shown = new StringWriter();
			var output = Console.Out;
			Console.SetOut(TextWriter.Synchronized(shown));
			try
			{
				NSApplication.QueueAnswers("OK");
				pWork();
				Wait(() => shown.ToString().Contains(pExpected));
			}
			finally
			{
				Console.SetOut(output);
			}
			return shown.ToString();
		}

		/// <summary>Right-clicks the active document's tab and chooses pTitle in its menu, as AppKit sends the item's action.</summary>
		static void TabMenu(string pTitle) => Launched.OnMain(() =>
		{
			var item = ((PDFDocumentTab)Launched.Core.ActiveViewManager.ActiveTab).MenuForEvent(null).Items.Single(i => i.Title == pTitle);
			Assert.True(((NativeMenuItem)item.Target).ValidateUserInterfaceItem(item));
			NSApplication.SharedApplication.SendAction(item.Action, item.Target, item);
		});

		static void Run(string pKey) => Launched.OnMain(() => Launched.Core.FeatureManager[pKey].Execute(null, EventArgs.Empty));

		static T ViewModelOf<T>(NSWindow pDialog) =>
			(T)pDialog.GetType().GetProperty("ViewModel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pDialog);

		/// <summary>Runs pOpen on the main thread, where a window opens modally, and gives back that window.</summary>
		static T Modal<T>(Action pOpen) where T : NSWindow
		{
			if (pOpen != null)
				NSApplication.SharedApplication.BeginInvokeOnMainThread(pOpen);
			T window = null;
			Wait(() => (window = Launched.OnMain(() => NSApplication.SharedApplication.ModalWindow as T)) != null);
			return window;
		}

		/// <summary>Waits until pDone holds, up to 10 s; its verdict is the sample that ended the wait, not a later one (a
		/// further listing of the tree may show the page loading again a moment after).</summary>
		static void Wait(Func<bool> pDone)
		{
			bool done;
			for (int i = 0; !(done = pDone()) && i < 200; i++)
				Thread.Sleep(50);
			Assert.True(done, "timed out");
		}
	}
}
