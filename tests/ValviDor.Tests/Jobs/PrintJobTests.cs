using System;
using System.IO;
using ValviDor.Tests.Launch;
using Xunit;

namespace ValviDor.Tests.Jobs
{
	[Collection("Launched")]
	public class PrintJobTests
	{
		[Fact]
		public void PrintRunsEveryPageOfTheDocument()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WritePdf("print.pdf", (612, 792, 0), (792, 612, 90), (612, 792, 0)));
			var output = new StringWriter();
			var standard = Console.Out;
			Console.SetOut(output);
			try
			{
				Launched.OnMain(() => Launched.Core.FeatureManager["Document.Print"].Execute(null, EventArgs.Empty));
			}
			finally
			{
				Console.SetOut(standard);
				Launched.Menu("File > Close");
			}
			Assert.Contains("Printed 3 page(s) on paper of 612 x 792 points.", output.ToString());
		}
	}
}
