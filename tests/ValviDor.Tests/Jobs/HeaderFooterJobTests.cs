using System;
using System.Linq;
using AppKit;
using Mac.Common;
using PlatformCommon;
using ValviDor.Tests.Launch;
using Xunit;

namespace ValviDor.Tests.Jobs
{
	[Collection("Launched")]
	public class HeaderFooterJobTests
	{
		[Fact]
		public void AHeaderAndAFooterGoOnTheChosenPages()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WritePdf("headers.pdf", 4));
			var feature = Launched.OnMain(() => (HeadersAndFootersFeature)Launched.Core.FeatureManager["Document.HeadersAndFootersAdd"]);
			var pages = new System.Collections.Generic.List<int>();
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
					}
					finally
					{
						vm.DocItemList[0].PageRangeType = PageRangeEnum.Custom;
						vm.DocItemList[0].SelectedPagesText = "2-3";
						vm.EditHeaderFooterViewModel.UpperCenterText = "Plans";
						vm.EditHeaderFooterViewModel.LowerRightText = "Sheet";
						vm.ApplyHeadersFootersCommand.Execute(null);
					}
				});
				Launched.OnMain(() => feature.Execute(null, EventArgs.Empty));
				Assert.Equal(new[] { 1, 0 }, pages);
				var records = Launched.OnMain(() => doc.DocCatalog.Pages.Select(p => p.HeaderFooterXML).ToList());
				Assert.Null(records[0]);
				Assert.Null(records[3]);
				foreach (string record in records.Skip(1).Take(2))
				{
					Assert.Contains("<Template>Plans</Template>", record);
					Assert.Contains("<Template>Sheet</Template>", record);
				}
			}
			finally
			{
				Launched.OnMain(() => { doc.IsDirty = false; });
				Launched.Menu("File > Close");
			}
		}
	}
}
