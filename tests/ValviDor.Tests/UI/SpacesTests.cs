/*
 * Builds a small PDF document in memory and checks that SpacesViewModel mirrors the active
 * document of a RevuContextModel as a tree of pages holding their spaces. The view model rebuilds
 * the tree whenever the active document changes and passes renames through to the Space objects.
 * SpacesViewController then feeds that tree to an outline view.
 */
using AppKit;
using Mac.Common.UI.DockTabs.Spaces;
using Mirilix.PDF;
using Mirilix.PDF.Spaces;
using ValviDor.Model.Core;
using ValviDor.ViewModel.Core.Spaces;
using Xunit;

namespace ValviDor.Tests.UI
{
    public class SpacesTests
    {
        [Fact]
        public void TheSpacesTreeFollowsTheActiveDocumentAndARenameReachesTheSpace()
        {
            var documents = new Documents(null);
            var plan = documents.CreateNewDocument("plan.pdf", false);
            plan.Pages.Add(new Page(plan, 100, 200));
            plan.Pages.Add(new Page(plan, 100, 200));
            var kitchen = new Space { Title = "Kitchen" };
            plan.Pages[1].Spaces.Add(kitchen);

            var context = new RevuContextModel();
            var spaces = new SpacesViewModel(context);
            Assert.Empty(spaces.Pages);

            context.ActiveDocument = plan;
            // Pages are titled by their one-based number, not by their index.
            Assert.Equal(new[] { "1", "2" }, new[] { spaces.Pages[0].Title, spaces.Pages[1].Title });
            Assert.Empty(spaces.Pages[0].Children);
            var node = (SpaceViewModel)spaces.Pages[1].Children[0];
            // A space node is a leaf, so its Children is null rather than an empty list.
            Assert.Null(node.Children);

            node.Title = "Pantry";
            Assert.Equal("Pantry", kitchen.Title);

            // Another document: a new tree, and nothing is selected any more.
            spaces.SelectedSpaceNode = node;
            // The new document has no pages, so the rebuilt tree is empty.
            context.ActiveDocument = documents.CreateNewDocument("other.pdf", false);
            Assert.Null(spaces.SelectedSpaceNode);
            Assert.Empty(spaces.Pages);
        }

        [Fact]
        public void TheSpacesViewShowsEachPageWithItsSpacesOpened()
        {
            var plan = new Documents(null).CreateNewDocument("plan.pdf", false);
            plan.Pages.Add(new Page(plan, 100, 200));
            plan.Pages.Add(new Page(plan, 100, 200));
            plan.Pages[1].Spaces.Add(new Space { Title = "Kitchen" });
            var context = new RevuContextModel { ActiveDocument = plan };

            // The view comes from SpacesView.xib; the outline is bound once the nib has loaded.
            var controller = new SpacesViewController(new SpacesViewModel(context));
            var outline = (NSOutlineView)controller.View.Subviews[0];

            // Three rows: page 1, page 2, and the Kitchen space shown beneath page 2, which is
            // expanded.
            Assert.Equal(3, (int)outline.RowCount);
        }
    }
}
