using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using AppKit;
using Mac.Common;
using Mac.Common.ToolStrip;
using Mirilix.Core.Application.StudioRemote.Reporting;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges;
using Mirilix.Studio.Client.Utilities;
using StudioServer;
using ValviDor.Tests.Launch;
using Xunit;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using static ValviDor.Tests.Studio.StudioSignInTests;

namespace ValviDor.Tests.Studio
{
	/// <summary>
	/// Studio sessions from the launched program, signed in as Ann against stubs/StudioServer hosted in this process;
	/// Bob, the other attendee, is the SDK used directly.
	/// </summary>
	[Collection("Launched")]
	public class StudioSessionTests
	{
		const string Server = "studio.test";
		static StudioServerHost s_server;

		static StudioViewModel Studio => Launched.Core.StudioViewModel;

		static StudioSessionViewModel Panel => Launched.Core.StudioViewModel.SessionViewModel;

		static void Start()
		{
			s_server ??= StudioServerHost.StartAsync(0, "ann@studio.test:secret:Ann", "bob@studio.test:secret:Bob", "cid@studio.test:secret:Cid").GetAwaiter().GetResult();
			Environment.SetEnvironmentVariable(StudioEndpoint.ServerSetting, s_server.Address);
			Launched.Start();
			// the Studio tab, shown before signing in
			Assert.True(Launched.Menu("View > Tabs > Studio"));
			// Ann signs in on the Studio panel.
			var login = Modal<StudioLoginDialog>(() => Launched.Core.StudioTabViewModel.LoginCommand.Execute(null));
			Launched.OnMain(() =>
			{
				Views<NSComboBox>(login.ContentView).Single().StringValue = Server;
				login.EmailTextField.StringValue = "ann@studio.test";
			});
			SignIn(login, "secret");
		}

		/// <summary>Ann's Studio panel, showing its Sessions list (its Sessions button pressed): a session she starts shows there.</summary>
		static NSView ShowSessions()
		{
			var panel = Launched.OnMain(() => ((StudioDockTab)Mirilix.Framework.Redline.Core.DockTabs[StudioDockTab.DOCK_TAB_KEY]).View);
			var sessions = Launched.OnMain(() => Views<ToolStripButton>(panel).Single(b => b.ToolTip == Mirilix.Core.Localization.Properties.Resources.StrSessions));
			Wait(() => Launched.OnMain(() => sessions.Enabled));
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.Click(sessions));
			return panel;
		}

		static StudioSession Bob(string pSessionId = null, string pEmail = "bob@studio.test")
		{
			var bob = AuthenticatedConnection.SignIn(new StudioEndpoint(Server), pEmail, "secret").GetAwaiter().GetResult();
			return (pSessionId == null ? bob.CreateSession("Bob's", false, null) : bob.JoinSession(pSessionId)).GetAwaiter().GetResult();
		}

		[Fact]
		public void CreateASessionWithAnOpenPdfBobJoinsAndTheyChat()
		{
			Start();
			string pdf = Launched.WritePdf("Plans.pdf", 2);
			var document = Launched.Open(pdf);
			var panel = ShowSessions();
			// The New Session dialog's state and commands (the dialog itself opens behind the registration check).
			var create = Launched.OnMain(() => Studio.CreateCreateSessionViewModel());
			// Without a name the session is refused with the program's message.
			string shown = Answering(() => Launched.OnMain(() => create.CreateSessionCommand.ExecuteAsync()).GetAwaiter().GetResult());
			Assert.Contains(Mirilix.Apple.Resources.Resources.StrPleaseEnterAValidName, shown);
			Assert.Null(Launched.OnMain(() => Panel.Session));
			Launched.OnMain(() =>
			{
				create.SessionName = "Review";
				create.RestrictAttendees = true;
				create.AddOpenFilesCommand.Execute(null);
				// Only our own PDF goes in: the other open documents are taken out again.
				foreach (var other in create.AddedDocuments.Where(d => d.Name != "Plans.pdf").ToList())
				{
					create.SelectedDocument = other;
					create.RemoveSessionDocumentCommand.Execute(null);
				}
				return create.CreateSessionCommand.ExecuteAsync();
			}).GetAwaiter().GetResult();
			Wait(() => Launched.OnMain(() => Panel.Session != null && Panel.SessionDocumentList.Count == 1 && Panel.MyPermissions != null));
			Assert.Equal("Plans.pdf", Launched.OnMain(() => Panel.SessionDocumentList[0].Id.name));
			Assert.Equal("Review", Launched.OnMain(() => Panel.SessionTitle));
			Assert.True(Launched.OnMain(() => Panel.FinishSessionCommand.CanExecute(null)));

			// The session is restricted: Bob is refused (and waits as pending); Invite Attendees invites Cid, who is allowed.
			string id = Launched.OnMain(() => Panel.Session.ID);
			Assert.Equal(StudioServerHost.ErrorNotAllowed, Assert.Throws<LegacyStudioException>(() => Bob(id)).ErrorCode);
			var invite = Modal<AttendeeInvitationDialog>(() => Panel.InviteAttendeesCommand.Execute(null));
			Launched.OnMain(() => { invite.InputTextField.StringValue = "cid@studio.test"; invite.OkPressed(); });
			Wait(() => s_server.Invitations.Contains((id, "cid@studio.test", null)));
			// Attendee Access: Ann allows Bob and denies Cid; then Bob joins and Cid is refused.
			var access = Modal<AttendeeAccessDialog>(() => Panel.AttendeeAccessCommand.Execute(null));
			var users = access.ViewModel;
			Wait(() => Launched.OnMain(() => users.RestrictedUserList.Select(u => u.Name + " " + u.RestrictedStatus).OrderBy(n => n).SequenceEqual(new[] { "Bob Pending", "Cid Allowed" })));
			Launched.OnMain(() =>
			{
				var view = access.AttendeeAccessView;
				Assert.False(view.AllowButton.Enabled);
				view.AttendeesTable.TableView.SelectRow(users.RestrictedUserList.FindIndex(u => u.Name == "Bob"), false);
				view.AllowButton.PerformClick(null);
				view.AttendeesTable.TableView.SelectRow(users.RestrictedUserList.FindIndex(u => u.Name == "Cid"), false);
				view.DenyButton.PerformClick(null);
				access.OkPressed();
			});
			Wait(() => Launched.OnMain(() => Panel.Session).GetRestrictedUsers().GetAwaiter().GetResult().Count(u => u.RestrictedStatus == SessionRestrictedStatus.Denied) == 1);
			Assert.Equal(StudioServerHost.ErrorNotAllowed, Assert.Throws<LegacyStudioException>(() => Bob(id, "cid@studio.test")).ErrorCode);

			// Bob joins by the session's ID: the attendee list shows both; a chat line from each reaches the other.
			var bob = Bob(id);
			var bobHeard = new List<string>();
			bob.ChatReceived += c => { lock (bobHeard) bobHeard.Add(c.Name + ": " + c.Message); };
			Wait(() => Launched.OnMain(() => Panel.SessionAttendeesList.Select(a => a.Name).OrderBy(n => n).SequenceEqual(new[] { "Ann", "Bob" })));
			bob.Chat("Hello Ann").GetAwaiter().GetResult();
			Wait(() => Launched.OnMain(() => Panel.ChatList.Any(c => c.Name == "Bob" && c.Message == "Hello Ann")));
			Launched.OnMain(() => Panel.ChatMessage = "Hi Bob");
			Launched.OnMain(() => Panel.ChatCommand.ExecuteAsync()).GetAwaiter().GetResult();
			Wait(() => { lock (bobHeard) return bobHeard.Contains("Ann: Hi Bob"); });
			Assert.Empty(Launched.OnMain(() => Panel.PendingList));


			// Ann's markup on the session's copy of Plans.pdf (opened by a click on its row in the session her panel shows) reaches
			// Bob; Bob's change of it comes into Ann's copy.
			var documents = Launched.OnMain(() => Jobs.BookmarkJobTests.Find<NSOutlineView>(panel, o => o.GetType().Name == "SessionDocumentView"));
			Jobs.BookmarkJobTests.ClickRow(documents, Launched.OnMain(() => (int)documents.RowForView(Jobs.BookmarkJobTests.Find<SessionDocumentCell>(documents, c => true))));
			Wait(() => Launched.OnMain(() => Launched.Core.ActiveDocument?.LocalFileName?.Contains("SessionCache") == true));
			var copy = Launched.OnMain(() => Launched.Core.ActiveDocument);
			var bobGot = new List<(int Document, int Markup, int Page, string Type)>();
			bob.MarkupChanged += (d, m, u, p, t) => { lock (bobGot) bobGot.Add((d, m, p, t)); };
			// Ann draws a 120 x 100 rectangle
			Launched.OnMain(() =>
			{
				Jobs.Canvas.Run("Markup.Rectangle");
				Jobs.Canvas.Drag(100, 100, 220, 200);
			});
			var square = Launched.OnMain(() => copy.Pages[0].Annotations.OfType<AnnotationSquare>().Single());
			Wait(() => { lock (bobGot) return bobGot.Count == 1; });
			var got = bobGot[0];
			Assert.Equal((0, typeof(AnnotationSquare).ToString()), (got.Page, got.Type));
			string data = Encoding.UTF8.GetString(bob.DownloadMarkup(got.Document, got.Markup).GetAwaiter().GetResult());
			var rect = data.Split('\n').Single(l => l.StartsWith("Rect=")).Substring(5).Split(',').Select(f => float.Parse(f, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
			Assert.Equal((120, 100), (Math.Round(rect[2]), Math.Round(rect[3])));
			bob.UploadMarkup(bob.Documents.Single(), got.Markup, 0, got.Type, Encoding.UTF8.GetBytes(data + "Subject=Window\n")).GetAwaiter().GetResult();
			Wait(() => Launched.OnMain(() => square.Subject == "Window"));
			Assert.Single(Launched.OnMain(() => copy.Pages[0].Annotations.ToList()));

			// Session Settings > Permissions: Ann, the host, takes Bob's right to mark up: his next markup is refused and does not reach her.
			var settings = Modal<SessionSettingsDialog>(() => Panel.LaunchSettingsCommand.Execute(null));
			var rights = settings.ViewModel.PermissionViewModel;
			Assert.NotNull(settings.AttendeeView);
			// its General page counts the session's two attendees and its one document
			Assert.Equal(("2", "1"), Launched.OnMain(() => (settings.GeneralView.SettingsView.TotalUsers.StringValue, settings.GeneralView.SettingsView.TotalFiles.StringValue)));
			// its Permissions tab, clicked (the tabs share the row along the tab view's top)
			Assert.Same(settings.PermissionsView, Launched.OnMain(() =>
			{
				var tabs = Views<NSTabView>(settings.ContentView).Single();
				int i = Array.FindIndex(tabs.Items, t => t.View == settings.PermissionsView);
				Jobs.KeyboardShortcutJobTests.ClickAt(settings, tabs.ConvertPointToView(new CoreGraphics.CGPoint(tabs.Bounds.Width * (i + 0.5) / tabs.Items.Length, tabs.Bounds.Height - 12), null));
				return tabs.Selected.View;
			}));
			// Bob's row in its groups table, then its Markup pop-up, where Deny is picked, clicked at their places
			Launched.OnMain(() =>
			{
				var table = settings.PermissionsView.Table;
				var row = table.RectForRow(rights.GroupList.FindIndex(g => g.Name == "bob@studio.test"));
				Jobs.KeyboardShortcutJobTests.ClickAt(settings, table.ConvertPointToView(new CoreGraphics.CGPoint(row.GetMidX(), row.GetMidY()), null));
			});
			Wait(() => Launched.OnMain(() => rights.PermissionList.Count == 6));
			Assert.Equal(RESTPermissionSetting.Allow, Markup(rights));
			Launched.OnMain(() =>
			{
				NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrDeny);
				Jobs.KeyboardShortcutJobTests.ClickIn(((PermissionView)settings.PermissionsView.PermissionView).PermissionButtons[rights.PermissionList.FindIndex(p => p.Type == (int)SessionPermissionType.ControlAnnotations)].PopupButton);
			});
			Wait(() => Launched.OnMain(() => Markup(rights)) == RESTPermissionSetting.Deny);
			Assert.DoesNotContain(SessionPermissionType.Markup, bob.GetMyPermissions().GetAwaiter().GetResult());
			Launched.OnMain(() => settings.OkPressed());
			Assert.Null(Launched.OnMain(() => NSApplication.SharedApplication.ModalWindow));
			var refused = Assert.Throws<LegacyStudioException>(() => bob.UploadMarkup(bob.Documents.Single(), 0, 0, got.Type, Encoding.UTF8.GetBytes(data)).GetAwaiter().GetResult());
			Assert.Equal(StudioServerHost.ErrorNotAllowed, refused.ErrorCode);
			Assert.Single(bob.GetMarkups(bob.Documents.Single()).GetAwaiter().GetResult());
			Assert.Single(Launched.OnMain(() => copy.Pages[0].Annotations.ToList()));


			// Ann finishes the session, saving its documents with their markups into a folder; Bob is told.
			int finished = 0;
			bob.SessionUpdated += () => Interlocked.Increment(ref finished);
			// by the Finish button of the session view her panel shows, clicked at its place
			var finish = Modal<FinishSessionDialog>(() => Jobs.KeyboardShortcutJobTests.ClickIn(Views<ToolStripButton>(panel).Single(b => b.ToolTip == Mirilix.Core.Localization.Properties.Resources.StrFinalizeSession)));
			string folder = Path.Combine(Launched.Files, "Finished");
			Launched.OnMain(() =>
			{
				finish.ViewModel.SaveOption = SaveOption.SaveInFolder;
				finish.ViewModel.SpecifiedFolderPath = folder;
				finish.ViewModel.ReportPath = folder;
				// Close files after finishing, ticked by a click on its box
				var close = Views<CheckmarkLabelView>(finish.ContentView).Single(c => c.Label.StringValue == Mirilix.Apple.Resources.Resources.StrCloseFilesAfter);
				Jobs.KeyboardShortcutJobTests.ClickIn(Views<NSButton>(close).Single());
				finish.OkPressed();
			});
			Wait(() => Launched.OnMain(() => Panel.Session == null) && finished == 1);
			Assert.Equal("Window", Launched.OnMain(() =>
			{
				var documents = Mirilix.Framework.Redline.Core.Documents;
				var saved = documents.Open(Path.Combine(folder, "Plans.pdf"), true, out Mirilix.PDF.Documents.DocumentOpenResultEnu result, false);
				documents.Close(saved, false);
				return saved.Pages[0].Annotations.Single().Subject;
			}));
			Assert.DoesNotContain(copy, Launched.OnMain(() => Mirilix.Framework.Redline.Core.Documents.ToList()));
			// The session report, written into the report folder, shows its title and the record's chat lines.
			string report = File.ReadAllText(Path.Combine(folder, "Review.pdf"));
			Assert.Contains("(Review) Tj", report);
			Assert.Contains(Launched.ShownText(Path.Combine(folder, "Review.pdf")), l => l.StartsWith("2. ") && l.EndsWith("  Ann: Hi Bob"));
			bob.Leave().GetAwaiter().GetResult();
			Launched.OnMain(() => { document.IsDirty = false; });
			Launched.Menu("File > Close");
		}

		[Fact]
		public void JoinBobsSessionByItsIdAWrongIdIsRefused()
		{
			Start();
			var panel = ShowSessions();
			var bob = Bob();
			var dialog = Modal<JoinByIDDialog>(() => Studio.RecentsViewModel.JoinByIDCommand.Execute(null));
			Launched.OnMain(() => Type(dialog.InputTextField, "000-000-000"));
			string shown = Answering(() => Launched.OnMain(() => dialog.OkPressed()));
			Assert.Contains(new LegacyStudioException(StudioServerHost.ErrorNoSuchSession).Message, shown);
			Assert.Null(Launched.OnMain(() => Panel.Session));

			dialog = Modal<JoinByIDDialog>(() => Studio.RecentsViewModel.JoinByIDCommand.Execute(null));
			// the ID typed, its OK button clicked
			Launched.OnMain(() =>
			{
				Type(dialog.InputTextField, bob.ID);
				Jobs.KeyboardShortcutJobTests.ClickIn(Views<NSButton>(dialog.ContentView).Single(b => b.Title == Mirilix.Apple.Resources.Resources.StrOk));
			});
			Wait(() => Launched.OnMain(() => Panel.Session != null && Panel.SessionAttendeesList.Count == 2));
			Assert.Equal("Bob's", Launched.OnMain(() => Panel.SessionTitle));
			Assert.False(Launched.OnMain(() => Panel.FinishSessionCommand.CanExecute(null)));

			// A document Bob adds reaches Ann's list and opens in a tab, from the session.
			bob.AddDocument(Launched.WritePdf("Details.pdf", 3)).GetAwaiter().GetResult();
			Wait(() => Launched.OnMain(() => Panel.SessionDocumentList.Count == 1));
			Launched.OnMain(() => Panel.OpenSessionDocumentCommand.Execute(Panel.SessionDocumentList[0]));
			Wait(() => Launched.OnMain(() => Launched.Core.ActiveDocument?.LocalFileName?.EndsWith("Details.pdf") == true));
			var opened = Launched.OnMain(() => Launched.Core.ActiveDocument);
			Assert.Contains(Path.Combine("SessionCache", bob.ID), opened.LocalFileName);
			Assert.Equal(3, Launched.OnMain(() => opened.Pages.Count));
			Launched.OnMain(() => { opened.IsDirty = false; });
			Launched.Menu("File > Close");
			// Ann adds Extra.pdf by the document list's add button: pending while it uploads, gone once the session
			// lists it; Bob's list holds it too, and it opens there whole.
			string extra = Launched.WritePdf("Extra.pdf", 2);
			var add = Launched.OnMain(() => Views<ToolStripButton>(panel).Single(b => b.ToolTip == Mirilix.Core.Localization.CoreLocBind.Strings.StrAddFiles));
			Wait(() => Launched.OnMain(() => !add.Hidden));
			// its panel offers PDF files only: notes.txt given there is not taken, so nothing is uploaded
			string notes = Path.Combine(Launched.Files, "notes.txt");
			File.WriteAllText(notes, "notes");
			NSApplication.QueueAnswers(notes);
			Assert.Empty(Launched.OnMain(() => { Jobs.KeyboardShortcutJobTests.Click(add); return Panel.PendingList.ToList(); }));
			NSApplication.QueueAnswers(extra);
			Assert.Equal(extra, Launched.OnMain(() => { Jobs.KeyboardShortcutJobTests.Click(add); return Panel.PendingList.Single().DocumentName; }));
			Wait(() => Launched.OnMain(() => Panel.PendingList.Count == 0 && Panel.SessionDocumentList.Any(d => d.Id.name == "Extra.pdf")));
			bob.RefreshDocuments().GetAwaiter().GetResult();
			Assert.DoesNotContain(bob.Documents, d => d.Id.name == "notes.txt");
			Assert.Equal(File.ReadAllBytes(extra), bob.DownloadDocument(bob.Documents.Single(d => d.Id.name == "Extra.pdf")).GetAwaiter().GetResult());
			// With the server down, Annex.pdf fails to upload: the upload issue dialog says so (Retry or Work Offline);
			// retried while the server is still down, it fails again and the dialog tells of the second failure (Delete too);
			// retried once the server is back, the session lists it and its pending row is gone.
			string annex = Launched.WritePdf("Annex.pdf", 1);
			var told = new List<string>();
			NSApplication.QueueModalAnswer(w => Retry((SessionUploadIssueDialog)w, told));
			NSApplication.QueueModalAnswer(w => { s_server.Stopped = false; Retry((SessionUploadIssueDialog)w, told); });
			s_server.Stopped = true;
			NSApplication.QueueAnswers(annex);
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.Click(add));
			Wait(() => Launched.OnMain(() => Panel.PendingList.Count == 0 && Panel.SessionDocumentList.Any(d => d.Id.name == "Annex.pdf")));
			Assert.Equal(new[] { "Annex.pdf " + Resources.StrUploadFailedMessageFirstTry, "Annex.pdf " + Resources.StrUploadFailedMessageSecondTry + " " + Resources.StrDeleteAction }, told);
			// Offline.pdf, failing to upload, is left pending by Work Offline: the Pending tab, shown by a click on its
			// header, lists it, and a click on its row opens it.
			string offline = Launched.WritePdf("Offline.pdf", 2);
			bool offlined = false;
			NSApplication.QueueModalAnswer(w =>
			{
				s_server.Stopped = false;
				Views<NSButton>(w.ContentView).Single(b => b.Title == Resources.StrWorkOffline).PerformClick(null);
				offlined = true;
			});
			s_server.Stopped = true;
			NSApplication.QueueAnswers(offline);
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.Click(add));
			Wait(() => Launched.OnMain(() => offlined));
			var pending = Launched.OnMain(() => Views<SessionTabHeaderView>(panel).Single(h => h.TitleLabel.StringValue == Resources.StrPending));
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(pending));
			Assert.False(Launched.OnMain(() => pending.TabView.Hidden));
			Wait(() => Launched.OnMain(() => Views<SessionPendingCell>(pending.TabView).Any()));
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(Views<SessionPendingCell>(pending.TabView).Single()));
			Wait(() => Launched.OnMain(() => Launched.Core.ActiveDocument?.LocalFileName == offline));
			Launched.Menu("File > Close");
			// Bob marks up page 2 of Details.pdf: Ann's record takes it, stamped with its time, on its document and page.
			string type = typeof(AnnotationSquare).ToString();
			bob.UploadMarkup(bob.Documents.Single(d => d.Id.name == "Details.pdf"), 0, 1, type, Encoding.UTF8.GetBytes("Rect=10,10,60,40\n")).GetAwaiter().GetResult();
			StudioSessionChat marked = null;
			Wait(() => (marked = Launched.OnMain(() => Panel.ChatList.LastOrDefault(c => c.Message == type))) != null);
			// The Report button: its settings, where 'Include attendees list' and the Date column, on by default, are
			// clicked off at their places, then the file named: the report has no attendees and no dates, while the
			// record's line for Bob's markup keeps its time, document and page.
			// Before, the Report's save panel cancelled: nothing fails and no file is written.
			int pdfs = Directory.GetFiles(Launched.Home, "*.pdf", SearchOption.AllDirectories).Length;
			List<string> report = null;
			Assert.Equal("", Launched.PrintedOnError(() =>
			{
				var cancelled = Modal<SessionReportDialog>(() => Panel.SessionReportCommand.Execute(null));
				NSApplication.QueueAnswers("");
				Launched.OnMain(cancelled.OkPressed);
				report = Report("Bobs.pdf");
			}));
			Assert.Equal(pdfs + 1, Directory.GetFiles(Launched.Home, "*.pdf", SearchOption.AllDirectories).Length);
			Assert.Contains("Bob's", report);
			Assert.DoesNotContain(Mirilix.Apple.Resources.Resources.StrAttendees, report);
			Assert.Contains($"{marked.Index}. {marked.Time.ToLocalTime().ToShortTimeString()}  Details.pdf  2  Bob: {type}", report);
			Launched.OnMain(() => Panel.LeaveSessionCommand.ExecuteAsync()).GetAwaiter().GetResult();
			Wait(() => !bob.GetAttendees().GetAwaiter().GetResult().Single(a => a.Name == "Ann").Online);
			// Back in, Ann is out of the session once Bob finishes it.
			Assert.True(Launched.OnMain(() => Studio.JoinSession(bob.ID)).GetAwaiter().GetResult());
			bob.Finish().GetAwaiter().GetResult();
			Wait(() => Launched.OnMain(() => Panel.Session == null));
		}

		/// <summary>Makes the session report by the Report button into pName, its 'Include attendees list' and Date column
		/// clicked at their places, each seen turned off; gives back the report's text.</summary>
		static List<string> Report(string pName)
		{
			string report = Path.Combine(Launched.Files, pName);
			var settings = Modal<SessionReportDialog>(() => Panel.SessionReportCommand.Execute(null));
			NSApplication.QueueAnswers(report);
			var shown = Launched.OnMain(() =>
			{
				Pages.PagesTests.Click(settings.OptionsButtons, 0);
				Pages.PagesTests.Click(settings.ColumnsButtons, 0);
				settings.OkPressed();
				return new[] { settings.OptionsButtons.Cells[0].State, settings.ColumnsButtons.Cells[0].State };
			});
			Assert.All(shown, s => Assert.Equal(NSCellStateValue.Off, s));
			Wait(() => File.Exists(report));
			return Launched.ShownText(report);
		}

		/// <summary>Notes what the upload issue dialog tells (the action it names, its message, and Delete when offered), then
		/// clicks its Retry.</summary>
		static void Retry(SessionUploadIssueDialog pDialog, List<string> pTold)
		{
			var shown = Views<NSView>(pDialog.ContentView).Where(v => !v.Hidden).ToList();
			var told = new[] { "Annex.pdf", Resources.StrUploadFailedMessageFirstTry, Resources.StrUploadFailedMessageSecondTry, Resources.StrDeleteAction };
			pTold.Add(string.Join(" ", told.Where(t => shown.Any(v => (v as NSTextField)?.StringValue == t || (v as NSButton)?.Title == t))));
			shown.OfType<NSButton>().Single(b => b.Title == Resources.StrRetry).PerformClick(null);
		}

		static RESTPermissionSetting Markup(SessionSettingsUserPermissionsViewModel pRights) =>
			(RESTPermissionSetting)pRights.PermissionList.Single(p => p.Type == (int)SessionPermissionType.ControlAnnotations).Allow;

		/// <summary>Runs pWork answering OK to the alerts it shows, and gives back what they said.</summary>
		static string Answering(Action pWork)
		{
			var shown = new StringWriter();
			var output = Console.Out;
			Console.SetOut(shown);
			NSApplication.QueueAnswers("OK");
			try
			{
				pWork();
				Wait(() => shown.ToString().Length > 0);
			}
			finally
			{
				Console.SetOut(output);
			}
			return shown.ToString();
		}

		static void Type(NSTextField pField, string pText)
		{
			pField.StringValue = pText;
			((EventHandler)typeof(NSTextField).GetField("Changed", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pField))?.Invoke(pField, EventArgs.Empty);
		}

		static T Modal<T>(Action pOpen) where T : NSWindow
		{
			NSApplication.SharedApplication.BeginInvokeOnMainThread(pOpen);
			T window = null;
			Wait(() => (window = Launched.OnMain(() => NSApplication.SharedApplication.ModalWindow as T)) != null);
			return window;
		}

		static void Wait(Func<bool> pDone)
		{
			for (int i = 0; i < 200 && !pDone(); i++)
				Thread.Sleep(50);
			Assert.True(pDone(), "timed out");
		}
	}
}
