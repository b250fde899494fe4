using System;
using System.IO;
using System.Linq;
using AppKit;
using Mac.Common;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Annotations;
using ValviDor.Tests.Launch;
using Xunit;

namespace ValviDor.Tests.Jobs
{
	[Collection("Launched")]
	public class HyperlinkJobTests
	{
		static InputManagerMac Input => Launched.Core.InputManager;

		[Fact]
		public void LinkDialogRefusesAnEmptyUrlAndAClickOpensTheLink()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WritePdf("links.pdf", 2));
			try
			{
				bool refused = false;
				NSApplication.QueueModalAnswer(w =>
				{
					var dialog = (HyperlinkEditActionDialog)w;
					dialog.ActionView.RadioButtons.SelectCell(dialog.ActionView.RadioButtons[0, 2]);
					NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrOk);
					dialog.OkPressed();
					refused = w.IsVisible;
					dialog.ActionView.HyperlinkField.StringValue = "https://example.com/plans";
					dialog.OkPressed();
				});
				var bounds = new BBRectangleF(100, 100, 100, 60);
				Launched.OnMain(() => ((AddLinkPolicyMac)Launched.Core.InputManagerInterface.CreateAddLinkPolicy()).CreateHyperlinkFromBounds(bounds));
				Assert.True(refused);
				var link = Launched.OnMain(() => doc.DocCatalog.Pages[0].Annotations.OfType<AnnotationHyperlink>().Single());
				Assert.Equal("https://example.com/plans", ((ActionURI)link.ActionClick).URI);

				// a click on the link runs its action: the address is opened
				var output = new StringWriter();
				var standard = Console.Out;
				Console.SetOut(output);
				try
				{
					Launched.OnMain(() => Input.MouseUp(Launched.Core.ActiveDocumentContext.DocumentCanvas.PDFToScreen(bounds.CenterPoint), 1));
				}
				finally
				{
					Console.SetOut(standard);
				}
				Assert.Contains("Open https://example.com/plans", output.ToString());
			}
			finally
			{
				Launched.OnMain(() => { Launched.Core.InputManager.SetDefaultInteraction(); doc.IsDirty = false; });
				Launched.Menu("File > Close");
			}
		}
	}
}
