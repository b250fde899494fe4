/*
 * Checks the explorer's view models and the menus built from them. A context menu and a
 * column-header menu are built by MenuFactory from MenuOpenedEventArgs. A document tab's explorer
 * lists the folder picked in the navigation tree, with matching breadcrumbs and a search filter. A
 * drawing tab's discipline filter narrows its list of drawings. Folder is a fixed directory: its
 * Items hold everything it was given and its Directories hold only the subfolders, each wrapped in
 * an AsyncResult. AnyImage gives the factory an image for any non-null name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using AppKit;
using Mac.Common.UI.View.Studio;
using Mac.Common.Utility;
using Mirilix.Core.Utilities.Eventing;
using ValviDor.ViewModel.Core.Studio;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using ValviDor.ViewModel.Studio;
using Xamarin.Forms;
using Xunit;

namespace ValviDor.Tests.Studio
{
    public class ExplorerTests
    {
        /// <summary>An image for any name, none for no name.</summary>
        private class AnyImage : IValueConverter
        {
            /// <summary>
            /// Null in gives null out, which is how the column-menu assertions can tell an entry
            /// with an image from one without.
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value == null ? null : new NSImage();
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
        }

        private class Folder : IRootDirectoryViewModel
        {
            public Folder(string pName, params IStudioItemViewModel[] pItems)
            {
                Name = pName;
                Items = new AsyncResult<IEnumerable<IStudioItemViewModel>>(pItems);
                // Only entries that are IDirectoryViewModel go into Directories, so files appear
                // in Items alone.
                Directories = new AsyncResult<IEnumerable<IStudioItemViewModel>>(pItems.OfType<IDirectoryViewModel>().ToList());
            }
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public string Name { get; }
            public GenericIconResult Icon => null;
            public ICommand OpenCommand => null;
            public AsyncResult<IEnumerable<IStudioItemViewModel>> Directories { get; }
            public AsyncResult<IEnumerable<IStudioItemViewModel>> Items { get; }
        }

        [Fact]
        public void ContextAndColumnMenusAreBuiltFromTheExplorersItems()
        {
            var explorer = new ExplorerViewModel(new[] { new ExplorerColumnViewModel(ColumnKeys.Name, "Name"), new ExplorerColumnViewModel(ColumnKeys.Size, "Size") });
            var opened = 0;
            explorer.ActionMenu.Items.Add(new MenuItemViewModel("Open", "open", new RelayCommand<object>(x => opened++)));
            // The null entry becomes a separator, the hidden item is dropped, and the item with no
            // command shows up disabled, as the assertions below check.
            explorer.ActionMenu.Items.Add(null);
            explorer.ActionMenu.Items.Add(new MenuItemViewModel("Hidden", null, new RelayCommand<object>(x => { })) { IsVisible = false });
            explorer.ActionMenu.Items.Add(new MenuItemViewModel("Nothing", null, null));

            var args = new MenuOpenedEventArgs();
            // Running the command fills args.Items from the action menu, and the factory then
            // builds the native menu from those items.
            explorer.ContextMenuCommand.Execute(args);
            var factory = new MenuFactory(new AnyImage());
            var menu = factory.Create(args.Items);

            // Separators are mapped to null, so the expected list reads Open, separator, Nothing,
            // and Hidden is absent.
            Assert.Equal(new[] { "Open", null, "Nothing" }, menu.Items.Select(i => i.IsSeparatorItem ? null : i.Title));
            Assert.True(menu.Items[0].Enabled);
            Assert.False(menu.Items[2].Enabled);
            Assert.Equal(2, menu.Items[2].IndentationLevel);
            // A null converter is refused as soon as the factory is constructed.
            Assert.Throws<ArgumentException>(() => new MenuFactory(null));

            // Hiding a column unchecks its entry in the header's menu.
            explorer.Columns[1].IsVisible = false;
            var columnArgs = new MenuOpenedEventArgs();
            explorer.ColumnContextMenuCommand.Execute(columnArgs);
            var columnMenu = factory.CreateColumnMenu(columnArgs.Items);
            // Both columns stay listed and only their images differ: the visible Name column has
            // one, the hidden Size column has none.
            Assert.Equal(new[] { "Name", "Size" }, columnMenu.Items.Select(i => i.Title));
            Assert.NotNull(columnMenu.Items[0].Image);
            Assert.Null(columnMenu.Items[1].Image);
        }

        [Fact]
        public void TheExplorerShowsTheFolderSelectedInTheTreeAndItsPath()
        {
            var plan = new ExplorerItemViewModel("plan.pdf", null, null);
            var plans = new Folder("Plans", plan);
            var empty = new Folder("Empty");
            var root = new Folder("Project", plans, empty, new ExplorerItemViewModel("spec.pdf", null, null));
            // The root holds two folders and a file, so the explorer starts out showing those
            // three items in the Results state.
            var tab = new DocumentTabViewModel("Documents", null, root, null);

            Assert.Equal(ExplorerState.Results, tab.Explorer.State);
            Assert.Equal(3, tab.Explorer.Items.Count());

            // Clicking Plans in the tree shows its one file, extends the breadcrumbs to Project
            // then Plans, and selects Plans in the tree.
            tab.Navigation.ClickCommand.Execute(plans);
            Assert.Same(plan, tab.Explorer.Items.Single());
            Assert.Equal(new[] { "Project", "Plans" }, tab.Breadcrumbs.Items.Select(b => b.Text));
            Assert.Same(plans, tab.Navigation.GetSelectedItems().Single());

            // Plans holds only plan.pdf, so searching it for spec finds nothing.
            tab.Explorer.SearchText = "spec";
            Assert.Equal(ExplorerState.NoResults, tab.Explorer.State);

            // The first breadcrumb goes back to Project. The search text is still set, so only
            // spec.pdf matches and the state returns to Results.
            tab.Breadcrumbs.Items[0].Command.Execute(null);
            Assert.Equal("spec.pdf", tab.Explorer.Items.Single().Name);
            Assert.Equal(ExplorerState.Results, tab.Explorer.State);

            // A folder with no items gives Empty, which differs from NoResults for a search that
            // matches nothing.
            tab.Navigation.ClickCommand.Execute(empty);
            Assert.Equal(ExplorerState.Empty, tab.Explorer.State);
        }

        [Fact]
        public void TheDisciplineFilterNarrowsTheDrawings()
        {
            var disciplines = new DisciplinesViewModel("Disciplines", "All");
            var tab = new DrawingTabViewModel("Drawings", null, disciplines);
            // Before any drawings are set, the explorer is Initialized.
            Assert.Equal(ExplorerState.Initialized, tab.Explorer.State);

            tab.Explorer.SetDrawings(new[]
            {
                new DrawingSheetItemViewModel("A-101", new DrawingInfo("A-101", "Plan", "Architectural", "2", 1), null, new DateTime(2020, 1, 2), null, null),
                new DrawingSheetItemViewModel("S-201", new DrawingInfo("S-201", "Frame", "Structural", "1", null), null, new DateTime(2020, 1, 3), null, null),
                new DrawingSheetItemViewModel("A-102", new DrawingInfo("A-102", "Roof", "Architectural", "1", null), null, new DateTime(2020, 1, 4), null, null),
            });
            // Setting the drawings moves the explorer to Normal and adds one discipline entry per
            // discipline found: two Architectural sheets and one Structural sheet give two
            // entries.
            Assert.Equal(ExplorerState.Normal, tab.Explorer.State);
            Assert.Equal(new[] { "Architectural", "Structural" }, disciplines.Items.Select(d => d.Name));
            // With no discipline chosen, the All entry is the one selected.
            Assert.True(disciplines.AllItemCollection.Single().IsSelected);

            // Selecting Structural clears All and leaves only S-201 in the list.
            disciplines.Items.Last().IsSelected = true;
            Assert.False(disciplines.AllItemCollection.Single().IsSelected);
            Assert.Equal("S-201", ((IDrawingItemViewModel)tab.Explorer.Items.Single()).DrawingNumber);

            // Selecting All again clears Structural and brings back all three sheets.
            disciplines.AllItemCollection.Single().IsSelected = true;
            Assert.False(disciplines.Items.Last().IsSelected);
            Assert.Equal(3, tab.Explorer.Items.Count());
        }
    }
}
