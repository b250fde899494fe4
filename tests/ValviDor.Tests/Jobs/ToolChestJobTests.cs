using System;
using System.IO;
using System.Linq;
using AppKit;
using Mac.Common;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Sequences;
using ValviDor.Tests.Launch;
using Xunit;
using DisplayMode = PlatformCommon.ToolChest.ToolChestItem.ToolChestItemDisplayMode;

namespace ValviDor.Tests.Jobs
{
	[Collection("Launched")]
	public class ToolChestJobTests
	{
		static global::PlatformCommon.ToolChest.ToolChest Chest => Launched.Core.ToolChest;

		/// <summary>Adds the selected markup to My Tools (Markup > Add to Tool Chest); gives back the new tool.</summary>
		static global::PlatformCommon.ToolChest.ToolChestItem AddToMyTools(Annotation pMarkup)
		{
			Launched.Core.ActiveDocumentContext.ActiveAnnotation = pMarkup;
			Canvas.Run("Markup.AddToToolchest");
			return Chest.ToolSets.First(t => Chest.IsMyTools(t)).Last();
		}

		/// <summary>Where the shown Tool Chest tab draws the tool: its set's view, and the point 5 points into the tool's
		/// cell, in the window.</summary>
		static (ToolSetView View, CoreGraphics.CGPoint At) Drawn(global::PlatformCommon.ToolChest.ToolChestItem pTool)
		{
			var tab = (ToolChestTab)Mirilix.Framework.Redline.Core.DockTabs["Tool Chest"];
			var view = tab.ToolChestModel.GetToolSetNSObject(pTool.ToolSetOwner, tab.OutlineView).ToolSetView;
			int index = pTool.ToolSetOwner.Items.IndexOf(pTool), perRow = (int)view.Frame.Width / (int)view.ItemHeight;
			return (view, view.ConvertPointToView(new CoreGraphics.CGPoint(index % perRow * view.ItemHeight + 5, view.HeaderHeight + index / perRow * view.ItemHeight + 5), null));
		}

		[Fact]
		public void AToolPlacesItsMarkupDrawnOrAsItsToolAndToolSetsAreAddedExportedAndImported()
		{
			Launched.Start();
			var doc = Canvas.Open(Launched.WritePdf("chest.pdf", 3));
			var page = doc.Pages[0];
			try
			{
				Assert.True(Launched.Menu("View > Tabs > Tool Chest"));
				Launched.OnMain(() =>
				{
					Launched.Core.InputManager.SetCurrentInteraction("AddRectangle");
					Canvas.Drag(100, 100, 200, 150);
					var tool = AddToMyTools(page.Annotations.Single());
					// a new tool is a properties tool: it starts the rectangle tool, and the tab offers the drawn mode
					Assert.Equal(DisplayMode.Properties, tool.DisplayMode);
					// picked with a click on it in the shown tab's My Tools
					var tab = (ToolChestTab)Mirilix.Framework.Redline.Core.DockTabs["Tool Chest"];
					var (view, at) = Drawn(tool);
					Assert.NotNull(view.Window);
					view.MouseDown(NSEvent.MouseEvent(NSEventType.LeftMouseDown, at, 0, 0, view.Window.WindowNumber, null, 0, 1, 1));
					Assert.Same(tool, Chest.ActiveItem);
					Assert.Equal("AddRectangle", Launched.Core.InputManager.CurrentInteraction.Key);
					tab.Refresh();
					Assert.True(tab.PropertiesButton.Hidden);
					tool.DisplayMode = DisplayMode.Drawing;
					Chest.SelectItem(tool);
					Canvas.Click(300, 300);
				});
				Assert.Equal(2, page.Annotations.Count(a => a is AnnotationSquare));
				Assert.True(Canvas.Near(page.Annotations.Last().Rect.CenterPoint, 300, 300));
				Markups.MarkupJobTests.AssertListed(2);

				string btx = Path.Combine(Launched.Files, "Pipes.btx");
				string Sets() => string.Join(",", Chest.ToolSets.Select(t => t.Title).Where(t => t != "My Tools"));
				var seen = new System.Collections.Generic.List<string>();
				NSApplication.QueueModalAnswer(w =>
				{
					var dialog = (ManageToolSetsDialog)w;
					void Add(string pTitle)
					{
						NSApplication.QueueModalAnswer(a =>
						{
							// the title typed into the dialog's field, a slip mended with Backspace
							KeyboardShortcutJobTests.Click(((AddToolSetDialog)a).InputTextField);
							KeyboardShortcutJobTests.Type(pTitle);
							((AddToolSetDialog)a).OkPressed();
						});
						dialog.Add();
						seen.Add(Sets());
					}
					NSApplication.QueueAnswers("OK");
					Add("");
					Add("Pipx\bes");
					dialog.Table.TableView.SelectRow(Chest.ToolSets.FindIndex(t => t.Title == "Pipes"), false);
					// an export cancelled in its panel (its Export button clicked at its place) writes nothing
					NSApplication.QueueAnswers("");
					KeyboardShortcutJobTests.ClickIn(BookmarkJobTests.Find<NSButton>(w.ContentView, b => b.Title == Mirilix.Apple.Resources.Resources.StrFeatureExport));
					seen.Add(string.Join(",", Directory.GetFiles(Path.Combine(Launched.Home, "Documents"), "*.btx")));
					NSApplication.QueueAnswers(btx);
					dialog.Export();
					dialog.Delete();
					seen.Add(Sets());
					NSApplication.QueueAnswers(btx);
					dialog.Import();
					seen.Add(Sets());
					dialog.OkPressed();
				});
				Launched.OnMain(() => ((ToolChestTab)Mirilix.Framework.Redline.Core.DockTabs["Tool Chest"]).LaunchManageToolSetsDialog(null, EventArgs.Empty));
				// an empty title is refused; a cancelled export writes no file; the set is exported, deleted and imported back
				Assert.Equal(new[] { "", "Pipes", "", "", "Pipes" }, seen);
				Assert.True(File.Exists(btx));
			}
			finally
			{
				Canvas.Close(doc);
			}
		}

		[Fact]
		public void AToolCopiedAndPastedIntoAnotherSetPlacesItsMarkup()
		{
			Launched.Start();
			var doc = Canvas.Open(Launched.WritePdf("chest-paste.pdf", 1));
			try
			{
				Launched.OnMain(() =>
				{
					Launched.Core.InputManager.SetCurrentInteraction("AddCircle");
					Canvas.Drag(100, 100, 200, 150);
					var tool = AddToMyTools(doc.Pages[0].Annotations.Single());
					Assert.Null(Chest.AddBlankToolSet("Valves"));
					var valves = Chest.ToolSets.Single(t => t.Title == "Valves");
					Chest.SelectItem(tool);
					Chest.ClipBoardCopy();
					Chest.ClipBoardPaste(valves);
					var pasted = valves.Items.Single();
					Assert.NotSame(tool.CopyItem, pasted.CopyItem);
					pasted.DisplayMode = DisplayMode.Drawing;
					Chest.SelectItem(pasted);
					Canvas.Click(300, 300);
					// dragged from My Tools onto the Valves set's view: a copy
					var tab = (ToolChestTab)Mirilix.Framework.Redline.Core.DockTabs["Tool Chest"];
					ToolSetView View(global::PlatformCommon.ToolChest.ToolSet pSet) => tab.ToolChestModel.GetToolSetNSObject(pSet, tab.OutlineView).ToolSetView;
					Chest.SelectItem(tool);
					View(tool.ToolSetOwner).MouseDragged(NSEvent.MouseEvent(NSEventType.MouseMoved, new CoreGraphics.CGPoint(5, 5), 0, 0, 0, null, 0, 1, 1));
					var dragged = NSPasteboard.FromName(NSPasteboard.NSDragPasteboardName).GetDataForType(Mirilix.Framework.View.Input.BBCopyItem.NAME).ToArray();
					Assert.Equal(typeof(AnnotationCircle).ToString(), ((Mirilix.Framework.View.Input.BBCopyItem)global::PlatformCommon.PlatformCommonUtilities.ByteArrayToObject(dragged)).CopyItemItems.Single().Type);
					var source = new ToolSetView.ToolChestItemDragSource(tool, View(tool.ToolSetOwner));
					Assert.True(View(valves).PerformDragOperation(new NSDraggingInfo(new CoreGraphics.CGPoint(5, 5), NSPasteboard.FromName(NSPasteboard.NSDragPasteboardName), source, NSDragOperation.Copy)));
					Assert.Equal(2, valves.Items.Count);
				});
				Assert.True(Canvas.Near(doc.Pages[0].Annotations.Last().Rect.CenterPoint, 300, 300));
				Assert.Equal(2, doc.Pages[0].Annotations.Count(a => a is AnnotationCircle));
			}
			finally
			{
				Launched.OnMain(() => Chest.ToolSets.Where(t => t.Title == "Valves").ToList().ForEach(Chest.DeleteToolSet));
				Canvas.Close(doc);
			}
		}

		[Fact]
		public void ASequenceToolNumbersTheTextBoxesItPlaces()
		{
			Launched.Start();
			var doc = Canvas.Open(Launched.WritePdf("sequence.pdf", 1));
			try
			{
				Assert.True(Launched.Menu("View > Tabs > Tool Chest"));
				var tool = Launched.OnMain(() =>
				{
					var text = (AnnotationMarkup)doc.Pages[0].Annotations.Add(AnnotationTypeEnu.FreeText);
					text.Rect = new BBRectangleF(100, 100, 60, 20);
					text.Sequence = new SequenceBuilder { SequenceID = "tag", Prefix = "P-", Start = 5, Increment = 2, Current = 5 };
					return AddToMyTools(text);
				});
				var texts = Launched.OnMain(() =>
				{
					Assert.Equal("tag", tool.Sequence.ID);
					// numbering is the drawn mode's
					tool.DisplayMode = DisplayMode.Drawing;
					Chest.SelectItem(tool);
					Canvas.Click(300, 300);
					Chest.SelectItem(tool);
					Canvas.Click(300, 400);
					// Reset Sequence, in the menu of a right-click where the tab draws the tool, restarts the numbering
					var (view, at) = Drawn(tool);
					NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrResetSequence);
					NSApplication.SharedApplication.SendEvent(NSEvent.MouseEvent(NSEventType.RightMouseDown, at, 0, 0, view.Window.WindowNumber, null, 0, 1, 1));
					Chest.SelectItem(tool);
					Canvas.Click(300, 500);
					return doc.Pages[0].Annotations.Skip(1).Select(a => a.Contents).ToArray();
				});
				Assert.Equal(new[] { "P-5", "P-7", "P-5" }, texts);
				// each listed in the Markups list, with the text box the tool was made from
				Markups.MarkupJobTests.AssertListed(4);
				// a copy of a sequence tool pasted back into the chest is refused: the sequence is there already
				NSApplication.QueueAnswers("OK");
				Launched.OnMain(() => { Chest.SelectItem(Chest.ToolSets[0].Items.Last()); Chest.ClipBoardCopy(); Chest.ClipBoardPaste(Chest.ToolSets[0]); });
				Assert.Single(Chest.ToolSets[0].Items, i => i.Sequence?.ID == "tag");
			}
			finally
			{
				Canvas.Close(doc);
			}
		}
	}
}
