using System;
using System.IO;
using System.Linq;
using AppKit;
using ValviDor.Tests.Launch;
using Xunit;

namespace ValviDor.Tests.Jobs
{
	[Collection("Launched")]
	public class PrintJobTests
	{
		[Fact]
		public void PrintRunsThePagesChosenInThePrintPanel()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WritePdf("print.pdf", (612, 792, 0), (792, 612, 90), (612, 792, 0)));
			var output = new StringWriter();
			var standard = Console.Out;
			Console.SetOut(output);
			bool customScale = false;
			string scale = null;
			try
			{
				// the print panel shows the print settings accessory: a custom scale chosen there (clicked) is ticked in place
				// of Fit to paper and opens its field, which, clicked, takes the scale typed
				NSApplication.QueueModalAnswer(w =>
				{
					var field = BookmarkJobTests.Find<NSTextField>(w.ContentView, f => f.Frame.X == 176 && f.Frame.Y == 72); // the scale, beside Custom scale
					Func<string, NSButton> radio = title => BookmarkJobTests.Find<NSButton>(w.ContentView, b => b.Title == title);
					var (fit, custom) = (radio(Mirilix.Apple.Resources.Resources.StrFitToPaper), radio(Mirilix.Apple.Resources.Resources.StrCustomScale));
					bool before = field.Enabled || fit.State != NSCellStateValue.On;
					KeyboardShortcutJobTests.ClickIn(custom);
					customScale = !before && field.Enabled && (fit.State, custom.State) == (NSCellStateValue.Off, NSCellStateValue.On);
					KeyboardShortcutJobTests.ClickIn(field);
					KeyboardShortcutJobTests.Type(new string('\b', field.StringValue.Length) + "150");
					scale = field.StringValue;
				});
				NSApplication.QueueAnswers("all", "2-3", "");
				for (int i = 0; i < 3; i++)
					Launched.OnMain(() => Launched.Core.FeatureManager["Document.Print"].Execute(null, EventArgs.Empty));
			}
			finally
			{
				Console.SetOut(standard);
				Launched.Menu("File > Close");
			}
			Assert.True(customScale);
			Assert.Equal("150", scale);
			// all pages, then the range chosen in the panel; an empty answer cancels
			var printed = output.ToString().Split('\n').Where(l => l.StartsWith("Printed")).ToList();
			Assert.Equal(new[] { "Printed 3 page(s) on paper of 612 x 792 points.", "Printed 2 page(s) on paper of 612 x 792 points." }, printed.Select(l => l.Trim()));
		}
	}
}
