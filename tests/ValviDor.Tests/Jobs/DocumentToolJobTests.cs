using System;
using System.IO;
using System.Linq;
using AppKit;
using Mac.Common;
using Mirilix.Core.Application;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using ValviDor.Tests.Launch;
using Xunit;

namespace ValviDor.Tests.Jobs
{
	[Collection("Launched")]
	public class DocumentToolJobTests
	{
		static Annotation Rectangle(Page pPage, float x, float y)
		{
			var rect = pPage.Annotations.Add(AnnotationTypeEnu.Rectangle);
			rect.Rect = new BBRectangleF(x, y, 40, 40);
			return rect;
		}

		/// <summary>Clicks the markup's photo button (beside its top right corner on the page, 16 points a side) and gives back the capture viewer (popover) it shows.</summary>
		static CapturePopover CaptureViewer(AnnotationMarkup pMarkup) => Launched.OnMain(() =>
		{
			NSPopover shown = null;
			var observer = Foundation.NSNotificationCenter.DefaultCenter.AddObserver(NSPopover.DidShowNotification, n => shown = (NSPopover)n.Object);
			var corner = Launched.Core.ActiveDocumentContext.DocumentCanvas.PDFToScreen(pMarkup.Rect);
			var at = Launched.Core.ActiveDocumentContext.DocumentCanvas.ScreenToPDF(new BBPointF(Math.Max(corner.Left, corner.Right) + 8, Math.Min(corner.Top, corner.Bottom) + 8));
			Canvas.ClickAt(at.X, at.Y);
			Foundation.NSNotificationCenter.DefaultCenter.RemoveObserver(observer);
			return Assert.IsType<CapturePopover>(shown);
		});

		[Fact]
		public void CaptureFromFileAttachesTheFileToTheSelectedMarkup()
		{
			Launched.Start();
			var doc = Canvas.Open(Launched.WriteTextPdf("capture.pdf", (612, 792, 0, new[] { "Porch and yard" })));
			string png = Path.Combine(Launched.Files, "site.png");
			File.WriteAllBytes(png, new byte[] { 0x89, 0x50, 0x4E, 0x47 });
			string wall = Path.Combine(Launched.Files, "wall.png");
			File.WriteAllBytes(wall, new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D });
			try
			{
				var markup = (AnnotationMarkup)Launched.OnMain(() => Rectangle(doc.Pages[0], 100, 100));
				// a right-click on the markup, Capture... picked from its context menu, two files chosen
				NSApplication.QueueAnswers("Capture...", png + ";" + wall);
				Launched.OnMain(() => Canvas.RightClick(120, 120));
				for (int i = 0; i < 50 && markup.Attachments.Count < 2; i++)
					System.Threading.Thread.Sleep(20);
				Assert.Equal(new[] { "site.png", "wall.png" }, markup.Attachments.Select(a => a.FileName));
				// the viewer opened by the markup's photo button, the first capture's name ('site') typed over and Return: Edit > Undo
				// puts the captures back as they were, Redo renames again; saved, closed and opened again, the markup's viewer
				// shows both captures, and the markup holds their bytes
				var viewer = CaptureViewer(markup).CaptureViewerView;
				Launched.OnMain(() => { KeyboardShortcutJobTests.ClickIn(viewer._nameLabel); KeyboardShortcutJobTests.Type("\b\b\b\bSite photo\r"); });
				Func<string[]> captures = () => Launched.OnMain(() => markup.Attachments.Select(a => a.FileName + ":" + Convert.ToBase64String(a.Data)).ToArray());
				var renamed = new[] { "Site photo.png:iVBORw==", "wall.png:iVBORw0=" };
				Assert.Equal(renamed, captures());
				// Cmd-Z with the viewer up is the viewer's: the document's last step stays
				int steps = Launched.OnMain(() => Launched.Core.Undo.GetUndoItems(doc).Count);
				KeyboardShortcutJobTests.Press("z", 6, NSEventModifierMask.CommandKeyMask);
				Assert.Equal(steps, Launched.OnMain(() => Launched.Core.Undo.GetUndoItems(doc).Count));
				Assert.Equal(renamed, captures());
				Assert.True(Launched.Menu("Edit > Undo"));
				Assert.Equal(new[] { "site.png:iVBORw==", "wall.png:iVBORw0=" }, captures());
				Assert.True(Launched.Menu("Edit > Redo"));
				Assert.Equal(renamed, captures());
				Launched.OnMain(() => Canvas.ClickAt(300, 300));
				Assert.True(Launched.OnMain(() => NSApplication.SharedApplication.Validate(NSApplication.SharedApplication.FindMenuItem("File > Save"))));
				Launched.OnMain(() => doc.Save());
				Canvas.Close(doc);
				doc = Canvas.Open(doc.FullFileName);
				markup = Assert.Single(doc.Pages[0].Annotations.OfType<AnnotationMarkup>());
				viewer = CaptureViewer(markup).CaptureViewerView;
				var next = Launched.OnMain(() => BookmarkJobTests.Find<global::Mac.Common.ToolStrip.ToolStripButton>(viewer.BottomBarViewController.View, b => b.ToolTip == Mirilix.Apple.Resources.Resources.StrNext));
				Func<string> shown = () => Launched.OnMain(() => viewer._nameLabel.StringValue + " " + viewer._pageCountLabel.StringValue);
				Func<string, int, int, string> of = (pName, pAt, pCount) => pName + " " + string.Format(Mirilix.Apple.Resources.Resources.StrXOfYInParentheses, pAt, pCount);
				Assert.Equal(of("Site photo", 1, 2), shown());
				Launched.OnMain(() => KeyboardShortcutJobTests.ClickIn(next));
				Assert.Equal(of("wall", 2, 2), shown());
				// with the viewer up, Edit > Undo picked from the menu bar after an add from a file (Next shows the added one), then
				// after a Delete: the viewer shows the captures as the step left them, and Delete and Export Current take the one shown
				Action<Func<global::Mac.Common.ToolStrip.ToolStripButton, bool>> click = which => Launched.OnMain(() => KeyboardShortcutJobTests.ClickIn(
					BookmarkJobTests.Find(viewer.BottomBarViewController.View, which)));
				NSApplication.QueueAnswers(png);
				click(b => b.ImagePath == Mirilix.MacCommon.Properties.ResourcesMac.CaptureFromFileIcon);
				Launched.OnMain(() => KeyboardShortcutJobTests.ClickIn(next));
				Assert.Equal(of("site", 3, 3), shown());
				Assert.True(Launched.Menu("Edit > Undo"));
				Assert.Equal(of("wall", 2, 2), shown());
				click(b => b.ToolTip == Mirilix.Apple.Resources.Resources.StrDelete);
				Assert.Equal(new[] { "Site photo.png:iVBORw==" }, captures());
				Assert.True(Launched.Menu("Edit > Undo"));
				Assert.Equal(of("Site photo", 1, 2), shown());
				string exported = Path.Combine(Launched.Files, "exported.png");
				NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrExportCurrent, exported);
				click(b => b.ToolTip == Mirilix.Apple.Resources.Resources.StrExportCaptureMedia);
				Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, File.ReadAllBytes(exported));
				// the first one deleted (the viewer shows 'wall'), Edit > Undo: 'wall' stays shown where it is, the first put back before it
				click(b => b.ToolTip == Mirilix.Apple.Resources.Resources.StrDelete);
				Assert.Equal(of("wall", 1, 1), shown());
				Assert.True(Launched.Menu("Edit > Undo"));
				Assert.Equal(of("wall", 2, 2), shown());
				// a click in the name field, 'Porch' typed, Escape: the viewer closes and the name is as it was
				Launched.OnMain(() => { KeyboardShortcutJobTests.ClickIn(viewer._nameLabel); KeyboardShortcutJobTests.Type("Porch"); });
				KeyboardShortcutJobTests.Press("\u001b", 53);
				Assert.False(Launched.OnMain(() => viewer._nameLabel.Window?.IsVisible == true));
				Assert.Equal(renamed, captures());
			}
			finally
			{
				Canvas.Close(doc);
			}
		}

		[Fact]
		public void SnapshotCopiesTheAreaAtTheResolutionANewUserHas()
		{
			Launched.Start();
			var doc = Canvas.Open(Launched.WritePdf("snapshot.pdf", 1));
			try
			{
				// the area clicked corner by corner, closed on its first corner
				Launched.OnMain(() =>
				{
					NSPasteboard.GeneralPasteboard.ClearContents();
					Canvas.Run("Snapshot");
					Canvas.Click(100, 100); Canvas.Click(244, 100); Canvas.Click(244, 172); Canvas.Click(100, 172); Canvas.Click(100, 100);
				});
				Mirilix.Apple.PDF.IBBImage image = null;
				for (int i = 0; i < 100 && (image = Launched.OnMain(() => Launched.Core.Pasteboard.Image)) == null; i++)
					System.Threading.Thread.Sleep(20);
				// 144 by 72 points at 72 dpi (each click lands within a point of its corner)
				Assert.Equal(144, Assert.IsAssignableFrom<Mirilix.Apple.PDF.IBBImage>(image).Size.Width, 2.5);
				Assert.Equal(72, image.Size.Height, 2.5);
				// Edit > Paste with the pointer on the corner that closed the area (shown at its bottom left): the snapshot lies where it was taken
				Assert.True(Launched.Menu("Edit > Paste"));
				var pasted = Assert.Single(doc.Pages[0].Annotations.OfType<AnnotationBBImage>()).Rect;
				Assert.All(new[] { (100, pasted.X), (100, pasted.Y), (144, pasted.Width), (72, pasted.Height) }, v => Assert.Equal(v.Item1, v.Item2, 2.5));
			}
			finally
			{
				Canvas.Close(doc);
			}
		}

		[Fact]
		public void EraseAndCutContentTakeTheLineInTheRegionOutOfTheSavedPage()
		{
			Launched.Start();
			string path = Launched.WritePlanPdf("erase.pdf");
			var doc = Canvas.Open(path);
			var lines = new[] { "Check the plan dimensions", "Wall thickness 200 mm", "Door opening 900 mm", "Window schedule", "Roof slope 30 degrees", "Revised plan issued", "Sign off by the architect" };
			try
			{
				// Select All Text selects the page's three lines (its text read)
				Assert.True(Launched.Menu("Edit > Select > Select All Text"));
				Assert.Equal(string.Concat(lines.Take(3).Select(l => l + "\r\n")), Launched.OnMain(() => Launched.Core.TextManager.SelectedText));
				// a box dragged over the second line (24-point text on the baseline at 662): one undo step brings it back (as
				// saved: saving ends the undo history), and erased again it is gone from the saved file, the other lines kept
				foreach (var left in new[] { lines, lines.Where(l => l != lines[1]).ToArray() })
				{
					Assert.True(Launched.Menu("Edit > Erase Content"));
					Launched.OnMain(() => Canvas.Drag(60, 655, 400, 685));
					// the erase ends its step on its own thread: its undo step is recorded just after the page turns dirty
					for (int i = 0; i < 100 && !Launched.OnMain(() => doc.IsDirty && Launched.Core.Undo.CanUndo(doc)); i++)
						System.Threading.Thread.Sleep(20);
					if (left == lines)
						Assert.True(Launched.Menu("Edit > Undo"));
					Launched.OnMain(() => doc.Save());
					Assert.Equal(left, Launched.ShownText(path));
				}
				// Cut Content over the third line takes it off the page and onto the pasteboard, where Paste takes it as a stamp
				Assert.True(Launched.Menu("Edit > Cut Content"));
				Launched.OnMain(() => Canvas.Drag(60, 625, 400, 655));
				for (int i = 0; i < 100 && !Launched.OnMain(() => doc.IsDirty); i++)
					System.Threading.Thread.Sleep(20);
				Assert.True(Launched.Menu("Edit > Paste"));
				Launched.OnMain(() => doc.Save());
				// saved, the stamp shows the cut line where it was pasted: its normal appearance is a form of it over the stamp's
				// rect (the file's first text, before the page's own); read back, the stamp is as large as the region and holds it
				Assert.Equal(lines.Skip(3).Prepend(lines[0]).Prepend(lines[2]), Launched.ShownText(path));
				Assert.Matches(@"/Subtype /Stamp [^\n]*/Rect \[([^\]]*)\][^\n]*/AP << /N (\d+) 0 R >>(?s:.*)\n\2 0 obj\n<< /Type /XObject /Subtype /Form /BBox \[\1\]",
					File.ReadAllText(path, System.Text.Encoding.Latin1));
				var stamp = new Documents(null).Open(path, true, out _).Pages[0].Annotations.OfType<AnnotationBRXStamp>().Single();
				Assert.Equal(340, stamp.Rect.Width, 2.5);
				Assert.Equal(30, stamp.Rect.Height, 2.5);
				string cut = Path.Combine(Launched.Files, "cut.pdf");
				File.WriteAllBytes(cut, Convert.FromBase64String(stamp.ContentPDF));
				Assert.Equal(new[] { lines[2] }, Launched.ShownText(cut));
				// the page's text is what is left on it: Select All Text now selects the first line alone
				Assert.True(Launched.Menu("Edit > Select > Select All Text"));
				Assert.Equal(lines[0] + "\r\n", Launched.OnMain(() => Launched.Core.TextManager.SelectedText));
			}
			finally
			{
				Canvas.Close(doc);
			}
		}

		/// <summary>The layers the Layers panel lists, row by row.</summary>
		static string[] LayersListed() => Launched.OnMain(() =>
		{
			var outline = ((LayersTab)Mirilix.Framework.Redline.Core.DockTabs["Layers"]).Outline;
			return Enumerable.Range(0, (int)outline.RowCount).Select(r => ((LayerTreeNode)outline.ItemAtRow(r)).Model.Title).ToArray();
		});

		[Fact]
		public void OverlayPagesGivesANewDocumentWithALayerPerOverlaidDocument()
		{
			Launched.Start();
			var first = Canvas.Open(Launched.WriteTextPdf("plan-a.pdf", (400, 300, 0, new[] { "Added doors" }), (400, 300, 0, null)));
			var second = Canvas.Open(Launched.WriteTextPdf("plan-b.pdf", (400, 300, 0, new[] { "Base walls" }), (400, 300, 0, null)));
			// the Layers panel is there while the overlay is made (whatever tests ran before), and lists none yet
			Assert.Empty(LayersListed());
			string[] overlaid = null;
			NSApplication.QueueModalAnswer(w =>
			{
				var dialog = (OverlayPagesDialog)w;
				dialog.AddOpenPressed();
				var layers = ((OverlayViewModel)typeof(OverlayPagesDialog).GetField("_viewModel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(dialog)).Layers;
				// the other documents open are taken out of the list; the first left is the base
				layers.RemoveAll(l => l.Document != first && l.Document != second);
				overlaid = layers.Skip(1).Select(l => Path.GetFileNameWithoutExtension(l.Document.FileName)).ToArray();
				KeyboardShortcutJobTests.ClickIn(BookmarkJobTests.Find<NSButton>(w.ContentView, b => b.Title == Mirilix.Apple.Resources.Resources.StrAlignPoints));
			});
			// the program is told of the result (OnDocOpen) on the main thread, where the overlay activates it
			bool? toldOnMain = null;
			HandlerDocumentBool told = (d, f) => toldOnMain ??= Foundation.NSThread.IsMain;
			Mirilix.Framework.Redline.Core.Documents.OnDocOpen += told;
			Launched.OnMain(() => Canvas.Run("Document.OverlayPages"));
			// Align Points: three points clicked on the base page, then three 50 pt to their left on the overlaid one; the dialog
			// is back showing Clear Alignment, where OK makes the overlay
			string shown = null;
			NSApplication.QueueModalAnswer(w =>
			{
				shown = BookmarkJobTests.Find<NSButton>(w.ContentView, b => b.Title == Mirilix.Apple.Resources.Resources.StrClearAlignment)?.Title;
				NSApplication.QueueModalAnswer(p => { });
				((OverlayPagesDialog)w).OkPressed();
			});
			foreach (int by in new[] { 0, -50 })
				Launched.OnMain(() => { Canvas.Click(250 + by, 150); Canvas.Click(350 + by, 150); Canvas.Click(350 + by, 250); });
			for (int i = 0; i < 50 && Launched.OnMain(() => Launched.Core.ActiveDocument) == first; i++)
				System.Threading.Thread.Sleep(20);
			var result = Launched.OnMain(() => Launched.Core.ActiveDocument);
			try
			{
				Assert.Equal(Mirilix.Apple.Resources.Resources.StrClearAlignment, shown);
				Assert.NotSame(first, result);
				Assert.NotSame(second, result);
				Assert.True(toldOnMain);
				Assert.Equal(new[] { "plan-a" }, overlaid);
				Assert.Equal(overlaid, result.DocCatalog.OCProperties.DefaultConfiguration.Order.Children.Select(o => o.OCGroup.Name));
				// the Layers panel lists the active document's layers, back and forth between documents
				Assert.Equal(overlaid, LayersListed());
				Launched.OnMain(() => Launched.Core.ActivateDocument(second));
				Assert.Empty(LayersListed());
				Launched.OnMain(() => Launched.Core.ActivateDocument(result));
				Assert.Equal(overlaid, LayersListed());
				// a page of the base document's size
				Assert.Equal((400f, 300f), (result.Pages[0].Width, result.Pages[0].Height));
				// a markup drawn on it and put on its layer (the markup's Layer menu); saved, both read back
				Launched.OnMain(() => { Canvas.Run("Markup.Rectangle"); Canvas.Drag(100, 100, 200, 150); });
				Launched.OnMain(() =>
				{
					Launched.Core.ActiveDocumentContext.ActiveAnnotation = result.Pages[0].Annotations[0];
					((global::Mac.Common.GUI.Menus.MenuManager)Launched.Core.MenuManager).GetLayerMenuItems().Cast<NativeMenuItem>().Single(i => i.Title == "plan-a").MenuAction();
				});
				string saved = Path.Combine(Launched.Files, "overlaid.pdf");
				Launched.OnMain(() => result.SaveAs(saved));
				// closed and opened again: the panel lists the opened file's layers
				Canvas.Close(result);
				var reopened = result = Canvas.Open(saved);
				Assert.Equal(overlaid, LayersListed());
				var layer = Assert.Single(reopened.DocCatalog.OCProperties.GetOCGroups());
				Assert.Equal("plan-a", layer.Name);
				Assert.Same(layer, Assert.Single(reopened.Pages[0].Annotations).OptionalContentGroup);
				// read back, the overlaid page's text lies 50 pt right of the base page's, as the points placed it
				var letters = reopened.Pages[0].TextData.Characters;
				Assert.Equal(letters.First(c => c.Char == 'B').Rect.X + 50, letters.First(c => c.Char == 'A').Rect.X, 2.5);
			}
			finally
			{
				Mirilix.Framework.Redline.Core.Documents.OnDocOpen -= told;
				Canvas.Close(result, second, first);
			}
		}

		[Fact]
		public void OverlayPagesIsMadeByClicksAtTheDialogsControls()
		{
			Launched.Start();
			var other = Canvas.Open(Launched.WriteTextPdf("ov-other.pdf", (400, 300, 0, new[] { "Other roof" })));
			var first = Canvas.Open(Launched.WriteTextPdf("ov-base.pdf", (400, 300, 0, new[] { "Base walls" })));
			// the added file has a second and third page, which the base has not
			string added = Launched.WriteTextPdf("ov-added.pdf", (400, 300, 0, new[] { "Added doors" }), (400, 300, 0, null), (400, 300, 0, null));
			Func<NSWindow, string, NSButton> button = (w, t) => BookmarkJobTests.Find<NSButton>(w.ContentView, b => b.Title == t);
			bool refused = false;
			NSApplication.QueueModalAnswer(w =>
			{
				var table = BookmarkJobTests.Find<NSTableView>(w.ContentView, t => true);
				Action<int> row = r => KeyboardShortcutJobTests.ClickAt(w, table.ConvertPointToView(new CoreGraphics.CGPoint(20, table.RectForRow(r).GetMidY()), null));
				// Add: the file chosen in the open panel, then in the Add Layer dialog its first two pages (a custom range
				// short of its last page) and OK; Add Open Files adds the other
				NSApplication.QueueAnswers(added);
				NSApplication.QueueModalAnswer(a =>
				{
					KeyboardShortcutJobTests.ClickIn(BookmarkJobTests.Find<PageRangeView>(a.ContentView, v => true).PageRangeField.TextField);
					KeyboardShortcutJobTests.Type("1-2");
					KeyboardShortcutJobTests.ClickIn(button(a, Mirilix.Apple.Resources.Resources.StrOk));
					if (refused = a.IsVisible)
						KeyboardShortcutJobTests.ClickIn(button(a, Mirilix.Apple.Resources.Resources.StrCancel));
				});
				KeyboardShortcutJobTests.ClickIn(button(w, Mirilix.Apple.Resources.Resources.Add));
				if (refused)
				{
					KeyboardShortcutJobTests.ClickIn(button(w, Mirilix.Apple.Resources.Resources.StrCancel));
					return;
				}
				KeyboardShortcutJobTests.ClickIn(button(w, Mirilix.Apple.Resources.Resources.StrAddOpenFiles));
				// the added layer's row, Modify: renamed in the Edit Layer dialog; the other open document's row, Delete
				row(1);
				NSApplication.QueueModalAnswer(e =>
				{
					KeyboardShortcutJobTests.ClickIn(BookmarkJobTests.Find<NSTextField>(e.ContentView, f => f.StringValue == "ov-added"));
					KeyboardShortcutJobTests.Type(new string('\b', 8) + "Added plan");
					KeyboardShortcutJobTests.ClickIn(button(e, Mirilix.Apple.Resources.Resources.StrOk));
				});
				KeyboardShortcutJobTests.ClickIn(button(w, Mirilix.Apple.Resources.Resources.StrModify));
				row(Enumerable.Range(0, (int)table.RowCount).Single(r => BookmarkJobTests.Find<NSTextField>(table.GetRowView(r, false), f => f.StringValue == "ov-other") != null));
				KeyboardShortcutJobTests.ClickIn(button(w, Mirilix.Apple.Resources.Resources.StrDelete));
				NSApplication.QueueModalAnswer(p => { });
				KeyboardShortcutJobTests.ClickIn(button(w, Mirilix.Apple.Resources.Resources.StrOk));
			});
			// the overlay preferences give offsets in picas, the added layer's 6 picas up
			var (units, up) = Launched.OnMain(() => (APreferences.Keg.OverlayPagesOffsetUnits, APreferences.Keg.OverlayPagesOffsetY));
			try
			{
				Launched.OnMain(() => { APreferences.Keg.OverlayPagesOffsetUnits = 3; APreferences.Keg.OverlayPagesOffsetY = 6; });
				Launched.OnMain(() => Canvas.Run("Document.OverlayPages"));
			}
			finally
			{
				Launched.OnMain(() => { APreferences.Keg.OverlayPagesOffsetUnits = units; APreferences.Keg.OverlayPagesOffsetY = up; });
			}
			// the first two pages are a valid range: the Add Layer dialog took it and closed
			Assert.False(refused);
			for (int i = 0; i < 50 && Launched.OnMain(() => Launched.Core.ActiveDocument) == first; i++)
				System.Threading.Thread.Sleep(20);
			var result = Launched.OnMain(() => Launched.Core.ActiveDocument);
			string saved = Path.Combine(Launched.Files, "ov-made.pdf");
			Launched.OnMain(() => result.SaveAs(saved));
			Canvas.Close(result);
			result = Canvas.Open(saved);
			try
			{
				// a page for each page of the longest layer, the added file's two taken pages
				Assert.Equal(2, result.Pages.Count);
				var layers = result.DocCatalog.OCProperties.GetOCGroups().Select(g => g.Name).ToList();
				Assert.Contains("Added plan", layers);
				Assert.DoesNotContain("ov-other", layers);
				// the overlay page shows the base page's text and the added page's, not the deleted one's, each where its page has it
				Assert.Equal(new[] { "Added doors", "Base walls" }, Launched.ShownText(saved).Order());
				Assert.Equal(new[] { 72f, 72f }, "AB".Select(l => (float)Math.Round(result.Pages[0].TextData.Characters.First(c => c.Char == l).Rect.X)));
				// and the added page's text lies 72 points (6 picas) above where the base page's lies
				Assert.Equal(72, result.Pages[0].TextData.Characters.First(c => c.Char == 'A').Rect.Y - result.Pages[0].TextData.Characters.First(c => c.Char == 'B').Rect.Y, 2.5);
			}
			finally
			{
				Canvas.Close(result, first, other);
			}
		}

		[Fact]
		public void ChangePermissionsSavesAnEncryptedFileThatOpensWithItsPasswordWithoutPrinting()
		{
			Launched.Start();
			string path = Launched.WritePdf("secured.pdf", 2);
			var doc = Launched.Open(path);
			var square = Launched.OnMain(() => Rectangle(doc.Pages[1], 100, 100));
			NSApplication.QueueModalAnswer(w =>
			{
				var vm = ((ChangePermissionsDialog)w).ViewModel;
				// "Require password to open" ticked by a click on its box
				KeyboardShortcutJobTests.ClickIn(((ChangePermissionsDialog)w).SetPasswordView.RequireCheckBox);
				(vm.OpenPassword, vm.OpenPasswordConfirm) = ("open", "open");
				(vm.EnablePermissions, vm.AllowPrinting, vm.MasterPassword, vm.MasterPasswordConfirm) = (true, false, "owner", "owner");
				// 256-bit AES picked from the encryption pop-up
				NSApplication.QueueAnswers("256-bit AES");
				KeyboardShortcutJobTests.Click(((ChangePermissionsDialog)w).EncryptionPopUp);
				((ChangePermissionsDialog)w).OkPressed();
			});
			Launched.OnMain(() => Canvas.Run("Document.ChangePermissions"));
			Launched.OnMain(() => doc.Save());
			Canvas.Close(doc);
			string saved = File.ReadAllText(path, System.Text.Encoding.Latin1);
			Assert.Matches(@"/Encrypt \d+ 0 R", saved);
			Assert.Matches(@"/V 5 /R 6 .*/CFM /AESV3", saved);

			// opened again as the Finder does: the password is asked for; a wrong one is refused, the open password opens it
			bool refused = false;
			NSApplication.QueueModalAnswer(w =>
			{
				var dialog = (DocumentPasswordDialog)w;
				dialog.InputTextField.StringValue = "wrong";
				dialog.OkPressed();
				refused = dialog.IsVisible;
				dialog.InputTextField.StringValue = "open";
				dialog.OkPressed();
			});
			var reopened = Launched.Open(path);
			try
			{
				Assert.True(refused);
				Assert.Equal((path, 2), (reopened.FullFileName, reopened.Pages.Count));
				Assert.Equal(square.Rect, reopened.Pages[1].Annotations.Single().Rect);
				Assert.False(reopened.DocSecurityFlags.CanPrint);
				Assert.True(reopened.DocSecurityFlags.CanCopy);
				Assert.True(reopened.SecurityOwnerPasswordSet);
			}
			finally
			{
				Canvas.Close(reopened);
			}

			// the same file with its /Encrypt dictionary moved into the trailer itself (its object left null, at the same
			// length): the password is asked for all the same
			string inline = Path.Combine(Launched.Files, "secured-inline.pdf");
			var encrypt = System.Text.RegularExpressions.Regex.Match(saved, @"/Encrypt (\d+) 0 R");
			var dictionary = System.Text.RegularExpressions.Regex.Match(saved, @"\n" + encrypt.Groups[1].Value + @" 0 obj\n(<<.*?>>)\nendobj").Groups[1].Value;
			File.WriteAllText(inline, saved.Replace(dictionary + "\nendobj", "null".PadRight(dictionary.Length) + "\nendobj").Replace(encrypt.Value, "/Encrypt " + dictionary),
				System.Text.Encoding.Latin1);
			bool asked = false;
			NSApplication.QueueModalAnswer(w =>
			{
				asked = true;
				((DocumentPasswordDialog)w).InputTextField.StringValue = "open";
				((DocumentPasswordDialog)w).OkPressed();
			});
			reopened = Launched.Open(inline);
			try
			{
				Assert.True(asked);
				Assert.Equal((inline, square.Rect), (reopened.FullFileName, reopened.Pages[1].Annotations.Single().Rect));
				Assert.False(reopened.DocSecurityFlags.CanPrint);
			}
			finally
			{
				Canvas.Close(reopened);
			}
		}

		/// <summary>Change Permissions opened on a document, pWork done in it, then cancelled; what pWork gives back.</summary>
		static T InChangePermissions<T>(Func<ChangePermissionsDialog, T> pWork)
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WriteTextPdf("presets.pdf", (612, 792, 0, new[] { "Permission presets" })));
			T result = default;
			NSApplication.QueueModalAnswer(w => { result = pWork((ChangePermissionsDialog)w); ((MacUIControls.BBPanel)w).CancelPressed(); });
			Launched.OnMain(() => Canvas.Run("Document.ChangePermissions"));
			Canvas.Close(doc);
			return result;
		}

		static string[] Presets(ChangePermissionsDialog pDialog) => pDialog.SaveSettingsView.PopUpButton.Items().Select(i => i.Title).ToArray();

		/// <summary>Save clicked at its place in the preset row, the name typed and Return pressed.</summary>
		static void SavePreset(ChangePermissionsDialog pDialog, string pName)
		{
			NSApplication.QueueModalAnswer(n => { KeyboardShortcutJobTests.ClickIn(((TextInputDialog)n).InputTextField); KeyboardShortcutJobTests.Type(pName + "\r"); });
			KeyboardShortcutJobTests.ClickIn(pDialog.SaveSettingsView.SaveButton);
		}

		[Fact]
		public void ChangePermissionsSaveAndDeleteClickedAtTheirPlacesSaveAndDeleteANamedPreset()
		{
			var (saved, deleted) = InChangePermissions(w =>
			{
				SavePreset(w, "Print only");
				// saved again under that name, the overwrite confirmed: still one preset of that name
				NSApplication.QueueAnswers("OK");
				SavePreset(w, "Print only");
				var shown = (Presets(w), w.SaveSettingsView.PopUpButton.TitleOfSelectedItem);
				NSApplication.QueueAnswers("Yes");
				KeyboardShortcutJobTests.ClickIn(w.SaveSettingsView.DeleteButton);
				return (shown, Presets(w));
			});
			Assert.Equal("Print only", saved.Item2);
			Assert.Contains("Print only", saved.Item1);
			Assert.DoesNotContain("Print only", deleted);
		}

		[Fact]
		public void ChangePermissionsNewCustomPickedFromThePresetsTakesBackItsSettings()
		{
			var (ticked, picked) = InChangePermissions(w =>
			{
				KeyboardShortcutJobTests.ClickIn(w.SetPasswordView.EnableCheckBox);
				var before = w.SetPasswordView.EnableCheckBox.State;
				NSApplication.QueueAnswers("<New Custom>");
				KeyboardShortcutJobTests.ClickIn(w.SaveSettingsView.PopUpButton);
				return (before, (w.SaveSettingsView.PopUpButton.TitleOfSelectedItem, w.SetPasswordView.EnableCheckBox.State));
			});
			Assert.Equal(NSCellStateValue.On, ticked);
			Assert.Equal(("<New Custom>", NSCellStateValue.Off), picked);
		}

		[Fact]
		public void ChangePermissionsPresetSavedIsOfferedAgainAfterARelaunch()
		{
			InChangePermissions(w => { SavePreset(w, "Kept"); return 0; });
			// the preferences written as the quit writes them and read as the next launch reads them (a relaunch in this
			// process keeps the program's core, which a new process makes afresh)
			Launched.OnMain(() => { Mirilix.Framework.Redline.Core.PreferenceManager.Save(); Mirilix.Framework.Redline.Core.PreferenceManager.Load(); });
			Assert.Contains("Kept", InChangePermissions(Presets));
		}

		/// <summary>Compare Documents run on the active document: the old and the new document picked in their lists, each
		/// with Custom pages picked and the pages typed, then OK, all clicked at their places in the dialog.</summary>
		static void CompareCustom(string pOld, string pNew, string pPages)
		{
			NSApplication.QueueModalAnswer(w =>
			{
				foreach (var (name, right) in new[] { (pOld, false), (pNew, true) })
				{
					Func<NSView, bool> side = v => v.Frame.X > 280 == right;
					NSApplication.QueueAnswers(name, Mirilix.Core.Localization.Properties.Resources.StrCustom);
					KeyboardShortcutJobTests.ClickIn(BookmarkJobTests.Find<Xamarin.Forms.Mac.BindableDropdownButtonDefault>(w.ContentView, d => side(d) && d.Frame.Y > 340));
					KeyboardShortcutJobTests.ClickIn(BookmarkJobTests.Find<CompareDocumentsPopUpButton>(w.ContentView, side));
					KeyboardShortcutJobTests.ClickIn(BookmarkJobTests.Find<NSTextField>(w.ContentView, f => side(f) && !f.Hidden && f.Editable));
					KeyboardShortcutJobTests.Type(pPages);
				}
				KeyboardShortcutJobTests.ClickIn(BookmarkJobTests.Find<NSButton>(w.ContentView, b => b.Title == "OK"));
			});
			Launched.OnMain(() => Canvas.Run("Document.CompareDocuments"));
		}

		[Fact]
		public void CompareFromTheDialogMarksACopyOfTheNewDocument()
		{
			Launched.Start();
			var newer = Canvas.Open(Launched.WriteTextPdf("rev-b.pdf", (612, 792, 0, new[] { "Ground floor" }), (612, 792, 0, new[] { "Door 900 mm" }), (612, 792, 0, new[] { "Roof 35 degrees" })));
			var older = Canvas.Open(Launched.WriteTextPdf("rev-a.pdf", (612, 792, 0, new[] { "Ground floor" }), (612, 792, 0, new[] { "Door 800 mm" }), (612, 792, 0, new[] { "Roof 30 degrees" })));
			string path = Path.Combine(Launched.Files, "rev-b_compare.pdf");
			Document first = null, result = null;
			try
			{
				CompareCustom(older.FileName, newer.FileName, "2,3");
				first = Launched.OnMain(() => Launched.Core.ActiveDocument);
				Assert.Equal(path, first.FullFileName);
				Assert.True(File.Exists(path));
				// back on the new document by a click on its tab: a rectangle drawn on its first page, saved; then the same compare on that page
				Launched.OnMain(() => KeyboardShortcutJobTests.ClickIn(Launched.Core.ActiveViewManager.DocumentTabs.OfType<global::Mac.Common.Windows.View.PDFDocumentTab>().Single(t => t.Document == newer)));
				Assert.Same(newer, Launched.OnMain(() => Launched.Core.ActiveDocument));
				Launched.OnMain(() => { Canvas.Run("Markup.Rectangle"); Canvas.Drag(100, 100, 200, 150); });
				Assert.True(Launched.OnMain(() => NSApplication.SharedApplication.Validate(NSApplication.SharedApplication.FindMenuItem("File > Save"))));
				Launched.OnMain(() => newer.Save());
				CompareCustom(older.FileName, newer.FileName, "1");
				// the second result is in front and is the new document as it is now, as is its file read back
				result = Launched.OnMain(() => Launched.Core.ActiveDocument);
				Assert.Equal(path, result.FullFileName);
				Assert.Equal(3, result.Pages.Count);
				Assert.Equal(AnnotationTypeEnu.Rectangle, Assert.Single(result.Pages[0].Annotations).Type);
				Canvas.Close(result);
				result = Canvas.Open(path);
				Assert.Equal(AnnotationTypeEnu.Rectangle, Assert.Single(result.Pages[0].Annotations).Type);
			}
			finally
			{
				var open = Launched.OnMain(() => Mirilix.Framework.Redline.Core.Documents.ToList());
				Canvas.Close(new[] { result, first, older, newer }.Where(open.Contains).Distinct().ToArray());
			}
		}

		[Fact]
		public void TheFileDataFieldPreviewsItsValueInTheDocument()
		{
			Launched.Start();
			var doc = Canvas.Open(Launched.WritePdf("fields.pdf", 1));
			Launched.OnMain(() => doc.DocumentInfo.Author = "Ann Lee");
			var previews = new System.Collections.Generic.List<string>();
			NSApplication.QueueModalAnswer(w =>
			{
				var edit = ((HeadersAndFootersFeature)Launched.Core.FeatureManager["Document.HeadersAndFooters"]).ViewModel.EditHeaderFooterViewModel;
				NSApplication.QueueModalAnswer(d =>
				{
					var select = (SelectItemToInsertDialog)d;
					previews.Add(select.ValueField.StringValue);
					select.PopUpButton.SelectItem(4);
					select.PopUpButton.PerformClick(null);
					previews.Add(select.ValueField.StringValue);
					select.OkPressed();
				});
				edit.FileDataButtonCommand.Execute(null);
				previews.Add(edit.UpperLeftText);
				((MacUIControls.BBPanel)w).CancelPressed();
			});
			try
			{
				Launched.OnMain(() => Canvas.Run("Document.HeadersAndFooters"));
				// the file name first, then the author; the field's key is what is inserted
				Assert.Equal(new[] { "fields.pdf", "Ann Lee", "Author" }, previews);
			}
			finally
			{
				Canvas.Close(doc);
			}
		}

		[Fact]
		public void ReduceFileSizeTakesThePresetsClickedOnItsSlider()
		{
			Launched.Start();
			var doc = Canvas.Open(Launched.WritePlanPdf("reduce.pdf"));
			string detail = null;
			var presets = new System.Collections.Generic.List<int>();
			// the analysis runs first and closes itself; then the options, whose slider (five presets, the middle one set) is
			// clicked three quarters along its bar, then near its end, at places seen as the dialog opened, and Cancel
			NSApplication.QueueModalAnswer(w => { });
			NSApplication.QueueModalAnswer(w =>
			{
				var slider = BookmarkJobTests.Find<NSSlider>(w.ContentView, s => true);
				foreach (var at in new[] { 0.75, 0.95 }.Select(a => slider.ConvertPointToView(new CoreGraphics.CGPoint(slider.Bounds.Width * a, slider.Bounds.Height / 2), null)).ToList())
				{
					KeyboardShortcutJobTests.ClickAt(w, at);
					presets.Add(((ReduceFileSizeDialog)w).ViewModel.Data.ReduceFSOpt.Preset);
				}
				detail = BookmarkJobTests.Find<NSTextField>(w.ContentView, l => l.StringValue.StartsWith(Mirilix.Apple.Resources.Resources.StrReduceFileSizeDialog4))?.StringValue;
				KeyboardShortcutJobTests.ClickIn(BookmarkJobTests.Find<NSButton>(w.ContentView, b => b.Title == "Cancel"));
			});
			try
			{
				Assert.True(Launched.Menu("Document > Reduce File Size"));
				// the fourth preset is taken, then the fifth, which the dialog tells of
				Assert.Equal(new[] { 3, 4 }, presets);
				Assert.Equal(Mirilix.Apple.Resources.Resources.StrReduceFileSizeDialog4 + "\n" + Mirilix.Apple.Resources.Resources.StrDifficultToRead, detail);
			}
			finally
			{
				Canvas.Close(doc);
			}
		}

		[Fact]
		public void DeletingALayerWithItsContentDeletesItsMarkups()
		{
			Launched.Start();
			var doc = Canvas.Open(Launched.WritePdf("layers.pdf", 1));
			try
			{
				var left = Launched.OnMain(() =>
				{
					var tab = (LayersTab)Mirilix.Framework.Redline.Core.DockTabs["Layers"];
					var context = Launched.Core.ActiveDocumentContext;
					foreach (string name in new[] { "Walls", "Doors" })
					{
						var layer = new LayerModel(name, doc, tab.ViewModel.Descriptor);
						context.ActiveAnnotation = Rectangle(doc.Pages[0], name == "Walls" ? 100 : 200, 100);
						LayerModel.AddMarkupToLayer(Mirilix.Framework.Redline.Core.BatchAnnotationManager, context, layer.Layer.OCGroup);
					}
					tab.ViewModel.UpdateRootLayer(doc.DocCatalog.OCProperties);
					var root = (LayerModel)tab.ViewModel.LayerTree;
					root.DeleteLayer(root.Children[0], false, true, 0);
					root.DeleteLayer(root.Children[0], false, false, 0);
					// the panel shows the layers left, as after its own delete
					tab.ViewModel.UpdateRootLayer(doc.DocCatalog.OCProperties);
					return doc.Pages[0].Annotations.ToList();
				});
				// Walls went with its content; Doors' markup stays, on no layer
				Assert.Equal(200, left.Single().Rect.X);
				Assert.Null(left.Single().OptionalContentGroup);
			}
			finally
			{
				Canvas.Close(doc);
			}
		}

		[Fact]
		public void LayersAddedAndDeletedInThePanelAreSaved()
		{
			Launched.Start();
			string path = Launched.WritePlanPdf("layers-saved-" + Guid.NewGuid().ToString("N") + ".pdf");
			var doc = Canvas.Open(path);
			Assert.True(Launched.Menu("View > Tabs > Layers"));
			var tab = Launched.OnMain(() => (LayersTab)Mirilix.Framework.Redline.Core.DockTabs["Layers"]);
			NSButton ok(NSWindow w) => BookmarkJobTests.Find<NSButton>(w.ContentView, b => b.Title == Mirilix.Apple.Resources.Resources.StrOk);
			// the panel's Add button clicked at its place, the name typed and OK clicked
			void add(string pName)
			{
				NSApplication.QueueModalAnswer(w =>
				{
					KeyboardShortcutJobTests.ClickIn(((TextInputDialog)w).InputTextField);
					KeyboardShortcutJobTests.Type(pName);
					KeyboardShortcutJobTests.ClickIn(ok(w));
				});
				Launched.OnMain(() => KeyboardShortcutJobTests.ClickIn(BookmarkJobTests.Find<global::Mac.Common.ToolStrip.ToolStripButton>(tab.View, b => b.ToolTip == Mirilix.Apple.Resources.Resources.StrAddLayer)));
			}
			// the layer in that row clicked, the panel's Delete button clicked, its markups ticked to go with it and OK clicked
			void delete(int pRow)
			{
				BookmarkJobTests.ClickRow(tab.Outline, pRow);
				NSApplication.QueueModalAnswer(w =>
				{
					KeyboardShortcutJobTests.ClickIn(((DeleteLayerDialog)w).DeleteAnnotationsLabel);
					KeyboardShortcutJobTests.ClickIn(ok(w));
				});
				Launched.OnMain(() => KeyboardShortcutJobTests.ClickIn(BookmarkJobTests.Find<global::Mac.Common.ToolStrip.ToolStripButton>(tab.View, b => b.ToolTip == Mirilix.Apple.Resources.Resources.StrDeleteLayer)));
				for (int i = 0; i < 100 && LayersListed().Length != 2; i++)
					System.Threading.Thread.Sleep(20);
			}
			try
			{
				// a markup drawn on the layer "Walls", saved
				add("Walls");
				BookmarkJobTests.ClickRow(tab.Outline, 0);
				Launched.OnMain(() => { Canvas.Run("Layer.MarkupLayer"); Canvas.Run("Markup.Rectangle"); Canvas.Drag(100, 100, 200, 150); });
				Assert.Same(doc.ActiveOCGroup, Assert.Single(doc.Pages[0].Annotations).OptionalContentGroup);
				Launched.OnMain(() => doc.Save());
				// "Dors" added and renamed "Doors" (its row double-clicked at its place, the name typed, Return), undone and redone;
				// "Extra" added; "Walls" dragged one place down, below "Doors" (from the middle of its row to the foot of the next): saved and read back in that order
				add("Dors");
				BookmarkJobTests.ClickRow(tab.Outline, 1, 2);
				Launched.OnMain(() =>
				{
					// (after a relaunch in this process the tab is in the first launch's window: its field is made first responder there, as BookmarkJobTests.Name does)
					var field = (NSTextField)Launched.Core.MainViewController.Window.FirstResponder;
					field.Window.MakeFirstResponder(field);
					KeyboardShortcutJobTests.Type("Doors\r");
				});
				Assert.True(Launched.Menu("Edit > Undo"));
				Assert.Equal(new[] { "Walls", "Dors" }, LayersListed());
				Assert.True(Launched.Menu("Edit > Redo"));
				Assert.Equal(new[] { "Walls", "Doors" }, LayersListed());
				add("Extra");
				Launched.OnMain(() =>
				{
					var (o, x) = (tab.Outline, tab.Outline.TableColumns()[0].Width / 2);
					CoreGraphics.CGPoint from = o.ConvertPointToView(new CoreGraphics.CGPoint(x, o.RectForRow(0).GetMidY()), null), to = o.ConvertPointToView(new CoreGraphics.CGPoint(x, o.RectForRow(1).Bottom - 2), null);
					KeyboardShortcutJobTests.DragAt(o.Window, from, 0, (float)(to.Y - from.Y));
				});
				Launched.OnMain(() => doc.Save());
				Assert.Equal(new[] { "Doors", "Walls", "Extra" }, new Documents(null).Open(path, true, out _).DocCatalog.OCProperties.DefaultConfiguration.Order.Children.Select(o => o.OCGroup.Name));
				// "Walls" deleted with its markups, brought back by Edit > Undo with its markup on it, and deleted with it again by Edit > Redo
				delete(1);
				Assert.Equal(new[] { "Doors", "Extra" }, LayersListed());
				Assert.True(Launched.Menu("Edit > Undo"));
				Assert.Equal(new[] { "Doors", "Walls", "Extra" }, LayersListed());
				Assert.Same(doc.DocCatalog.OCProperties.GetOCGroups()[0], Assert.Single(doc.Pages[0].Annotations).OptionalContentGroup);
				Assert.True(Launched.Menu("Edit > Redo"));
				Assert.Equal(new[] { "Doors", "Extra" }, LayersListed());
				// File > Save enabled; saved (as Save writes it, the licence being asked for first) and read back
				Assert.True(Launched.OnMain(() => NSApplication.SharedApplication.Validate(NSApplication.SharedApplication.FindMenuItem("File > Save"))));
				Launched.OnMain(() => doc.Save());
				var read = new Documents(null).Open(path, true, out _);
				Assert.Equal(new[] { "Doors", "Extra" }, read.DocCatalog.OCProperties.GetOCGroups().Select(g => g.Name));
				Assert.Empty(read.Pages[0].Annotations);
				// "Doors" clicked, Add Before picked from the Add button's menu (its arrow clicked) and its dialog cancelled:
				// the next plain Add puts "Roof" after "Doors"
				BookmarkJobTests.ClickRow(tab.Outline, 0);
				NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrAddBefore);
				NSApplication.QueueModalAnswer(w => KeyboardShortcutJobTests.ClickIn(BookmarkJobTests.Find<NSButton>(w.ContentView, b => b.Title == Mirilix.Apple.Resources.Resources.StrCancel)));
				Launched.OnMain(() =>
				{
					var button = BookmarkJobTests.Find<global::Mac.Common.ToolStrip.ToolStripButton>(tab.View, b => b.ToolTip == Mirilix.Apple.Resources.Resources.StrAddLayer);
					KeyboardShortcutJobTests.ClickAt(button.Window, button.ConvertPointToView(new CoreGraphics.CGPoint(button.Bounds.Width - 2, button.Bounds.Height / 2), null));
				});
				add("Roof");
				Assert.Equal(new[] { "Doors", "Roof", "Extra" }, LayersListed());
			}
			finally
			{
				Canvas.Close(doc);
			}
		}
	}
}
