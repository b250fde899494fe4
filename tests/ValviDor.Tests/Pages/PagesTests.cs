using System;
using System.IO;
using System.Linq;
using AppKit;
using Mac.Common;
using Mirilix.PDF;
using ValviDor.Tests.Launch;
using Xunit;
using Redline = Mirilix.Framework.Redline;
using ReduceSizes = PlatformCommon.ReduceFileSizeOptionsViewModel;
using Strings = Mirilix.Apple.Resources.Resources;

namespace ValviDor.Tests.Pages
{
	/// <summary>The page jobs through the launched program: features and their dialogs, down to the document and
	/// the file it is saved to (read back as the program reads a file).</summary>
	[Collection("Launched")]
	public class PagesTests
	{
		static void Run(string pFeature) => Launched.OnMain(() => Launched.Core.FeatureManager[pFeature].Execute(null, EventArgs.Empty));

		/// <summary>Closes the documents open now, unsaved.</summary>
		static void CloseAll() => Launched.OnMain(() =>
		{
			foreach (var d in Redline.Core.Documents.ToList())
			{
				d.IsDirty = false;
				Redline.Core.Documents.Close(d, false);
			}
		});

		static Document Reopen(string pPath) => new Documents(null).Open(pPath, true, out _);

		/// <summary>Saving as the features save, begun behind their registration call: the licence answer is the
		/// fixture's.</summary>
		static Mirilix.Core.Application.PDFSaver Saver() => new Mirilix.Core.Application.PDFSaver(
			Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetSaveOpenUtilities(), Launched.Core.IsRegistered, APreferences.Keg.DocumentSaveMode);

		static T Find<T>(NSView pView) where T : NSView =>
			pView as T ?? pView.Subviews.Select(Find<T>).FirstOrDefault(v => v != null);

		/// <summary>A click on the button of the matrix's cell in pRow, at its place in the window, as the user
		/// clicks it: rows go down from the matrix's top (AppKit's matrix is flipped), here found from its frame in its
		/// superview, which is not.</summary>
		internal static void Click(NSMatrix pMatrix, int pRow)
		{
			var f = pMatrix.Frame;
			Jobs.KeyboardShortcutJobTests.ClickAt(pMatrix.Window, pMatrix.Superview.ConvertPointToView(new CoreGraphics.CGPoint(f.X + pMatrix.CellSize.Height / 2,
				f.GetMaxY() - pRow * (pMatrix.CellSize.Height + pMatrix.IntercellSpacing.Height) - pMatrix.CellSize.Height / 2), null));
		}

		/// <summary>The Insert Pages dialog's answer: the placement picked from its menu (0 Before, 1 After), the radio of pRow
		/// clicked ('First Page', 'Last Page', 'Page:'), then the keys typed (Return presses OK).</summary>
		static Action<NSWindow> InsertAt(int pPlacement, int pRow, string pKeys) => w =>
		{
			var dialog = (InsertPagesDialog)w;
			dialog.InsertPagePlacement.PopupButton.SelectItem(pPlacement);
			dialog.InsertPagePlacement.PopupButton.PerformClick(null);
			Click(dialog.InsertRelativeTo, pRow);
			Jobs.KeyboardShortcutJobTests.Type(pKeys);
		};

		/// <summary>The Flatten dialog's matrix of the markups to flatten: all, all but the filtered, only the selected.</summary>
		static NSMatrix MarkupSelection(NSWindow pDialog) => (NSMatrix)typeof(FlattenDialog)
			.GetField("_markupSelectionRadio", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(pDialog);

		/// <summary>The mouse wheel turned over the Thumbnails table until the page's thumbnail is in the middle of it,
		/// then a click (or right-click) in the middle of that thumbnail, at its place in the window.</summary>
		internal static void ClickThumbnail(global::Mac.Common.Docks.Thumbnails.ThumbnailTableView pTable, int pPage, NSEventType pType = NSEventType.LeftMouseDown, NSEventModifierMask pFlags = 0) => Launched.OnMain(() =>
		{
			Jobs.KeyboardShortcutJobTests.WheelTo(pTable, pTable.RectForRow(pPage - 1));
			var cell = pTable.GetView(0, pPage - 1, false);
			var at = cell.ConvertPointToView(new CoreGraphics.CGPoint(cell.Bounds.Width / 2, cell.Bounds.Height / 2), null);
			foreach (var type in pType == NSEventType.LeftMouseDown ? new[] { pType, NSEventType.LeftMouseUp } : new[] { pType })
				NSApplication.SharedApplication.SendEvent(NSEvent.MouseEvent(type, at, pFlags, 0, pTable.Window.WindowNumber, null, 0, 1, 1));
		});

		/// <summary>The file given the open password pOpen and the permissions password "owner", saved encrypted at pLevel;
		/// with pAssemble false its permissions allow no changes.</summary>
		static string Protect(string pPath, string pOpen, Mirilix.PDF.Security.EncryptionLevelEnum pLevel, bool pAssemble = true) => Launched.OnMain(() =>
		{
			var doc = new Documents(null).Open(pPath, false, out _);
			doc.SetSecurity(pOpen, "owner", new Mirilix.PDF.Security.DocSecurityFlags { CanAssembleDocument = pAssemble, CanEdit = pAssemble }, pLevel);
			doc.Save();
			return pPath;
		});

		/// <summary>Answers the next open password prompt by typing in its field: pWrong (unless null) and Return, then pRight
		/// and Return; what it asked, whether it stayed after the wrong one and whether the right one closed it. A window
		/// left open (no prompt came, or the right password was refused) is closed, so the test fails rather than hangs.</summary>
		static System.Collections.Generic.List<(string Asked, bool Refused, bool Closed)> QueueOpenPassword(string pWrong, string pRight)
		{
			var asked = new System.Collections.Generic.List<(string, bool, bool)>();
			NSApplication.QueueModalAnswer(w =>
			{
				var dialog = w as DocumentPasswordDialog;
				if (dialog == null)
				{
					w.Close();
					return;
				}
				Jobs.KeyboardShortcutJobTests.ClickIn(dialog.InputTextField);
				Jobs.KeyboardShortcutJobTests.Type(pWrong == null ? "" : pWrong + "\r");
				bool refused = w.IsVisible;
				Jobs.KeyboardShortcutJobTests.Type(new string('\b', pWrong?.Length ?? 0) + pRight + "\r");
				asked.Add((dialog.InformationalLabel.StringValue, refused, !w.IsVisible));
				if (w.IsVisible)
					dialog.CancelPressed();
			});
			return asked;
		}

		[Fact]
		public void InsertBlankPageAndInsertPagesFromAFile()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WritePdf("insert5.pdf", 5));
			string two = Launched.WriteTextPdf("insert2.pdf", (200, 300, 0, new[] { "Inserted A" }), (200, 300, 90, new[] { "Inserted B" }));

			NSApplication.QueueModalAnswer(w => ((InsertBlankPageDialog)w).OkPressed());
			Run("Document.InsertBlankPage");
			Assert.Equal(6, doc.Pages.Count);
			Assert.Equal((612f, 792f), (doc.Pages[1].Width, doc.Pages[1].Height));

			// after page 2; a page past the last is refused
			bool refused = false;
			string typed = null;
			var picked = new System.Collections.Generic.List<nint>();
			NSApplication.QueueAnswers(two);
			NSApplication.QueueModalAnswer(w =>
			{
				var dialog = (InsertPagesDialog)w;
				// each radio picks itself where it shows: 'First Page' on top, 'Page:' at the bottom, beside the page field
				Click(dialog.InsertRelativeTo, 0);
				picked.Add(dialog.InsertRelativeTo.SelectedTag);
				Click(dialog.InsertRelativeTo, 2);
				picked.Add(dialog.InsertRelativeTo.SelectedTag);
				dialog.InsertPagePlacement.PopupButton.SelectItem(1);
				dialog.InsertPagePlacement.PopupButton.PerformClick(null);
				// the page field, clicked at its place and typed into
				Jobs.KeyboardShortcutJobTests.ClickIn(dialog.SpecifyPageInput);
				Jobs.KeyboardShortcutJobTests.Type("9");
				dialog.OkPressed();
				refused = w.IsVisible;
				// the refused text is selected: the next key replaces it
				Jobs.KeyboardShortcutJobTests.Type("2");
				typed = dialog.SpecifyPageInput.StringValue;
				dialog.OkPressed();
			});
			Run("Document.InsertPages");
			Assert.Equal(new nint[] { (int)InsertPagesViewModel.RelativeToOptions.First, (int)InsertPagesViewModel.RelativeToOptions.Specific }, picked);
			Assert.True(refused);
			Assert.Equal("2", typed);
			Assert.Equal(8, doc.Pages.Count);
			Assert.Equal(new[] { 200f, 300f }, new[] { doc.Pages[2].Width, doc.Pages[3].Width });
			Assert.Equal(90, doc.Pages[3].Rotate);

			// after the last page: at the end, from a copy with an open password, asked for
			NSApplication.QueueAnswers(Protect(Launched.WriteTextPdf("insert2-locked.pdf", (200, 300, 0, new[] { "Inserted A" }), (200, 300, 90, new[] { "Inserted B" })),
				"u2", Mirilix.PDF.Security.EncryptionLevelEnum.RC4_128));
			var asked = QueueOpenPassword("u6", "u2");
			NSApplication.QueueModalAnswer(InsertAt(1, 1, "\r"));
			Run("Document.InsertPages");
			Assert.Equal((string.Format(Strings.PasswordMessage, "insert2-locked.pdf"), true, true), asked.Single());
			Assert.Equal(10, doc.Pages.Count);
			Assert.Equal(new[] { 200f, 300f }, new[] { doc.Pages[8].Width, doc.Pages[9].Width });
			// saved, the inserted pages show their own text
			Launched.OnMain(() => doc.Save());
			Assert.Equal(new[] { "Inserted A", "Inserted B", "Inserted A", "Inserted B" }, Launched.ShownText(doc.FullFileName));
			Assert.Equal(new[] { 200f, 300f }, Reopen(doc.FullFileName).Pages.Skip(2).Take(2).Select(p => p.Width).ToArray());
			CloseAll();

			// before page 2 of a 5-page document: the new pages are pages 2-3, after the old page 1
			doc = Launched.Open(Launched.WritePdf("before5.pdf", 5));
			NSApplication.QueueAnswers(two);
			NSApplication.QueueModalAnswer(InsertAt(0, 2, "2\r"));
			Run("Document.InsertPages");
			Launched.OnMain(() => doc.Save());
			Assert.Equal(new[] { 612f, 200f, 300f, 612f, 612f, 612f, 612f }, Reopen(doc.FullFileName).Pages.Select(p => p.Width));
			CloseAll();

			// 'Page:' 3, After, Return; opened again it shows page 3 and After, and Return left as shown inserts after page 3;
			// into a 2-page document the remembered page 3 is shown and refused with the dialog's message, nothing inserted
			doc = Launched.Open(Launched.WriteTextPdf("after3.pdf", Enumerable.Range(1, 5).Select(i => (612, 792, 0, new[] { "Page " + i })).ToArray()));
			NSApplication.QueueAnswers(two);
			NSApplication.QueueModalAnswer(InsertAt(1, 2, "3\r"));
			Run("Document.InsertPages");
			var shown = new System.Collections.Generic.List<(nint, string, string, bool)>();
			Action<NSWindow> returnAsShown = w =>
			{
				var dialog = (InsertPagesDialog)w;
				var seen = (dialog.InsertRelativeTo.SelectedTag, dialog.SpecifyPageInput.StringValue, dialog.InsertPagePlacement.PopupButton.TitleOfSelectedItem);
				Jobs.KeyboardShortcutJobTests.Type("\r");
				shown.Add((seen.SelectedTag, seen.StringValue, seen.TitleOfSelectedItem, w.IsVisible));
				if (w.IsVisible)
					dialog.CancelPressed();
			};
			NSApplication.QueueAnswers(two);
			NSApplication.QueueModalAnswer(returnAsShown);
			Run("Document.InsertPages");
			Assert.True(Launched.OnMain(() => NSApplication.SharedApplication.Validate(NSApplication.SharedApplication.FindMenuItem("File > Save"))));
			Launched.OnMain(() => doc.Save());
			Assert.Equal(new[] { "Page 1", "Page 2", "Page 3", "Inserted A", "Inserted B", "Inserted A", "Inserted B", "Page 4", "Page 5" }, Launched.ShownText(doc.FullFileName));
			CloseAll();
			doc = Launched.Open(Launched.WriteTextPdf("into2.pdf", (612, 792, 0, new[] { "Two 1" }), (612, 792, 0, new[] { "Two 2" })));
			NSApplication.QueueAnswers(two, Strings.StrOk);
			NSApplication.QueueModalAnswer(returnAsShown);
			Assert.Contains(Strings.StrEnterPageRange, Launched.Printed(() => Run("Document.InsertPages")));
			var specific = (nint)(int)InsertPagesViewModel.RelativeToOptions.Specific;
			Assert.Equal(new[] { (specific, "3", Strings.StrAfter, false), (specific, "3", Strings.StrAfter, true) }, shown);
			Assert.Equal((2, false), (doc.Pages.Count, doc.IsDirty));
			CloseAll();

			// before the first page, Interleave Pages ticked, two files picked together: their pages take turns, in the
			// order picked, before each old page
			doc = Launched.Open(Launched.WriteTextPdf("interleave3.pdf", Enumerable.Range(1, 3).Select(i => (612, 792, 0, new[] { "Old " + i })).ToArray()));
			NSApplication.QueueAnswers(Launched.WriteTextPdf("fronts.pdf", (612, 792, 0, new[] { "Front 1" }), (612, 792, 0, new[] { "Front 2" }))
				+ ";" + Launched.WriteTextPdf("backs.pdf", (612, 792, 0, new[] { "Back 1" }), (612, 792, 0, new[] { "Back 2" })));
			NSApplication.QueueModalAnswer(w =>
			{
				InsertAt(0, 0, "")(w);
				Jobs.KeyboardShortcutJobTests.ClickIn(Jobs.BookmarkJobTests.Find<NSButton>(((InsertPagesDialog)w).InterleavePages, b => true));
				Jobs.KeyboardShortcutJobTests.Type("\r");
			});
			Run("Document.InsertPages");
			Launched.OnMain(() => doc.Save());
			Assert.Equal(new[] { "Front 1", "Back 1", "Old 1", "Front 2", "Back 2", "Old 2", "Old 3" }, Launched.ShownText(doc.FullFileName));
			CloseAll();
		}
	
		[Fact]
		public void CombineTwoFilesAndSaveTheNewDocument()
		{
			Launched.Start();
			string three = Launched.WritePlanPdf("combine3.pdf"), two = Launched.WriteTextPdf("combine2.pdf", (200, 300, 90, new[] { "Detail A" }), (200, 300, 0, new[] { "Detail B" }));
			string target = Path.Combine(Launched.Files, "combined.pdf");
			// with the Thumbnails tab shown (of a document), then every document closed
			Launched.Open(two);
			Assert.True(Launched.Menu("View > Tabs > Thumbnails"));
			CloseAll();
			// the second file given an open password, asked for as it is added
			Protect(two, "u2", Mirilix.PDF.Security.EncryptionLevelEnum.AES_128);
			NSApplication.QueueModalAnswer(w =>
			{
				var dialog = (CombineDocumentsDialog)w;
				NSApplication.QueueAnswers(three + ";" + two);
				dialog.AddButton.PerformClick(null);
				dialog.OkPressed();
			});
			var asked = QueueOpenPassword("u6", "u2");
			Run("CombinePDFs");
			Assert.Equal((string.Format(Strings.PasswordMessage, "combine2.pdf"), true, true), asked.Single());
			var combined = Launched.OnMain(() => Launched.Core.ActiveDocument);
			Assert.Equal(5, combined.Pages.Count);
			Assert.True(combined.IsNew);
			// the Thumbnails tab lists every page of it
			Assert.Equal(5, Launched.OnMain(() => (int)((global::Mac.Common.Docks.Thumbnails.ThumbnailTab)Redline.Core.DockTabs["Thumbnails"]).TableView.RowCount));

			NSApplication.QueueAnswers(target);
			Assert.True(Launched.OnMain(() => Saver().Save(combined)));
			var saved = Reopen(target);
			Assert.Equal(5, saved.Pages.Count);
			Assert.Equal(new[] { 0, 90, 0 }, saved.Pages.Skip(2).Select(p => p.Rotate).ToArray());
			Assert.Equal(new[] { "Detail A", "Detail B" }, Launched.ShownText(target).TakeLast(2));
			CloseAll();
		}

		// Replace Pages from a file with an open password: asked for, a wrong one refused, the right one replaces the pages
		// from the active page on; a file whose permissions allow no changes is refused after its right password
		[Fact]
		public void ReplacePagesFromAPasswordProtectedFile()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WriteTextPdf("replace3.pdf", (612, 792, 0, new[] { "Old 1" }), (612, 792, 0, new[] { "Old 2" }), (612, 792, 0, new[] { "Old 3" })));
			NSApplication.QueueAnswers(Protect(Launched.WriteTextPdf("e2.pdf", (200, 300, 0, new[] { "New 1" }), (200, 300, 0, new[] { "New 2" })),
				"u2", Mirilix.PDF.Security.EncryptionLevelEnum.RC4_128));
			var asked = QueueOpenPassword("u6", "u2");
			Run("Document.ReplacePages");
			Assert.Equal((string.Format(Strings.PasswordMessage, "e2.pdf"), true, true), asked.Single());
			Launched.OnMain(() => doc.Save());
			Assert.Equal(new[] { "New 1", "New 2", "Old 3" }, Launched.ShownText(doc.FullFileName));

			string aes = Protect(Launched.WriteTextPdf("aes256.pdf", (400, 400, 0, new[] { "Locked" })), "u6", Mirilix.PDF.Security.EncryptionLevelEnum.AES_256, false);
			NSApplication.QueueAnswers(aes, "OK");
			QueueOpenPassword(null, "u6");
			Assert.Contains(string.Format(Strings.StrTheFileXIsProtectedCannotBeUsedByReplacePages, aes), Launched.Printed(() => Run("Document.ReplacePages")));
			Assert.Equal(200f, doc.Pages[0].Width);
			CloseAll();
		}

		[Fact]
		public void CombineSelectPagesTakesARangeByOkAndCancelLeavesIt()
		{
			Launched.Start();
			string three = Launched.WriteTextPdf("select3.pdf", (200, 300, 0, new[] { "Sheet one" }), (200, 300, 0, new[] { "Sheet two" }), (200, 300, 0, new[] { "Sheet three" }));
			string one = Launched.WriteTextPdf("select1.pdf", (200, 300, 0, new[] { "Cover" }));
			string target = Path.Combine(Launched.Files, "selected.pdf");
			CloseAll();
			var behind = Launched.Open(one);
			bool closed = false;
			string copied = null;
			NSApplication.QueueModalAnswer(w =>
			{
				var dialog = (CombineDocumentsDialog)w;
				var table = dialog.DocumentChooser.TableView;
				Action<int> row = r => Jobs.KeyboardShortcutJobTests.ClickAt(w, table.ConvertPointToView(new CoreGraphics.CGPoint(20, table.RectForRow(r).GetMidY()), null));
				NSApplication.QueueAnswers(three + ";" + one);
				Jobs.KeyboardShortcutJobTests.ClickIn(dialog.AddButton);
				// the first file's Select Pages: Custom range, 2-3 typed, OK
				row(0);
				Jobs.KeyboardShortcutJobTests.ClickIn(dialog.ModifyButton);
				var range = Find<PageRangeView>(w.AttachedSheet.ContentView);
				Click(range.PageSelectionRadio, 1);
				Jobs.KeyboardShortcutJobTests.ClickIn(range.PageRangeField.TextField);
				Jobs.KeyboardShortcutJobTests.Type("2-3");
				// the Edit keys in the sheet's field: Cmd-A, Cmd-C, a slip typed over it, Cmd-A, Cmd-V bring the range back
				Action<string, ushort> cmd = (k, c) => Jobs.KeyboardShortcutJobTests.Send(k, c, NSEventModifierMask.CommandKeyMask);
				cmd("a", 0); cmd("c", 8); Jobs.KeyboardShortcutJobTests.Type("9"); cmd("a", 0); cmd("v", 9);
				copied = range.PageRangeField.TextField.StringValue;
				ClickTitled(w.AttachedSheet, Mirilix.Apple.Resources.Resources.StrOk);
				// shown again, 1 typed, Cancel
				row(1);
				row(0);
				Jobs.KeyboardShortcutJobTests.ClickIn(dialog.ModifyButton);
				Jobs.KeyboardShortcutJobTests.ClickIn(Find<PageRangeView>(w.AttachedSheet.ContentView).PageRangeField.TextField);
				Jobs.KeyboardShortcutJobTests.Type("\b\b\b1");
				ClickTitled(w.AttachedSheet, Mirilix.Apple.Resources.Resources.StrCancel);
				closed = w.AttachedSheet == null;
				ClickTitled(w, Mirilix.Apple.Resources.Resources.StrOk);
			});
			Run("CombinePDFs");
			Assert.True(closed);
			Assert.Equal("2-3", copied);
			Assert.Equal((1, 0), Launched.OnMain(() => (behind.Pages.Count, behind.Pages[0].Annotations.Count)));
			var combined = Launched.OnMain(() => Launched.Core.ActiveDocument);
			NSApplication.QueueAnswers(target);
			Assert.True(Launched.OnMain(() => Saver().Save(combined)));
			Assert.Equal(new[] { "Sheet two", "Sheet three", "Cover" }, Launched.ShownText(target));
			CloseAll();
		}

		[Fact]
		public void ExtractWritesTheRangeAsAPdfAndABadRangeIsRefused()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WriteTextPdf("extract5.pdf", (612, 792, 0, new[] { "Page one" }), (300, 400, 0, new[] { "Page two" }),
				(300, 400, 270, new[] { "Page three" }), (612, 792, 0, null), (612, 792, 0, null)));
			string target = Path.Combine(Launched.Files, "extracted.pdf");
			bool refused = false;
			NSApplication.QueueModalAnswer(w =>
			{
				// a click in the custom range field chooses Custom, and takes the range typed
				Jobs.KeyboardShortcutJobTests.ClickIn(Find<PageRangeView>(((NSPanel)w).ContentView).PageRangeField.TextField);
				Jobs.KeyboardShortcutJobTests.Type("4-9");
				NSApplication.QueueAnswers("OK");
				((ExtractPagesDialog)w).OkPressed();
				refused = w.IsVisible;
				w.Close();
			});
			Run("Document.ExtractPages");
			Assert.True(refused);

			// behind the registration call that the dialog's OK makes
			var extract = (global::Mac.Common.User.ExtractPagesFeature)Launched.OnMain(() => Launched.Core.FeatureManager["Document.ExtractPages"]);
			NSApplication.QueueAnswers(target);
			Assert.True(Launched.OnMain(() => Saver().SaveAs(extract.ViewModel.ExtractPagesToNewDocument(new System.Collections.Generic.List<int> { 1, 2 }, "pages"), null, null, null)));
			var extracted = Reopen(target);
			Assert.Equal(new[] { 0, 270 }, extracted.Pages.Select(p => p.Rotate).ToArray());
			Assert.Equal(300f, extracted.Pages[0].MediaBox.Width);
			Assert.Equal(new[] { "Page two", "Page three" }, Launched.ShownText(target));
			Assert.Equal(5, doc.Pages.Count);

			// to one file, with "Delete pages after extracting" ticked (behind the registration calls of the dialog's OK
			// and of its saving): a cancelled save panel keeps the pages, a save deletes them
			var pages = new System.Collections.Generic.List<int> { 1, 2 };
			var ticked = new global::Mac.Common.User.ExtractPagesViewModel(Saver(), null) { DeletePagesAfterExtracting = true };
			foreach (var (answer, left) in new[] { ("", 5), (target, 3) })
			{
				NSApplication.QueueAnswers(answer);
				Launched.OnMain(() => ticked.GetType().GetMethod("SaveExtractedDocument", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.Invoke(ticked, new object[] { pages, new System.Collections.Generic.List<Document> { ticked.ExtractPagesToNewDocument(pages, "pages") } }));
				Assert.Equal(left, doc.Pages.Count);
			}

			// Current picked and "Delete pages after extracting" ticked, then All picked: the box is disabled and unticked, so
			// OK (which reads it) deletes no page
			var states = new System.Collections.Generic.List<bool>();
			NSApplication.QueueModalAnswer(w =>
			{
				var radio = Find<PageRangeView>(((NSPanel)w).ContentView).PageSelectionRadio;
				var box = Jobs.BookmarkJobTests.Find<CheckmarkLabelView>(w.ContentView, c => c.Label.StringValue == Strings.StrDeletePagesAfterExtraction);
				Click(radio, 1);
				ClickTitled(w, Strings.StrDeletePagesAfterExtraction);
				states.Add(box.State);
				Click(radio, 0);
				states.Add(box.State);
				w.Close();
			});
			Run("Document.ExtractPages");
			Assert.Equal(new[] { true, false }, states);
			CloseAll();
		}
	
		[Fact]
		public void RotateAndDeletePagesUndoRedoThemAndSave()
		{
			Launched.Start();
			string path = Launched.WritePdf("rotate5.pdf", 5);
			var doc = Launched.Open(path);
			Run("Document.RotatePageClockwise");
			Assert.Equal(90, doc.Pages[0].Rotate);
			// behind the registration call of Delete Pages' OK
			Launched.OnMain(() => Launched.Core.DeletePages(Launched.Core.ActiveDocumentContext, new System.Collections.Generic.List<int> { 3, 4 }));
			Assert.Equal(3, doc.Pages.Count);

			Run("Edit.Undo");
			Assert.Equal(5, doc.Pages.Count);
			Run("Edit.Undo");
			Assert.Equal(0, doc.Pages[0].Rotate);
			Run("Edit.Redo");
			Run("Edit.Redo");
			Assert.Equal((3, 90), (doc.Pages.Count, doc.Pages[0].Rotate));
			// every page selected in Thumbnails, then Delete Pages: a document keeps a page, so it is refused
			Assert.True(Launched.Menu("View > Tabs > Thumbnails"));
			Launched.OnMain(() => ((global::Mac.Common.Docks.Thumbnails.ThumbnailTab)Redline.Core.DockTabs["Thumbnails"]).TableView.SelectAll(null));
			Run("Document.DeletePages");
			Assert.Equal(3, doc.Pages.Count);

			Assert.True(Launched.OnMain(() => Saver().Save(doc)));
			Assert.False(doc.IsDirty);
			var saved = Reopen(path);
			Assert.Equal(new[] { 90, 0, 0 }, saved.Pages.Select(p => p.Rotate).ToArray());

			// every document closed, then a document of 15 pages (601 to 615 wide) opened, in Thumbnails: page 4 clicked, then
			// page 6, further down, Shift-clicked, and Delete Pages from its right-click menu deletes pages 4 to 6
			CloseAll();
			var fifteen = Launched.Open(Launched.WriteTextPdf("fifteen.pdf", Enumerable.Range(601, 15).Select(w => (w, 792, 0, new[] { "Page " + (w - 600) })).ToArray()));
			// (Next Page first: after a relaunch in this process the Thumbnails tab built by the launch before hears of the
			// document only at a page switch; its thumbnails, posted to the main loop, are waited for)
			Assert.True(Launched.Menu("View > Navigate > Next Page"));
			var table = Launched.OnMain(() => ((global::Mac.Common.Docks.Thumbnails.ThumbnailTab)Redline.Core.DockTabs["Thumbnails"]).TableView);
			for (int i = 0; i < 50 && Launched.OnMain(() => table.RowCount) != 15; i++)
				System.Threading.Thread.Sleep(100);
			// the thumbnails posted after the rows are laid out before a row is clicked
			Launched.Settle();
			ClickThumbnail(table, 4);
			ClickThumbnail(table, 6, pFlags: NSEventModifierMask.ShiftKeyMask);
			NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrFeatureDeletePages);
			ClickThumbnail(table, 6, NSEventType.RightMouseDown);
			Func<float[]> widths = () => Launched.OnMain(() => fifteen.Pages.Select(p => p.Width).ToArray());
			Assert.Equal(new[] { 601f, 602, 603 }.Concat(Enumerable.Range(607, 9).Select(w => (float)w)), widths());
			// Edit > Undo brings the three pages back into Thumbnails, Redo takes them out again
			Assert.True(Launched.Menu("Edit > Undo"));
			Launched.Settle();
			Assert.Equal((15, 15), Launched.OnMain(() => (fifteen.Pages.Count, (int)table.RowCount)));
			Assert.True(Launched.Menu("Edit > Redo"));
			Launched.Settle();
			Assert.Equal((12, 12), Launched.OnMain(() => (fifteen.Pages.Count, (int)table.RowCount)));
			// after Last Page, First Page shows the first pages again, where page 2, right-clicked, is cut, and pasted after page 1
			Assert.True(Launched.Menu("View > Navigate > Last Page"));
			Assert.True(Launched.Menu("View > Navigate > First Page"));
			NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrCutPages);
			ClickThumbnail(table, 2, NSEventType.RightMouseDown);
			Assert.Equal(new[] { 601f, 603, 607 }, widths().Take(3));
			NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrPastePages);
			ClickThumbnail(table, 1, NSEventType.RightMouseDown);
			Assert.Equal(new[] { 601f, 602, 603, 607 }, widths().Take(4));
			// page 2 clicked, Cmd-C and Cmd-V copy and paste it (the Edit menu's keys reach the Thumbnails list); Cmd-Z
			// undoes the paste, one step; Cmd-M minimizes the window
			ClickThumbnail(table, 2);
			Jobs.KeyboardShortcutJobTests.Press("c", 8, NSEventModifierMask.CommandKeyMask);
			Jobs.KeyboardShortcutJobTests.Press("v", 9, NSEventModifierMask.CommandKeyMask);
			Assert.Equal(new[] { 601f, 602, 602, 603, 607 }, widths().Take(5));
			Jobs.KeyboardShortcutJobTests.Press("z", 6, NSEventModifierMask.CommandKeyMask);
			Assert.Equal(new[] { 601f, 602, 603, 607 }, widths().Take(4));
			var window = Launched.OnMain(() => table.Window);
			Jobs.KeyboardShortcutJobTests.Press("m", 46, NSEventModifierMask.CommandKeyMask);
			Assert.True(Launched.OnMain(() => window.IsMiniaturized));
			Launched.OnMain(() => window.Deminiaturize(null));
			// a rectangle drawn, then clicked on its edge (the page takes the keys from the list): Cmd-C and Cmd-V copy it
			var page = Launched.OnMain(() => { Jobs.Canvas.Run("Markup.Rectangle"); Jobs.Canvas.Drag(100, 100, 220, 200); return fifteen.Pages[Launched.Core.ActiveDocumentContext.ActivePageIndex]; });
			Launched.OnMain(() => Jobs.Canvas.ClickAt(100, 150));
			Jobs.KeyboardShortcutJobTests.Press("c", 8, NSEventModifierMask.CommandKeyMask);
			Jobs.KeyboardShortcutJobTests.Press("v", 9, NSEventModifierMask.CommandKeyMask);
			Assert.Equal((2, 12), Launched.OnMain(() => (page.Annotations.Count, fifteen.Pages.Count)));
			CloseAll();
		}
	
		[Fact]
		public void RenameAPageLabelInTheThumbnailsTabAndSaveIt()
		{
			Launched.Start();
			string path = Launched.WriteTextPdf("labels.pdf", Enumerable.Range(1, 3).Select(i => (612, 792, 0, new[] { "Sheet " + i })).ToArray());
			var doc = Launched.Open(path);
			Assert.True(Launched.Menu("View > Tabs > Thumbnails"));
			Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActivePageIndex = 1);
			var table = Launched.OnMain(() => ((global::Mac.Common.Docks.Thumbnails.ThumbnailTab)Redline.Core.DockTabs["Thumbnails"]).TableView);
			Run("Document.PageLabelRename");
			// the editor opens on the page's row with its label; ending the edit sets it
			var editor = Launched.OnMain(() => table.GetView(0, 1, false).Subviews.OfType<NSTextField>().Single());
			Assert.Equal("2", editor.StringValue);
			Launched.OnMain(() => { editor.StringValue = "A-2"; editor.EndEditing(null); });
			Assert.Equal(new[] { "1", "A-2", "3" }, doc.Pages.Select(p => p.PageLabel(false)).ToArray());
			// on page 3, clicked (the caret at the end), typed over, then Escape: the editor goes and the label stays
			Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActivePageIndex = 2);
			Run("Document.PageLabelRename");
			var row3 = Launched.OnMain(() => table.GetView(0, 2, false));
			Assert.Equal("B-3", Launched.OnMain(() =>
			{
				var field = row3.Subviews.OfType<NSTextField>().Single();
				Jobs.KeyboardShortcutJobTests.WheelTo(field, field.Bounds);
				Jobs.KeyboardShortcutJobTests.ClickIn(field);
				Jobs.KeyboardShortcutJobTests.Type("\bB-3");
				return field.StringValue;
			}));
			Jobs.KeyboardShortcutJobTests.Press("\u001b", 53);
			Assert.Empty(Launched.OnMain(() => row3.Subviews.OfType<NSTextField>().ToArray()));
			Assert.Equal("3", doc.Pages[2].PageLabel(false));
			// page 1 clicked, then right-clicked, Re-Label from its menu: the label typed at once, with a slip, End, Backspace, 'r'
			// and Return, no click in the field first: the last character replaced (End left the caret), page 1 still shown
			ClickThumbnail(table, 1);
			NSApplication.QueueAnswers(Strings.StrReLabel);
			ClickThumbnail(table, 1, NSEventType.RightMouseDown);
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.Type("Coz\bvex\uF72B\br\r"));
			Assert.Empty(Launched.OnMain(() => table.GetView(0, 0, false).Subviews.OfType<NSTextField>().ToArray()));
			Assert.Equal(new[] { "Cover", "A-2", "3" }, doc.Pages.Select(p => p.PageLabel(false)).ToArray());
			Assert.Equal(0, Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActivePageIndex));

			// the rename enables Save; saving, behind the registration call Save makes
			Assert.True(Launched.OnMain(() => Launched.Core.FeatureManager["Document.Save"].Enabled));
			Assert.True(Launched.OnMain(() => Saver().Save(doc)));
			Assert.Equal(new[] { "Cover", "A-2", "3" }, Reopen(path).Pages.Select(p => p.PageLabel(false)).ToArray());

			// a rectangle drawn and its comment typed in the Properties tab (an undo step); then pages 1 and 3, right-clicked,
			// Re-Label, typed over to 'Title' and '' at once with Return; Cmd-Z undoes the comment, and the labels set since stay
			var box = Launched.OnMain(() => { Jobs.Canvas.Run("Markup.Rectangle"); Jobs.Canvas.Drag(100, 100, 220, 200); return doc.Pages.SelectMany(p => p.Annotations).Single(); });
			Assert.True(Launched.Menu("View > Tabs > Properties"));
			string comment = box.Contents;
			Launched.OnMain(() => Jobs.Canvas.ClickAt(100, 150));
			Markups.MarkupJobTests.TypeComments("Door");
			Assert.Equal("Door", box.Contents);
			Assert.True(Launched.Menu("View > Tabs > Thumbnails"));
			foreach (var (page, keys) in new[] { (1, "\bTitle"), (3, "\b") })
			{
				NSApplication.QueueAnswers(Strings.StrReLabel);
				ClickThumbnail(table, page, NSEventType.RightMouseDown);
				Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.Type(keys));
				Jobs.KeyboardShortcutJobTests.Press("\r", 36);
			}
			Assert.Equal(new[] { "Title", "A-2", "" }, doc.Pages.Select(p => p.PageLabel(false)).ToArray());
			Jobs.KeyboardShortcutJobTests.Press("z", 6, NSEventModifierMask.CommandKeyMask);
			Assert.Equal(comment, box.Contents);
			Assert.Equal(new[] { "Title", "A-2", "" }, doc.Pages.Select(p => p.PageLabel(false)).ToArray());
			// saved (File > Save enabled) with the labels as /PageLabels, and read back with them
			Assert.True(Launched.OnMain(() => NSApplication.SharedApplication.Validate(NSApplication.SharedApplication.FindMenuItem("File > Save"))));
			Launched.OnMain(() => doc.Save());
			Assert.Contains("/PageLabels", File.ReadAllText(path));
			var read = Reopen(path);
			Assert.Equal(new[] { "Title", "A-2", "" }, read.Pages.Select(p => p.PageLabel(false)).ToArray());
			Assert.Equal(comment, read.Pages.SelectMany(p => p.Annotations).Single().Contents);
			CloseAll();
		}

		[Fact]
		public void CloseWithUnsavedChangesAnswersCancelDontSaveAndSave()
		{
			Launched.Start();
			string path = Launched.WritePdf("close3.pdf", 3);
			var doc = Launched.Open(path);
			Run("Document.RotatePageClockwise");

			NSApplication.QueueModalAnswer(w => ((SaveChangesDialog)w).CancelPressed());
			Run("View.CloseTab");
			Assert.True(Launched.OnMain(() => Redline.Core.Documents.Contains(doc)));

			NSApplication.QueueModalAnswer(w => ((SaveChangesDialog)w).NoPressed());
			Run("View.CloseTab");
			Assert.False(Launched.OnMain(() => Redline.Core.Documents.Contains(doc)));
			Assert.Equal(0, Reopen(path).Pages[0].Rotate);

			// Save: behind the registration call the dialog's OK makes; a cancelled Save As panel saves nothing
			doc = Launched.Open(path);
			Run("Document.RotatePageClockwise");
			NSApplication.QueueAnswers("");
			Assert.False(Launched.OnMain(() => Saver().SaveAs(doc, null, null, null)));
			// Return presses the prompt's default button, Yes, which saves: it first asks for the licence, whose key files
			// are not here, so nothing is saved and the prompt stays (then cancelled)
			string pressed = null;
			NSApplication.QueueModalAnswer(w =>
			{
				try { Jobs.KeyboardShortcutJobTests.Type("\r"); }
				catch (Exception ex) { pressed = ex.ToString(); }
				((SaveChangesDialog)w).CancelPressed();
			});
			Run("View.CloseTab");
			Assert.Matches(@"LicenseMac\.Key[\s\S]*SaveChangesDialog\.OkPressed", pressed);
			Assert.True(Launched.OnMain(() => Redline.Core.Documents.Contains(doc)));
			Assert.True(Launched.OnMain(() => Saver().SaveAll(new[] { doc })));
			Run("View.CloseTab");
			Assert.False(Launched.OnMain(() => Redline.Core.Documents.Contains(doc)));
			Assert.Equal(90, Reopen(path).Pages[0].Rotate);
		}
	
		[Fact]
		public void ExportAsPngWritesAnImagePerPageAndACancelledPanelWritesNothing()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WritePdf("export2.pdf", (200, 100, 0), (200, 100, 90)));
			string folder = Directory.CreateDirectory(Path.Combine(Launched.Files, "export")).FullName;
			NSApplication.QueueAnswers("");
			Run("Document.ExportAsPNG");
			Assert.Empty(Directory.GetFiles(folder));

			// behind the registration call that Export makes
			var progress = new Mirilix.Core.Application.ProgressDialogViewModel();
			var exporter = new Mirilix.Core.Application.FileExporterHandler(new MacPDFToImage(Mirilix.Core.Application.PDFToImageDescriptor.CreateFromPreferences()), Launched.Core.IsRegistered, null);
			Assert.True(Launched.OnMain(() => exporter.Export(doc, Path.Combine(folder, "export.png"), new System.Collections.Generic.List<int> { 0, 1 }, false, progress)).Result);
			Assert.Equal(new[] { "export_1.png", "export_2.png" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n).ToArray());

			// the plan as File > Export > TIFF and GIF export it past their registration call (the licence, which the menu
			// items ask for first, is not had here): every page, under the progress dialog while the export runs, which
			// closes when it ends; the files opened once written. The TIFF holds a page each
			// (read with LibTiff), the GIFs are a file each (ImageSharp), each an image of its page's size (the second turned)
			// at the export's resolution
			var plan = Launched.Open(Launched.WritePlanPdf("export-plan.pdf"));
			float scale = Mirilix.Core.Application.PDFToImageDescriptor.CreateFromPreferences().Resolution / 72f;
			var sizes = new[] { (612, 792), (792, 612), (612, 792) }.Select(p => ((int)(p.Item1 * scale + 0.5f), (int)(p.Item2 * scale + 0.5f))).ToArray();
			string opened = Launched.Printed(() =>
			{
				foreach (string name in new[] { "plan.tif", "plan.gif" })
					Assert.True(Launched.OnMain(() =>
					{
						var task = exporter.Export(plan, Path.Combine(folder, name), new System.Collections.Generic.List<int> { 0, 1, 2 }, true, progress = new Mirilix.Core.Application.ProgressDialogViewModel());
						if (!task.IsCompleted)
							new ProgressDialog(progress, name).RunModal();
						return task;
					}).Result);
			});
			Assert.Contains("Open " + Path.Combine(folder, "plan_3.gif"), opened);
			using (var tiff = BitMiracle.LibTiff.Classic.Tiff.Open(Path.Combine(folder, "plan.tif"), "r"))
				Assert.Equal(sizes, Enumerable.Range(0, tiff.NumberOfDirectories()).Select(i =>
				{
					tiff.SetDirectory((short)i);
					var size = (tiff.GetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGEWIDTH)[0].ToInt(), tiff.GetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGELENGTH)[0].ToInt());
					return tiff.ReadRGBAImage(size.Item1, size.Item2, new int[size.Item1 * size.Item2]) ? size : (0, 0);
				}).ToArray());
			Assert.Equal(sizes, Enumerable.Range(1, 3).Select(i =>
			{
				using (var image = SixLabors.ImageSharp.Image.Load(Path.Combine(folder, "plan_" + i + ".gif")))
					return (image.Width, image.Height);
			}).ToArray());
			CloseAll();
		}
	
		/// <summary>Answers the permissions password prompt: a click in its field, the password typed, then Return (OK).</summary>
		static void QueuePassword(string pPassword) => NSApplication.QueueModalAnswer(w =>
		{
			Jobs.KeyboardShortcutJobTests.ClickIn(((InputPasswordDialog)w).InputTextField);
			Jobs.KeyboardShortcutJobTests.Type(pPassword + "\r");
		});

		// with no markup selected, the properties toolbar shows the document's own controls, each clicked at its place: its
		// info flyout shows the file's name, type, page count, size and last change, and the count after a blank page is
		// inserted from the toolbar; its security button shows only for an encrypted file (one given a permissions password,
		// saved and opened again), and opens the document's security settings, whose Change Permissions opens its dialog; Insert
		// Blank Page follows the permissions of the document shown
		[Fact]
		public void PropertiesToolbarShowsTheDocumentsInfoAndWhetherItIsEncrypted()
		{
			Launched.Start();
			string path = Launched.WritePdf("info.pdf", 2);
			var doc = Launched.Open(path);
			var controls = Jobs.OpenAndViewTests.PropertiesToolbar();
			Assert.True(Launched.OnMain(() => controls[1].Hidden));
			var info = Markups.MarkupJobTests.Flyout(controls[0]);
			string[] Shown() => Launched.OnMain(() => info.ContentViewController.View.Subviews.OfType<NSTextField>().Select(f => f.StringValue).ToArray());
			var shown = Shown();
			Assert.Equal(new[] { Mirilix.Apple.Resources.Resources.StrFileNameColon, "info.pdf" }, shown.Take(2));
			Assert.Equal(new[] { Mirilix.Apple.Resources.Resources.StrPageCountColon, "2" }, shown.Skip(4).Take(2));
			Assert.Contains("PDF", shown);
			Assert.Contains(Mirilix.Core.Localization.CoreLocBind.Strings.StrSizeColon, shown);
			Assert.Contains(new FileInfo(path).Length + " bytes", shown);
			Assert.Contains(File.GetLastWriteTime(path).ToString("g"), shown);
			Jobs.KeyboardShortcutJobTests.Press("\u001b", 53);
			Assert.False(Launched.OnMain(() => info.Shown));
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(controls.Last()));
			Assert.Equal(3, doc.Pages.Count);
			info = Markups.MarkupJobTests.Flyout(Jobs.OpenAndViewTests.PropertiesToolbar()[0]);
			Assert.Equal("3", Shown()[5]);
			Jobs.KeyboardShortcutJobTests.Press("\u001b", 53);

			Launched.OnMain(() => doc.SetSecurity(null, "owner", new Mirilix.PDF.Security.DocSecurityFlags { CanAssembleDocument = false, CanEdit = false },
				Mirilix.PDF.Security.EncryptionLevelEnum.AES_128));
			Launched.OnMain(() => doc.Save());
			controls = Jobs.OpenAndViewTests.PropertiesToolbar();
			Assert.False(Launched.OnMain(() => controls[1].Hidden));
			CloseAll();
			doc = Launched.Open(path);
			controls = Jobs.OpenAndViewTests.PropertiesToolbar();
			Assert.False(Launched.OnMain(() => controls[1].Hidden || ((NSControl)controls.Last()).Enabled));
			// the properties dialog's Change Permissions asks for the permissions password, then opens its dialog
			DocPropertiesDialog properties = null;
			ChangePermissionsDialog permissions = null;
			NSApplication.QueueModalAnswer(w =>
			{
				properties = (DocPropertiesDialog)w;
				Jobs.KeyboardShortcutJobTests.ClickIn(Jobs.BookmarkJobTests.Find<NSButton>(w.ContentView, b => b.Title == Strings.StrChangePermissions));
				properties.CancelPressed();
			});
			// its prompt names the file once, as the open prompt does
			string prompt = null;
			NSApplication.QueueModalAnswer(w =>
			{
				prompt = ((InputPasswordDialog)w).InformationalLabel.StringValue;
				Jobs.KeyboardShortcutJobTests.ClickIn(((InputPasswordDialog)w).InputTextField);
				Jobs.KeyboardShortcutJobTests.Type("owner\r");
			});
			NSApplication.QueueModalAnswer(w => { permissions = (ChangePermissionsDialog)w; permissions.CancelPressed(); });
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(controls[1]));
			Assert.Same(doc, properties.Document);
			Assert.Equal(string.Format(Mirilix.Apple.Resources.Resources.PasswordMessage, "info.pdf"), prompt);
			Assert.NotNull(permissions);

			// a document shown while the program holds the permissions of none or of another (as the first document of a
			// run, shown before any are read): its toolbar's Insert Blank Page follows its own
			var next = Launched.Open(Launched.WritePdf("info-next.pdf", 2));
			controls = Jobs.OpenAndViewTests.PropertiesToolbar();
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(controls.Last()));
			Assert.Equal(3, next.Pages.Count);
			CloseAll();
		}

		[Fact]
		public void SetChangeAndRemoveTheOpenAndPermissionsPasswords()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WritePdf("secure2.pdf", 2));
			bool mismatchRefused = false;
			NSApplication.QueueModalAnswer(w =>
			{
				var vm = ((ChangePermissionsDialog)w).ViewModel;
				vm.RequirePassword = true;
				vm.OpenPassword = "open";
				vm.OpenPasswordConfirm = "opne";
				mismatchRefused = !vm.OkPressedCommand.CanExecute(null);
				vm.OpenPasswordConfirm = "open";
				vm.EnablePermissions = true;
				vm.MasterPassword = vm.MasterPasswordConfirm = "owner";
				vm.AllowPrinting = false;
				((ChangePermissionsDialog)w).OkPressed();
			});
			Run("Document.ChangePermissions");
			Assert.True(mismatchRefused);
			Assert.True(doc.SecurityUserPasswordSet && doc.SecurityOwnerPasswordSet);
			Assert.False(doc.DocSecurityFlags.CanPrint);

			// a wrong permissions password opens no dialog
			QueuePassword("open");
			Run("Document.ChangePermissions");
			Assert.False(doc.DocSecurityFlags.CanPrint);

			QueuePassword("owner");
			NSApplication.QueueModalAnswer(w =>
			{
				var vm = ((ChangePermissionsDialog)w).ViewModel;
				vm.RequirePassword = false;
				vm.MasterPassword = vm.MasterPasswordConfirm = "owner2";
				vm.AllowPrinting = true;
				((ChangePermissionsDialog)w).OkPressed();
			});
			Run("Document.ChangePermissions");
			Assert.False(doc.SecurityUserPasswordSet);
			Assert.True(doc.DocSecurityFlags.CanPrint && doc.Authenticate("owner2") && !doc.Authenticate("owner"));

			QueuePassword("owner2");
			NSApplication.QueueModalAnswer(w =>
			{
				((ChangePermissionsDialog)w).ViewModel.EnablePermissions = false;
				((ChangePermissionsDialog)w).OkPressed();
			});
			Run("Document.ChangePermissions");
			Assert.False(doc.SecurityEnabled);
			CloseAll();
		}
	
		/// <summary>Flatten of the markups selected (from a markup's context menu), Publish As Flattened cancelled in its Flatten
		/// dialog, then Flatten of the document.</summary>
		[Fact]
		public void FlattenSelectedMarkupsPublishFlattenedCancelledFlattenRecoverablySaveReopenAndUnflatten()
		{
			Launched.Start();
			string path = Launched.WritePdf("flatten2.pdf", 2);
			var doc = Launched.Open(path);
			Launched.OnMain(() => doc.Pages[1].Annotations.Add(Mirilix.PDF.Annotations.AnnotationTypeEnu.Rectangle).Subject = "box");
			// three rectangles drawn on page 1, the first two selected with the Select tool's drag around them
			Launched.OnMain(() =>
			{
				foreach (int x in new[] { 100, 200, 300 })
				{
					Jobs.Canvas.Run("Markup.Rectangle");
					Jobs.Canvas.Drag(x, 100, x + 50, 150);
				}
				Jobs.Canvas.Run("Select");
				Jobs.Canvas.Drag(80, 80, 270, 170);
			});
			var third = doc.Pages[0].Annotations[2];
			// a right-click on the first, Flatten picked from its context menu
			NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrFeatureFlatten);
			Launched.OnMain(() => Jobs.Canvas.RightClick(125, 125));
			Assert.Same(third, Assert.Single(doc.Pages[0].Annotations));
			Assert.Single(doc.Pages[1].Annotations);
			// the third selected, then Document > Flatten with its selection's 'Only Flatten Selected Markups' clicked at its
			// place: only the third goes
			Launched.OnMain(() => { Jobs.Canvas.Run("Select"); Jobs.Canvas.Drag(280, 80, 370, 170); });
			NSApplication.QueueModalAnswer(w =>
			{
				Click(MarkupSelection(w), 2);
				((FlattenDialog)w).OkPressed();
			});
			Assert.True(Launched.Menu("Document > Flatten"));
			Assert.Empty(doc.Pages[0].Annotations);
			Assert.Single(doc.Pages[1].Annotations);

			// behind the registration call of Publish As Flattened, a target picked and the Flatten dialog cancelled
			var publish = (Mirilix.PDF.HandlerDocumentStringRetBool)Delegate.CreateDelegate(typeof(Mirilix.PDF.HandlerDocumentStringRetBool), typeof(global::Mac.Common.User.PublishAsFlattenedFeature), "FeatureSelectRelay");
			string copy = Path.Combine(Launched.Files, "flatten2-flat.pdf");
			NSApplication.QueueAnswers(copy);
			NSApplication.QueueModalAnswer(w => ((FlattenDialog)w).CancelPressed());
			Assert.False(Launched.OnMain(() => Saver().PublishAs(doc, false, publish)));
			Assert.False(File.Exists(copy));
			NSApplication.QueueModalAnswer(w =>
			{
				((global::Mac.Common.User.DocumentFlattenFeature)Launched.Core.FeatureManager["Document.Flatten"]).ViewModel.AllowMarkupRecovery = true;
				Click(MarkupSelection(w), 0);
				((FlattenDialog)w).OkPressed();
			});
			Run("Document.Flatten");
			Assert.Empty(doc.Pages[1].Annotations);
			Assert.True(Launched.OnMain(() => Saver().Save(doc)));
			// with the Thumbnails tab shown, every document closed, then this one opened: Edit > Select All in its thumbnails
			// (a page clicked) selects its pages
			Assert.True(Launched.Menu("View > Tabs > Thumbnails"));
			CloseAll();

			doc = Launched.Open(path);
			var table = Launched.OnMain(() => ((global::Mac.Common.Docks.Thumbnails.ThumbnailTab)Redline.Core.DockTabs["Thumbnails"]).TableView);
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.Click(table));
			Assert.True(Launched.Menu("Edit > Select All"));
			Assert.Equal(new[] { true, true }, Launched.OnMain(() => table.ViewModel.ThumbnailItems.Select(t => t.IsSelected).ToArray()));
			Assert.Empty(doc.Pages[1].Annotations);
			Run("Document.Unflatten");
			Assert.Equal("box", Assert.Single(doc.Pages[1].Annotations).Subject);
			CloseAll();
		}
	
		/// <summary>A flatten of the one rectangle selected with 'Only Flatten Selected Markups', OK clicked at its place; then,
		/// nothing selected, Document > Flatten answered with Return flattens the markups left.</summary>
		[Fact]
		public void FlattenWithNothingSelectedAfterAnOnlySelectedFlattenFlattensAllMarkups()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WritePlanPdf("flatten-only.pdf"));
			Launched.OnMain(() =>
			{
				foreach (int x in new[] { 100, 300 })
				{
					Jobs.Canvas.Run("Markup.Rectangle");
					Jobs.Canvas.Drag(x, 300, x + 50, 350);
				}
				Jobs.Canvas.Run("Select");
				Jobs.Canvas.Drag(80, 280, 170, 370);
			});
			NSApplication.QueueModalAnswer(w =>
			{
				Click(MarkupSelection(w), 2);
				ClickTitled(w, Mirilix.Apple.Resources.Resources.StrOk);
			});
			Assert.True(Launched.Menu("Document > Flatten"));
			Assert.Single(doc.Pages[0].Annotations);
			NSApplication.QueueModalAnswer(w => Jobs.KeyboardShortcutJobTests.Type("\r"));
			Assert.True(Launched.Menu("Document > Flatten"));
			Assert.Empty(doc.Pages[0].Annotations);
			CloseAll();
		}

		/// <summary>A click at its place on the dialog's box titled pTitle (as Flatten's), or else its button titled so.</summary>
		static void ClickTitled(NSWindow pDialog, string pTitle) => Jobs.KeyboardShortcutJobTests.ClickIn(Find<NSButton>(
			(NSView)Jobs.BookmarkJobTests.Find<CheckmarkLabelView>(pDialog.ContentView, c => c.Label.StringValue == pTitle) ?? Jobs.BookmarkJobTests.Find<NSButton>(pDialog.ContentView, b => b.Title == pTitle)));

		/// <summary>Flatten with only Rectangle ticked (Select All clicked on and off, then Rectangle), OK clicked at its place:
		/// the rectangles are flattened; the ellipse, a Center Radius and an arc are kept, saved and read back.</summary>
		[Fact]
		public void FlattenWithOnlyRectangleTickedFlattensTheRectanglesAndKeepsTheOthers()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WritePlanPdf("flatten-rectangle.pdf"));
			Launched.OnMain(() =>
			{
				foreach (var (tool, x) in new[] { ("Markup.Rectangle", 100), ("Markup.Ellipse", 200), ("Markup.Rectangle", 300), ("Markup.Arc", 400) })
				{
					Jobs.Canvas.Run(tool);
					Jobs.Canvas.Drag(x, 300, x + 50, 350);
				}
				Jobs.Canvas.Run("Measure.MeasureCenterRadius"); Jobs.Canvas.Click(200, 500); Jobs.Canvas.Click(250, 500);
			});
			NSApplication.QueueModalAnswer(w =>
			{
				foreach (var title in new[] { Strings.StrFeatureSelectAll, Strings.StrFeatureSelectAll, Strings.StrFeatureRectangle, Strings.StrOk })
					ClickTitled(w, title);
			});
			Assert.True(Launched.Menu("Document > Flatten"));
			Assert.True(Launched.OnMain(() => NSApplication.SharedApplication.Validate(NSApplication.SharedApplication.FindMenuItem("File > Save"))));
			Launched.OnMain(() => doc.Save());
			foreach (var page in new[] { doc.Pages[0], Reopen(doc.FullFileName).Pages[0] })
				Assert.Equal(new[] { "AnnotationCircle", "AnnotationArc", "AnnotationMeasureRadius" }, page.Annotations.Select(a => a.GetType().Name));
			CloseAll();
		}

		/// <summary>The first Flatten dialog of a run shows the default ticks; Rectangle clicked off there and the dialog cancelled
		/// at its Cancel button, the next showing shows them again.</summary>
		[Fact]
		public void FlattenFirstShowingShowsTheDefaultTicksAndACancelledChangeIsGone()
		{
			Launched.Start();
			Launched.Open(Launched.WritePlanPdf("flatten-first.pdf"));
			// a run in which no flatten has been made yet (the keg keeps the last flatten's choices for the run only)
			typeof(PreferenceKeg).GetField("m_oFlattenOptions", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(APreferences.Keg, null);
			var unticked = new System.Collections.Generic.List<string>();
			for (int i = 0; i < 2; i++)
			{
				NSApplication.QueueModalAnswer(w =>
				{
					unticked.AddRange(Studio.StudioSignInTests.Views<CheckmarkLabelView>(w.ContentView).Where(c => !c.State).Select(c => c.Label.StringValue));
					ClickTitled(w, Strings.StrFeatureRectangle);
					ClickTitled(w, Strings.StrCancel);
				});
				Assert.True(Launched.Menu("Document > Flatten"));
			}
			var defaults = new[] { Strings.StrFeatureSelectAll, Strings.StrFeatureFileAttachment, Strings.StrFeatureFlag, Strings.StrFeatureNote, Strings.StrFeatureFormFields };
			Assert.Equal(defaults.Concat(defaults), unticked);
			CloseAll();
		}

		/// <summary>Flatten's page range: 'Current' and 'Custom Range' clicked at their places, each is the row shown chosen.</summary>
		[Fact]
		public void FlattenPageRangeCurrentAndCustomRangeClickedAreShownChosen()
		{
			Launched.Start();
			Launched.Open(Launched.WritePlanPdf("flatten-range.pdf"));
			var shown = new nint[2];
			NSApplication.QueueModalAnswer(w =>
			{
				var radio = Find<PageRangeView>(w.ContentView).PageSelectionRadio;
				Click(radio, 1);
				shown[0] = radio.SelectedRow;
				Click(radio, 3);
				shown[1] = radio.SelectedRow;
				((FlattenDialog)w).CancelPressed();
			});
			Assert.True(Launched.Menu("Document > Flatten"));
			Assert.Equal(new nint[] { 1, 3 }, shown);
			CloseAll();
		}
	
		/// <summary>Asks the main thread, from the test's, until pFind finds the window (a minute at most).</summary>
		static T WaitForWindow<T>(Func<T> pFind) where T : NSWindow
		{
			for (int i = 0; i < 600; i++, System.Threading.Thread.Sleep(100))
			{
				var window = Launched.OnMain(pFind);
				if (window != null)
					return window;
			}
			throw new TimeoutException("no " + typeof(T).Name + " showed");
		}

		[Fact]
		public void ReduceFileSizeAnalysesAndSavesTheReducedFile()
		{
			Launched.Start();
			string path = Launched.WritePdf("reduce3.pdf", (612, 792, 0), (612, 792, 90), (300, 300, 0));
			// 20 KB that no object uses, which the reduced file leaves out
			File.AppendAllText(path, new string('%', 20000) + "\n");
			long before = new FileInfo(path).Length;
			Launched.Open(path);
			string target = Path.Combine(Launched.Files, "reduced.pdf");
			// the job runs its dialogs modal on the main thread; the test answers each once it shows
			var job = System.Threading.Tasks.Task.Run(() => Run("Document.ReduceFileSize"));
			var options = WaitForWindow(() => NSApplication.SharedApplication.ModalWindow as ReduceFileSizeDialog);
			NSApplication.QueueAnswers(target);
			// OK, behind the options dialog's registration call
			Launched.OnMain(() => options.ViewModel.OkPressedCommand.Execute(null));
			var results = WaitForWindow(() => options.AttachedSheet as ReduceFileSizeResultDialog);
			long after = new FileInfo(target).Length;
			Assert.True(after < before / 10);
			Assert.Contains(ReduceSizes.FormatSizeOfBytes(after, false, true), options.ViewModel.Estimated);
			Assert.Equal((ReduceSizes.FormatSizeOfBytes(before), ReduceSizes.FormatSizeOfBytes(after), ReduceSizes.FormatPercent(100 - after * 100f / before)),
				(results.ViewModel.Original, results.ViewModel.Final, results.ViewModel.Percent));
			Launched.OnMain(() => results.OkPressed());
			Assert.True(job.Wait(TimeSpan.FromMinutes(2)));
			Assert.Equal(new[] { 0, 90, 0 }, Reopen(target).Pages.Select(p => p.Rotate).ToArray());
			CloseAll();
		}
	
		[Fact]
		public void AfterACrashTheRelaunchRecoversTheEdits()
		{
			Launched.Start();
			string path = Launched.WritePdf("recover3.pdf", 3);
			var doc = Launched.Open(path);
			Run("Document.RotatePageClockwise");
			Launched.OnMain(() => Launched.Core.DeletePages(Launched.Core.ActiveDocumentContext, new System.Collections.Generic.List<int> { 2 }));

			// the crash: the recovery files stay as they are now, though the quit removes them
			string folder = Launched.OnMain(() => Path.Combine(Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateDirectorySourceFactory()
				.Create(Mirilix.Core.Utilities.IO.BBFolders.AppDataLocal).DirectoryPath, "Mirilix Software/Revu/Recovery"));
			var files = Directory.GetFiles(folder).ToDictionary(f => f, File.ReadAllBytes);
			Assert.NotEmpty(files);
			Launched.OnMain(() => doc.IsDirty = false);
			Launched.Quit();
			foreach (var f in files)
				File.WriteAllBytes(f.Key, f.Value);

			NSApplication.QueueModalAnswer(w => ((FileRecoveryDialog)w).OkPressed());
			Launched.Start();
			var recovered = Launched.OnMain(() => Redline.Core.Documents.Single(d => d.FullFileName == path));
			Assert.Equal(new[] { 90, 0 }, recovered.Pages.Select(p => p.Rotate).ToArray());
			// the recovered edits are not in the file: closing asks to save them
			bool asked = false;
			NSApplication.QueueModalAnswer(w => { asked = true; ((SaveChangesDialog)w).NoPressed(); });
			Launched.OnMain(() => Launched.Core.ActivateDocument(recovered));
			Assert.True(Launched.Menu("File > Close"));
			Assert.True(asked);
			CloseAll();
		}
	}
}
