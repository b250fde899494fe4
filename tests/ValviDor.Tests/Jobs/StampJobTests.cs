using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using AppKit;
using Mac.Common;
using Mirilix.PDF.Annotations;
using ValviDor.Tests.Launch;
using Xunit;
using StampUtil = PlatformCommon.Stamp.StampUtil;

namespace ValviDor.Tests.Jobs
{
	[Collection("Launched")]
	public class StampJobTests
	{
		static string[] StampMenu() => Launched.OnMain(() =>
			NSApplication.SharedApplication.FindMenuItem("Markup > Stamp").Submenu.Items.Select(i => i.Title).Where(t => t.EndsWith(".pdf")).ToArray());

		[Fact]
		public void TheDefaultStampIsDeployedCreateStampAddsOneToTheMenuAndEditStampOpensIt()
		{
			Launched.Start();
			Assert.Contains("Review.pdf", StampMenu());

			// Create Stamp: the dialog takes the template's size; a subject typed (its field clicked) enables OK; an author
			// typed over the one it shows; Return presses OK
			string width = null;
			bool okWithoutSubject = true;
			NSColor picked = null;
			string labels = null;
			bool tabbed = false;
			NSApplication.QueueModalAnswer(w =>
			{
				var fields = w.ContentView.Subviews.OfType<NSTextField>().ToList();
				var ok = BookmarkJobTests.Find<NSButton>(w.ContentView, b => b.Title == "OK");
				width = fields[5].StringValue;
				okWithoutSubject = ok.Enabled;
				KeyboardShortcutJobTests.ClickIn(fields[1]);
				KeyboardShortcutJobTests.Type("Checked");
				// a blue text colour picked from the first colour button's swatches; the line colour left red
				var text = BookmarkJobTests.Find<ElriLio.UIControls.BBStyledColorPickerButton>(w.ContentView, b => true);
				BookmarkJobTests.PickColour(text, c => c.BlueComponent > 0.5 && c.RedComponent < 0.5);
				picked = text.SelectedColor;
				// Tab from Subject goes to Author, past the label between; a label clicked keeps neither the keyboard nor typing
				labels = fields[2].StringValue + fields[4].StringValue;
				KeyboardShortcutJobTests.ClickIn(fields[1]);
				KeyboardShortcutJobTests.Type("\t");
				tabbed = w.FirstResponder == fields[3];
				KeyboardShortcutJobTests.ClickIn(fields[4]);
				KeyboardShortcutJobTests.Type(new string('\b', fields[3].StringValue.Length) + "G4 Tester");
				labels += fields[2].StringValue + fields[4].StringValue;
				// opacity 50 typed over the 100 it shows
				KeyboardShortcutJobTests.ClickIn(fields[9]);
				KeyboardShortcutJobTests.Type(new string('\b', fields[9].StringValue.Length) + "50");
				KeyboardShortcutJobTests.Type("\r");
			});
			Launched.OnMain(() => Canvas.Run("CreateStamp"));
			Launched.Settle();
			Assert.Equal("2.5", width);
			Assert.False(okWithoutSubject);
			Assert.True(tabbed);
			Assert.Equal("Subject:Author:Subject:Author:", labels);
			string stamp = Path.Combine(StampUtil.GetStampFolder(), "Checked.pdf");
			Assert.True(File.Exists(stamp));
			// the menu rebuilt keeps its top entry, the active stamp, above the list
			Assert.Equal(new[] { "Review.pdf", "Review.pdf", "Checked.pdf" }, StampMenu());
			// its page's content draws the border in red and the text in the blue picked
			string content = File.ReadAllText(stamp);
			Assert.Matches(@"\n1 0 0 RG\n0 0 180 [\d.]+ re\nS\n", content);
			Func<nfloat, string> part = c => ((int)(c * 255) / 255f).ToString("0.####", System.Globalization.CultureInfo.InvariantCulture);
			Assert.Contains(part(picked.RedComponent) + " " + part(picked.GreenComponent) + " " + part(picked.BlueComponent) + " rg\nBT\n", content);

			// placed on a page and saved, the stamp's appearance draws its content at the opacity typed: a graphics state with
			// /CA and /ca 0.5 in the form's resources, set with gs before the border; read back, the stamp shows that file
			string path = Launched.WriteTextPdf("opacity.pdf", (612, 792, 0, new[] { "Opacity check" }));
			var doc = Launched.Open(path);
			try
			{
				Assert.True(Launched.Menu("Markup > Stamp > Checked.pdf"));
				Launched.OnMain(() => Canvas.Click(300, 400));
				Assert.True(Launched.OnMain(() => NSApplication.SharedApplication.Validate(NSApplication.SharedApplication.FindMenuItem("File > Save"))));
				Launched.OnMain(() => doc.Save());
				string saved = File.ReadAllText(path);
				string Obj(string n) => Regex.Match(saved, @"(?<=\n)" + n + @" 0 obj\n(.*?)\nendobj", RegexOptions.Singleline).Groups[1].Value.Trim();
				string form = Obj(Regex.Match(saved, @"/Subtype /Stamp\b[^\n]*?/AP << /N (\d+) 0 R").Groups[1].Value);
				var gs = Regex.Match(form, @"/ExtGState << /(\w+) (\d+) 0 R");
				Assert.Matches(@"^<< /Type /ExtGState /CA 0\.5 /ca 0\.5 >>$", Obj(gs.Groups[2].Value));
				Assert.Matches(@"\n/" + gs.Groups[1].Value + @" gs\n1 0 0 RG\n", form);
			}
			finally
			{
				Launched.OnMain(() => Launched.Core.InputManager.SetDefaultInteraction());
				Canvas.Close(doc);
			}
			var back = Launched.Open(path);
			var placed = back.Pages[0].Annotations.OfType<AnnotationBRXStamp>().Single();
			Assert.Equal(stamp, placed.BRXFileName);
			Canvas.Close(back);

			NSApplication.QueueAnswers(stamp);
			Launched.OnMain(() => Canvas.Run("EditStamp"));
			Launched.Settle();
			var opened = Launched.OnMain(() => Launched.Core.ActiveDocument);
			Assert.Equal(stamp, opened.FullFileName);
			Assert.Single(opened.Pages);
			// the stamp file keeps its subject and author
			Assert.Equal(("Checked", "G4 Tester"), (opened.DocumentInfo.Subject, opened.DocumentInfo.Author));
			Canvas.Close(opened);
		}

		[Fact]
		public void AnImportedStampChosenFromTheMenuIsPlacedAtItsFilesSizeAndSaved()
		{
			Launched.Start();
			NSApplication.QueueAnswers(Launched.WritePdf("Approved.pdf", (200, 60, 0)));
			Launched.OnMain(() => Canvas.Run("ImportStamp"));
			string path = Launched.WritePdf("stamped.pdf", 1);
			var doc = Launched.Open(path);
			try
			{
				Assert.True(Launched.Menu("Markup > Stamp > Approved.pdf"));
				// the bar's stamp list, rebuilt by the import, shows the stamp chosen on top (below its placeholder)
				Assert.Equal("Approved.pdf", Launched.OnMain(() => ((global::Mac.Common.GUI.Bar.BarManager)Launched.Core.BarManager).StampMenu.Items[1].Title));
				Launched.OnMain(() => Canvas.Click(300, 400));
				Launched.OnMain(() => doc.Save());
				var stamp = new Mirilix.PDF.Documents(null).Open(path, true, out _).Pages[0].Annotations.OfType<AnnotationBRXStamp>().Single();
				Assert.Equal("Approved.pdf", Path.GetFileName(stamp.BRXFileName));
				Assert.Equal((200f, 60f), (stamp.BBox.Width, stamp.BBox.Height));
				Assert.Equal((200f, 60f), (stamp.Rect.Width, stamp.Rect.Height));
			}
			finally
			{
				Launched.OnMain(() => Launched.Core.InputManager.SetDefaultInteraction());
				Canvas.Close(doc);
			}
		}
	}
}
