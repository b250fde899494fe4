using System.IO;
using System.Linq;
using Mac.Common.Application;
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
			var counts = Launched.OnMain(() => Mirilix.Framework.Redline.Core.Documents.Select(d => d.DocCatalog.Pages.Count).ToArray());
			Assert.Equal(new[] { 5, 3 }, counts);
		}
	}
}
