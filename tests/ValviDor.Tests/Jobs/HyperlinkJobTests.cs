using System;
using System.IO;
using System.Linq;
using AppKit;
using Mac.Common;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using ValviDor.Tests.Launch;
using Xunit;

namespace ValviDor.Tests.Jobs
{
	[Collection("Launched")]
	public class HyperlinkJobTests
	{
		static InputManagerMac Input => Launched.Core.InputManager;

		static void Run(string pKey) => Launched.OnMain(() => Launched.Core.FeatureManager[pKey].Execute(null, EventArgs.Empty));

		static BBPointF Screen(float pX, float pY) => Launched.Core.ActiveDocumentContext.DocumentCanvas.PDFToScreen(new BBPointF(pX, pY));

		[Fact]
		public void LinkDialogRefusesAnEmptyUrlAndAClickOpensTheLink()
		{
			Launched.Start();
			string path = Launched.WriteTextPdf("links.pdf", Enumerable.Range(1, 4).Select(i => (612, 792, 0, new[] { "Sheet " + i })).ToArray());
			var doc = Launched.Open(path);
			Mirilix.PDF.Document other = null;
			try
			{
				bool refused = false;
				NSApplication.QueueModalAnswer(w =>
				{
					var dialog = (HyperlinkEditActionDialog)w;
					// Jump to page 9 of this 2-page document: the bad page message, and the dialog stays open
					dialog.ActionView.RadioButtons.SelectCell(dialog.ActionView.RadioButtons[0, 0]);
					dialog.ActionView.JumpToPageControl.PageUpDown.TextField.StringValue = "9";
					NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrOk);
					dialog.OkPressed();
					refused = w.IsVisible && dialog.ActionView.ErrorMsg == Mirilix.Apple.Resources.Resources.ErrMsgBadPageValue;
					dialog.ActionView.RadioButtons.SelectCell(dialog.ActionView.RadioButtons[0, 2]);
					NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrOk);
					dialog.OkPressed();
					refused &= w.IsVisible;
					// the address typed into its field, key by key, with a slip put right
					KeyboardShortcutJobTests.ClickIn(dialog.ActionView.HyperlinkField);
					KeyboardShortcutJobTests.Type("https://example.con\bm/plans");
					dialog.OkPressed();
				});
				// the Hyperlink tool: a drag over the page opens the link dialog
				Run("Markup.Hyperlink");
				Launched.OnMain(() =>
				{
					Canvas.Drag(100, 100, 260, 160);
					Input.SetDefaultInteraction();
				});
				Assert.True(refused);
				var link = Launched.OnMain(() => doc.DocCatalog.Pages[0].Annotations.OfType<AnnotationHyperlink>().Single());
				Assert.Equal("https://example.com/plans", ((ActionURI)link.ActionClick).URI);
				var bounds = link.RectangleF;
				// the link covers the drag, at the zoom the file opened with (a screen point is about two page points)
				Assert.Equal(100, bounds.X, 2.5); Assert.Equal(100, bounds.Y, 2.5);
				Assert.Equal(160, bounds.Width, 2.5); Assert.Equal(60, bounds.Height, 2.5);

				// a click (press and release) on the link runs its action: the address is opened; the link is not selected
				string opened = Launched.Printed(() =>
				{
					Launched.OnMain(() => Canvas.Click(bounds.CenterPoint.X, bounds.CenterPoint.Y));
					Assert.Null(Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActiveAnnotation));
				});
				Assert.Contains("Open https://example.com/plans", opened);

				// a link dragged below it (at pY), made in the dialog to jump to a page of an open file: its row clicked, the file picked, the page typed, OK
				BBRectangleF Jump(string pFile, string pPage, float pY)
				{
					NSApplication.QueueModalAnswer(w =>
					{
						var view = ((HyperlinkEditActionDialog)w).ActionView;
						Pages.PagesTests.Click(view.RadioButtons, 0);
						NSApplication.QueueAnswers(pFile);
						KeyboardShortcutJobTests.ClickIn(view.JumpToPageControl.DocumentDropdown);
						KeyboardShortcutJobTests.ClickIn(view.JumpToPageControl.PageUpDown.TextField);
						KeyboardShortcutJobTests.Type("\b" + pPage);
						KeyboardShortcutJobTests.ClickIn(BookmarkJobTests.Find<NSButton>(w.ContentView, b => b.Title == Mirilix.Apple.Resources.Resources.StrOk));
					});
					Run("Markup.Hyperlink");
					Launched.OnMain(() => { Canvas.DragAt(100, pY, 80, 30); Input.SetDefaultInteraction(); });
					return Launched.OnMain(() => doc.DocCatalog.Pages[0].Annotations.OfType<AnnotationHyperlink>().Last().RectangleF);
				}
				var jump = Jump("links.pdf", "4", 300);
				// and to page 2 of another open file: a click shows that file's tab at that page (also once saved and opened again)
				string otherPath = Launched.WriteTextPdf("other.pdf", (612, 792, 0, new[] { "Other 1" }), (612, 792, 0, new[] { "Other 2" }));
				other = Launched.Open(otherPath);
				Launched.OnMain(() => Launched.Core.ActivateDocument(doc));
				var remote = Jump("other.pdf", "2", 400);
				void ClickRemote()
				{
					Launched.OnMain(() => Canvas.ClickAt(remote.CenterPoint.X, remote.CenterPoint.Y));
					Assert.Equal((other, 1), Launched.OnMain(() => (Launched.Core.ActiveDocument, Launched.Core.ActiveDocumentContext.ActivePageIndex)));
					Canvas.Close(other);
				}
				ClickRemote();
				// saved, closed and opened again: the file holds each link's action, and a click on each still runs it
				Assert.True(Launched.OnMain(() => NSApplication.SharedApplication.Validate(NSApplication.SharedApplication.FindMenuItem("File > Save"))));
				Launched.OnMain(() => doc.Save());
				Canvas.Close(doc);
				string file = System.Text.Encoding.Latin1.GetString(File.ReadAllBytes(path));
				Assert.Matches(@"/A << /S /URI /URI \(https://example.com/plans\)", file);
				Assert.Matches(@"/A << /S /GoTo /D \[\d+ 0 R /", file);
				Assert.Matches(@"/A << /S /GoToR /F \([^)]*/other\.pdf\) /D \[1 /", file);
				other = Launched.Open(otherPath);
				doc = Launched.Open(path);
				ClickRemote();
				Launched.OnMain(() => Launched.Core.ActivateDocument(doc));
				// with that file not open, a click opens it in a tab of its own at that page; this file stays on its page
				Launched.OnMain(() => Canvas.ClickAt(remote.CenterPoint.X, remote.CenterPoint.Y));
				other = Launched.OnMain(() => Launched.Core.ActiveDocument);
				Assert.Equal((otherPath, 1), Launched.OnMain(() => (other.FullFileName, Launched.Core.ActiveDocumentContext.ActivePageIndex)));
				Assert.NotNull(Launched.OnMain(() => Launched.Core.DocumentViewManager.ActiveViewManager.GetTab(other)));
				Assert.Equal(0, Launched.OnMain(() => Launched.Core.FindDocumentContext(doc).ActivePageIndex));
				Canvas.Close(other);
				Launched.OnMain(() => Launched.Core.ActivateDocument(doc));
				opened = Launched.Printed(() => Launched.OnMain(() => Canvas.ClickAt(bounds.CenterPoint.X, bounds.CenterPoint.Y)));
				Assert.Contains("Open https://example.com/plans", opened);
				Launched.OnMain(() => Canvas.ClickAt(jump.CenterPoint.X, jump.CenterPoint.Y));
				Assert.Equal(3, Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActivePageIndex));
				// a link (as a file made elsewhere holds it) naming the file beside this one by its bare name: a click opens that file
				Launched.OnMain(() =>
				{
					var sibling = (AnnotationHyperlink)doc.DocCatalog.Pages[3].Annotations.Add(AnnotationTypeEnu.Hyperlink);
					sibling.RectangleF = new BBRectangleF(100, 500, 80, 30);
					var goToR = (ActionGoToR)AAction.CreateAction(doc, AAction.ActionTypeEnu.GoToR);
					goToR.FileName = "other.pdf";
					sibling.ActionClick = goToR;
					sibling.Rebuild();
				});
				Launched.OnMain(() => Canvas.ClickAt(140, 515));
				other = Launched.OnMain(() => Launched.Core.ActiveDocument);
				Assert.Equal(otherPath, Launched.OnMain(() => other.FullFileName));
			}
			finally
			{
				Canvas.Close(new[] { other, doc }.Where(d => Launched.OnMain(() => Mirilix.Framework.Redline.Core.Documents.Contains(d))).ToArray());
			}
		}
	}
}
