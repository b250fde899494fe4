using System;
using System.Linq;
using AppKit;
using Mac.Common;
using Mirilix.PDF;
using ValviDor.Tests.Launch;
using Xunit;

namespace ValviDor.Tests.Jobs
{
	[Collection("Launched")]
	public class BookmarkJobTests
	{
		static void Run(string pKey) => Launched.OnMain(() => Launched.Core.FeatureManager[pKey].Execute(null, EventArgs.Empty));

		/// <summary>Types the name, key by key, into the editor laid over the bookmark's row (its text selected as it
		/// became first responder, so the name typed replaces it), then Return (or pEnd, Tab), which ends the edit.</summary>
		static void Name(string pTitle, string pEnd = "\r") => Launched.OnMain(() =>
		{
			var field = (NSTextField)Launched.Core.MainViewController.Window.FirstResponder;
			Assert.True(field.IsDescendantOf(Outline()));
			// (after a relaunch in this process the dock's tabs are still in the first launch's window, which showing a tab
			// makes key: the field is its first responder too, as in a new process's one main window)
			field.Window.MakeFirstResponder(field);
			KeyboardShortcutJobTests.Type(pTitle + pEnd);
		});

		internal static T Find<T>(NSView pView, Func<T, bool> pWhich) where T : NSView =>
			pView is T found && pWhich(found) ? found : pView.Subviews.Select(v => Find(v, pWhich)).FirstOrDefault(v => v != null);

		static BookmarksTab Tab => (BookmarksTab)Mirilix.Framework.Redline.Core.DockTabs[BookmarksTab.DOCK_TAB_KEY];

		/// <summary>The Bookmarks panel's outline view.</summary>
		static NSOutlineView Outline() => Find<NSOutlineView>(Tab.View, v => true);

		/// <summary>Clicks (pCount 2: double-clicks) the row's title, the middle of its cell in the column.</summary>
		internal static void ClickRow(NSOutlineView pOutline, int pRow, int pCount = 1) => Launched.OnMain(() =>
		{
			var at = pOutline.ConvertPointToView(new CoreGraphics.CGPoint(pOutline.TableColumns()[0].Width / 2, pOutline.RectForRow(pRow).GetMidY()), null);
			foreach (var type in new[] { NSEventType.LeftMouseDown, NSEventType.LeftMouseUp })
				NSApplication.SharedApplication.SendEvent(NSEvent.MouseEvent(type, at, 0, 0, pOutline.Window.WindowNumber, null, 0, pCount, 1));
		});

		/// <summary>Clicks the colour button at its place, then, in the grid its popover shows, the swatch of the first colour that fits.</summary>
		internal static void PickColour(ElriLio.UIControls.BBStyledColorPickerButton pButton, Func<NSColor, bool> pWhich)
		{
			KeyboardShortcutJobTests.ClickIn(pButton);
			var grid = pButton.ColorPickerCollection;
			var swatch = grid.VisibleItems.First(i => pWhich((NSColor)i.RepresentedObject)).View;
			Assert.Same(grid, swatch.Superview);
			KeyboardShortcutJobTests.ClickIn(swatch);
		}

		/// <summary>Clicks the panel's tool strip button with that tooltip.</summary>
		static void ClickButton(string pTip) => Launched.OnMain(() => Find<global::Mac.Common.ToolStrip.ToolStripButton>(Tab.View, b => b.ToolTip == pTip).MouseDown(new NSEvent()));

		/// <summary>The rows the Bookmarks panel shows.</summary>
		static string[] Rows() => Launched.OnMain(() =>
		{
			var outline = Outline();
			return Enumerable.Range(0, (int)outline.RowCount).Select(i => ((global::PlatformCommon.Bookmark)outline.ItemAtRow(i)).Title).ToArray();
		});

		[Fact]
		public void AddAddChildRenameAndDeleteBookmarks()
		{
			Launched.Start();
			// a file with three bookmarks, opened before the Bookmarks tab is first shown: the tab shows them
			string marked = Launched.WritePdf("marked.pdf", 3);
			var source = new Documents(null).Open(marked, false, out _);
			// (Plans goes to its second page, fitted whole)
			foreach (string title in new[] { "Cover", "Plans", "Details" })
			{
				var fit = new Mirilix.PDF.Actions.ActionGoTo(source);
				fit.EditFit(source.Pages[1]);
				source.DocCatalog.CreateOutline().AddChild(title, title == "Plans" ? fit : null);
			}
			source.Save();
			Launched.Open(marked);
			Assert.True(Launched.Menu("View > Tabs > Bookmarks"));
			Assert.Equal(new[] { "Cover", "Plans", "Details" }, Rows());
			// and its Add button adds a bookmark after them
			Launched.OnMain(() => Find<global::Mac.Common.ToolStrip.ToolStripButton>(Tab.View, b => b.ButtonFeature?.Key == "AddBookmark").MouseDown(new NSEvent()));
			Name("Index");
			Assert.Equal(new[] { "Cover", "Plans", "Details", "Index" }, Rows());
			// zoomed in, then a click on Plans: its page is shown fitted whole in the view
			Run("Zoom.In");
			float zoomed = Launched.OnMain(() => Launched.Core.ActiveDocumentContext.Scale);
			ClickRow(Outline(), 1);
			Assert.Equal((1, Mirilix.Core.Framework.DocumentView.ZoomFitEnu.Page), Launched.OnMain(() => (Launched.Core.ActiveDocumentContext.ActivePageIndex, Launched.Core.ActiveDocumentContext.ScaleType)));
			Assert.NotEqual(zoomed, Launched.OnMain(() => Launched.Core.ActiveDocumentContext.Scale));
			Launched.OnMain(() => { Launched.Core.ActiveDocument.IsDirty = false; });
			Launched.Menu("File > Close");
			string path = Launched.WritePdf("bookmarks.pdf", 3);
			Document doc = Launched.Open(path);
			try
			{
				Run("View.PageLast");
				Run("AddBookmark");
				Name("Plans");
				Run("View.PageFirst");
				// the properties dialog: the title Plan, Bold (a click on its segment), a red colour (a click on its swatch in the
				// popover), then OK
				NSApplication.QueueModalAnswer(w =>
				{
					var title = Find<ElriLio.UIControls.BBStyledTextField>(w.ContentView, f => f.StringValue == "Plans");
					title.StringValue = "Plan";
					title.DidChange(null);
					PickColour(Find<ElriLio.UIControls.BBStyledColorPickerButton>(w.ContentView, c => true), c => c.RedComponent == 1 && c.GreenComponent == 0 && c.BlueComponent == 0);
					var style = Find<NSSegmentedControl>(w.ContentView, c => true);
					KeyboardShortcutJobTests.ClickAt(w, style.ConvertPointToView(new CoreGraphics.CGPoint(style.Bounds.Width / 4, style.Bounds.Height / 2), null));
					Find<NSButton>(w.ContentView, b => b.Title == Mirilix.Apple.Resources.Resources.StrOk).PerformClick(null);
				});
				Run("EditBookmark");
				Assert.Equal(Mirilix.Types.Core.Enums.OutlineItemFlagEnu.BoldFlag, doc.DocCatalog.Outline.Children.Single().Flags);
				Assert.Equal(new[] { "Plan" }, Rows());
				// renamed in its properties, the bookmark is renamed again by a double-click on its row, typed over its name,
				// then Tab (the field, gone from its row as the edit ends, moves on in its window)
				ClickRow(Outline(), 0, 2);
				Name("Plans", "\t");
				Run("AddChildBookmark");
				Name("Sheet A");
				var plans = doc.DocCatalog.Outline.Children.Single();
				Assert.Equal("Plans", plans.Title);
				Assert.Equal("Sheet A", plans.Children.Single().Title);

				// a double-click on the child's row opens its name for editing
				ClickRow(Outline(), 1, 2);
				Name("Sheet A1");
				Assert.Equal("Sheet A1", plans.Children.Single().Title);
				Assert.Equal(new[] { "Plans", "Sheet A1" }, Rows());

				// after Collapse All and Expand All, a click on the child goes to its page (the first)
				ClickButton(Mirilix.Apple.Resources.Resources.StrCollapseAll);
				Assert.Equal(new[] { "Plans" }, Rows());
				Run("View.PageLast");
				ClickButton(Mirilix.Apple.Resources.Resources.StrExpandAll);
				ClickRow(Outline(), 1, 1);
				Assert.Equal(0, Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActivePageIndex));

				Run("DeleteBookmark");
				Assert.Empty(plans.Children);
				Assert.Equal("Plans", doc.DocCatalog.Outline.Children.Single().Title);
				Assert.Equal(new[] { "Plans" }, Rows());
				// Edit > Undo brings the deleted bookmark back, in the panel too
				Run("Edit.Undo");
				Assert.Equal("Sheet A1", doc.DocCatalog.Outline.Children.Single().Children.Single().Title);
				Assert.Equal(new[] { "Plans", "Sheet A1" }, Rows());
				// a click on the parent's title (on its first letter, at its place) goes to the page it was made on, its child still shown
				Launched.OnMain(() =>
				{
					var title = (NSTextField)Outline().GetView(0, 0, false);
					KeyboardShortcutJobTests.ClickAt(title.Window, title.ConvertPointToView(new CoreGraphics.CGPoint(2 + new Foundation.NSString("P").StringSize(new NSStringAttributes { Font = title.Font }).Width / 2, title.Bounds.Height / 2), null));
				});
				Assert.Equal(2, Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActivePageIndex));
				Assert.Equal(new[] { "Plans", "Sheet A1" }, Rows());
				// Down (the outline holding the keys) selects the child and shows its page, the first; Up, then Left collapses the
				// parent and Right expands it
				KeyboardShortcutJobTests.Press("\uF701", 125);
				Assert.Equal((1, 0), Launched.OnMain(() => ((int)Outline().SelectedRow, Launched.Core.ActiveDocumentContext.ActivePageIndex)));
				KeyboardShortcutJobTests.Press("\uF700", 126);
				KeyboardShortcutJobTests.Press("\uF702", 123);
				Assert.Equal(new[] { "Plans" }, Rows());
				KeyboardShortcutJobTests.Press("\uF703", 124);
				Assert.Equal(new[] { "Plans", "Sheet A1" }, Rows());
				Run("Edit.Redo");
				Assert.Empty(doc.DocCatalog.Outline.Children.Single().Children);
				Assert.Equal(new[] { "Plans" }, Rows());

				// saved, the style and colour read back from the file's outline
				Launched.OnMain(() => doc.Save());
				var saved = new Documents(null).Open(path, true, out _).DocCatalog.Outline.Children.Single();
				Assert.Equal(Mirilix.Types.Core.Enums.OutlineItemFlagEnu.BoldFlag, saved.Flags);
				Assert.Equal(Mirilix.Core.Graphics.BBColor.FromArgb(255, 255, 0, 0), saved.Color);
			}
			finally
			{
				Launched.OnMain(() => { doc.IsDirty = false; });
				Launched.Menu("File > Close");
			}
		}
	}
}
