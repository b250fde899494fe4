/*
 * Loads the SpacesView nib and, once its outlets are connected, wires the outline view to the
 * spaces view model. A data source bound to the model's Pages and SelectedSpaceNode supplies the
 * tree, and a delegate makes one text label per node, editable only for SpaceViewModel nodes. Only
 * the constructor taking a view model sets _viewModel; with the other constructors AwakeFromNib
 * does no wiring.
 */
using System;
using AppKit;
using Foundation;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.Spaces;
using Xamarin.Forms.Mac;
using MacUIControls;

namespace Mac.Common.UI.DockTabs.Spaces
{
	[Register ("SpacesViewController")]
	public class SpacesViewController : NSViewController
    {
        private ISpacesViewModel _viewModel;

        public SpacesViewController(IntPtr handle) : base(handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public SpacesViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public SpacesViewController () : base ("SpacesView", NSBundle.MainBundle)
		{
			Initialize ();
		}

        public SpacesViewController (IViewModel pViewModel) : base("SpacesView", NSBundle.MainBundle)
        {
            // The cast yields null for a model that isn't an ISpacesViewModel, which leaves the
            // outline unwired.
            _viewModel = pViewModel as ISpacesViewModel;
            Initialize();
        }

        void Initialize ()
		{
        }

        /// <summary>
        /// Runs after nib loading has connected SpacesOutlineView, which is why the binding is done
        /// here rather than in the constructor.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            if (_viewModel != null)
            {
                var dataSource = new SpacesOutlineViewDataSource(SpacesOutlineView);
                dataSource.BindSelectedItem("SelectedSpaceNode", _viewModel);
                dataSource.BindOutlineTree(nameof(_viewModel.Pages), _viewModel);

                SpacesOutlineView.DataSource = dataSource;
                SpacesOutlineView.Delegate = new SpacesOutlineViewDelegate(SpacesOutlineView, dataSource);
                // A null item with expandChildren true expands every level from the root.
                SpacesOutlineView.ExpandItem(null, true);

                // Any property change, whatever its name, re-expands the full tree so that rebuilt
                // nodes don't show up collapsed.
                _viewModel.PropertyChanged += (sender, e) =>
                {
                    SpacesOutlineView.ExpandItem(null, true);
                };
            }
        }

        public new SpacesView View => (SpacesView)base.View;

        [Outlet]
        private NSOutlineView SpacesOutlineView { get; set; }

        private void ReleaseDesignerOutlets()
        {
            if (SpacesOutlineView != null)
            {
                SpacesOutlineView.Dispose();
                SpacesOutlineView = null;
            }
        }
    }

    class SpacesOutlineViewDelegate : ABindableOutlineDelegate<ISpaceTreeNode>
    {
        public SpacesOutlineViewDelegate(NSOutlineView pOutline, ABindableOutlineDataSource<ISpaceTreeNode> pDS) : base (pOutline, pDS)
        {
        }

        public override NSTableRowView RowViewForItem(NSOutlineView outlineView, NSObject item)
        {
            // Every row gets a new RowView built with null arguments.
            return new RowView(null, null);
        }

        protected override NSView CreateViewAndBindItem(ISpaceTreeNode pItem, NSOutlineView pOutlineView, NSTableColumn pTableColumn)
        {
            var txtFld = new ElriLio.UIControls.BBStyledTextLabel();

            // Only SpaceViewModel nodes get an editable label bound two-way to Title; other nodes
            // get a read-only label.
            if (pItem is SpaceViewModel)
            {
                var spaceViewModel = pItem as SpaceViewModel;
                txtFld.Editable = true;
                txtFld.SetTwoWayBinding("StringValue", "Title", spaceViewModel, "EditingEnded");
            }

            // Text is set from Title for every node, including the nodes whose label has no
            // binding.
            txtFld.StringValue = pItem.Title;

            return txtFld;
        }
    }

    class SpacesOutlineViewDataSource : ABindableOutlineDataSource<ISpaceTreeNode>
    {
        public SpacesOutlineViewDataSource(NSOutlineView pOutline) : base(pOutline)
        {
        }

        public override bool ChildExpands(ISpaceTreeNode pChild)
        {
            // A node can be expanded only if its Children collection is non-null and non-empty.
            return pChild.Children != null && pChild.Children.Count > 0;
        }

        public override string GetChildrenPropertyName(ISpaceTreeNode pParent)
        {
            // Every node exposes its children under the same property name, whatever its type.
            return "Children";
        }
    }
}
