using System;
using System.Linq;
using AppKit;
using Mac.Common;
using PlatformCommon;
using PlatformCommon.HeaderFooter;
using ValviDor.Tests.Launch;
using Xunit;

namespace ValviDor.Tests.Jobs
{
	[Collection("Launched")]
	public class HeaderFooterJobTests
	{
		[Fact]
		public void AHeaderAndAFooterGoOnTheChosenPagesWithTheirFieldsFilledAndAreSaved()
		{
			Launched.Start();
			string path = Launched.WritePlanPdf("headers.pdf");
			var doc = Launched.Open(path);
			var feature = Launched.OnMain(() => (HeadersAndFootersFeature)Launched.Core.FeatureManager["Document.HeadersAndFootersAdd"]);
			var pages = new System.Collections.Generic.List<int>();
			string shown = null;
			string[] boxes = null;
			(string, float, float) saved = default;
			try
			{
				NSApplication.QueueModalAnswer(w =>
				{
					var vm = feature.ViewModel;
					try
					{
						// the preview pages forward and back with its nav bar's buttons
						foreach (var tip in new[] { Mirilix.Apple.Resources.Resources.StrNextPage, Mirilix.Apple.Resources.Resources.StrPreviousPage })
						{
							BookmarkJobTests.Find<global::Mac.Common.ToolStrip.ToolStripButton>(w.ContentView, b => b.ToolTip == tip).MouseDown(new NSEvent());
							pages.Add(vm.PreviewViewModel.CurrentPageIndex);
						}
						// a page typed into the page field (its text deleted) with Return is shown, the dialog still open; a page past
						// the last is refused: the field shows the shown page again
						var field = BookmarkJobTests.Find<NSTextField>(w.ContentView, f => f.Action?.Name == "GoToPage");
						KeyboardShortcutJobTests.ClickIn(field);
						KeyboardShortcutJobTests.Type(new string('\b', field.StringValue.Length) + "3\r");
						pages.Add(w.IsVisible ? vm.PreviewViewModel.CurrentPageIndex : -1);
						KeyboardShortcutJobTests.Type("99\r");
						shown = field.StringValue;
						// the header's center editor, clicked into at its place, takes the text typed; Tab goes on to the next
						// box (no tab typed), Shift-Tab back
						var panel = BookmarkJobTests.Find<global::Mac.Common.Dialogs.HeadersFooters.EditHeadersAndFootersPanel>(w.ContentView, p => true);
						var upper = panel.UpperCenter.TextView;
						KeyboardShortcutJobTests.ClickIn(upper);
						KeyboardShortcutJobTests.Type("Plans \tR\u0019");
						boxes = new[] { panel.UpperCenter.GetText(), panel.UpperRight.GetText(), (w.FirstResponder == upper).ToString() };
					}
					finally
					{
						var edit = vm.EditHeaderFooterViewModel;
						vm.DocItemList[0].PageRangeType = PageRangeEnum.Custom;
						vm.DocItemList[0].SelectedPagesText = "2-3";
						// the fields go in through their dialogs, at the end of the upper center text
						edit.ActiveEditor = HeaderTextEditorPosition.UpperCenter;
						edit.Location = 6;
						NSApplication.QueueModalAnswer(d => { var p = (PageNumberDialog)d; p.PopUpButton.SelectItem(4); p.OkPressed(); });
						edit.PageNumberButtonCommand.Execute(null);
						NSApplication.QueueModalAnswer(d => { var p = (DateDialog)d; p.PopUpButton.SelectItem(3); p.OkPressed(); });
						edit.ActiveEditor = HeaderTextEditorPosition.LowerLeft;
						edit.DateButtonCommand.Execute(null);
						NSApplication.QueueModalAnswer(d =>
						{
							var b = (BatesNumberDialog)d;
							b.DigitsStepper.SetValue(6);
							b.StartStepper.SetValue(100);
							b.PrefixField.StringValue = "ABC";
							b.OkPressed();
						});
						edit.ActiveEditor = HeaderTextEditorPosition.LowerRight;
						edit.BatesNumberButtonCommand.Execute(null);
						// the settings saved under a name: Save… clicked at its place, the name typed into its sheet with Return
						KeyboardShortcutJobTests.ClickIn(BookmarkJobTests.Find<NSButton>(w.ContentView, b => b.Title == Mirilix.Apple.Resources.Resources.StrSaveEllipsis));
						KeyboardShortcutJobTests.Type("Plans\r");
						var item = vm.HeaderFooterManager.CurrentItem;
						saved = (item.PageHeaders[1].Template, item.GetMarginsTop(true), item.FontSize);
						// OK clicked at its place: the dialog applies them on its worker and closes
						KeyboardShortcutJobTests.ClickIn(BookmarkJobTests.Find<NSButton>(w.ContentView, b => b.Title == Mirilix.Apple.Resources.Resources.StrOk));
					}
				});
				Launched.OnMain(() => feature.Execute(null, EventArgs.Empty));
				Assert.Equal(new[] { 1, 0, 2 }, pages);
				Assert.Equal(string.Format(Mirilix.Apple.Resources.Resources.StrXOfY, 3, 3), shown);
				Assert.Equal(new[] { "Plans ", "R", "True" }, boxes);
				// the change enables File > Save; choosing it asks for the licence first (no key files here), so the file is
				// written as Save writes it
				Assert.True(Launched.OnMain(() => NSApplication.SharedApplication.Validate(NSApplication.SharedApplication.FindMenuItem("File > Save"))));
				Launched.OnMain(() => doc.Save());
				// read back as a new process would
				var records = new Mirilix.PDF.Documents(null).Open(path, true, out _).Pages.Select(p => p.HeaderFooterXML).ToList();
				Assert.Null(records[0]);
				string date = DateTime.Now.ToString("MM/dd/yyyy");
				Assert.Contains("<Template>Plans Page 1 of n</Template>", records[1]);
				Assert.Contains("<Text>Plans Page 2 of 3</Text>", records[1]);
				Assert.Contains("<Text>Plans Page 3 of 3</Text>", records[2]);
				Assert.Contains("<Text>" + date + "</Text>", records[1]);
				Assert.Contains("<Text>ABC000100</Text>", records[1]);
				Assert.Contains("<Text>ABC000101</Text>", records[2]);
				// the saved settings come back, their templates, margins and size, when the record the profile keeps them in
				// is read by the next start
				var restored = Launched.OnMain(() =>
				{
					var text = new System.IO.StringWriter();
					using (var writer = new System.Xml.XmlTextWriter(text))
					{
						writer.WriteStartElement("Record");
						((global::PlatformCommon.Support.HeaderFooter.HeaderFooterManager)feature.ViewModel.HeaderFooterManager).SaveUserSettings(writer);
						writer.WriteEndElement();
					}
					var next = new global::PlatformCommon.Support.HeaderFooter.HeaderFooterManager();
					next.LoadUserSettings(System.Xml.Linq.XElement.Parse(text.ToString()));
					next.SetItem(next.HeaderFooterItemNames.IndexOf("Plans"), "Plans");
					return (next.CurrentItem.PageHeaders[1]?.Template, next.CurrentItem.GetMarginsTop(true), next.CurrentItem.FontSize);
				});
				Assert.Contains("Plans Page", saved.Item1);
				Assert.Equal(saved, restored);
			}
			finally
			{
				Launched.OnMain(() => { doc.IsDirty = false; });
				Launched.Menu("File > Close");
			}
		}
	}
}
