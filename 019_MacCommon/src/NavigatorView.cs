/*
 * Shows a scrolling outline view that displays either a projects tree or a flat sessions list,
 * each headed by a header node. The view model's PropertyChanged handler reacts to ProjectList and
 * SessionList changes by rebuilding the matching node list on the main thread and reloading the
 * outline. ShowProjectList and ShowSessionList swap which data source the outline uses. A nested
 * delegate returns each node's prebuilt view as the cell and chooses row views and heights, giving
 * header rows their own row view and a taller height.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using AppKit;

using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Studio;

using CoreGraphics;

using Foundation;

using Mac.Common.UI.View.Studio;

using MacUIControls;

namespace Mac.Common
{
    public class NavigatorView : NSView
    {
        private DockTabStudioViewModel _viewModel;
        private NSOutlineView _hostView;

        /// <summary>
        /// Header nodes are built once and put back at the head of their list on every rebuild, so
        /// the same header views persist.
        /// </summary>
        private OutlineNode _projectsHeader;
        private OutlineNode _sessionsHeader;

        /// <summary>
        /// These lists are cleared and refilled in place, never reassigned, so they stay the
        /// instances given to the data sources in the constructor.
        /// </summary>
        private List<OutlineNode> _projectList;
        private List<OutlineNode> _sessionList;

        private OutlineDataSource _projectsDataSource;
        private OutlineDataSource _sessionsDataSource;

        public NavigatorView(DockTabStudioViewModel pViewModel)
        {
            _viewModel = pViewModel;
            _viewModel.PropertyChanged += StudioViewModelOnPropertyChanged;
            TranslatesAutoresizingMaskIntoConstraints = false;

            // Hooks for displaying the appropriate list
            _projectsHeader = new OutlineNode(new ProjectsHeaderView(_viewModel));
            _sessionsHeader = new OutlineNode(new SessionsHeaderView(_viewModel));

            _projectList = new List<OutlineNode>();
            _sessionList = new List<OutlineNode>();

            _projectsDataSource = new OutlineDataSource(_projectList);
            _sessionsDataSource = new OutlineDataSource(_sessionList);

            // The initial data source follows IsInProjectListView at construction time; later
            // switches go through ShowProjectList and ShowSessionList.
            _hostView = new StudioTabOutlineView(pViewModel)
            {
                AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable,
                Delegate = new StudioTabItemOutlineDelegate(),
                BackgroundColor = DefaultColors.Singleton.DefaultUIBackground,
                DataSource = _viewModel.IsInProjectListView ? _projectsDataSource : _sessionsDataSource,
                IndentationPerLevel = 20,
                AllowsColumnReordering = false,
                AllowsColumnResizing = false,
                AllowsMultipleSelection = false,
                HeaderView = null
            };

            var boardColumn = new NSTableColumn("Column");
            _hostView.AddColumn(boardColumn);
            // The single column is also the outline column, so the disclosure controls and the
            // 20-point-per-level indentation appear in it.
            _hostView.OutlineTableColumn = boardColumn;
            _hostView.HeaderView = null;

            var scrollView = new BBStyledScrollView
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                HasVerticalScroller = true,
                HasHorizontalScroller = true,
                DocumentView = _hostView
            };

            AddSubview(scrollView);
            this.ApplyEqualWidthConstraint(scrollView, this);

            NSMutableDictionary views = NSMutableDictionary.FromObjectsAndKeys(new NSView[] { scrollView },
                                                                               new NSString[] { new NSString("ScrollView") });

            // Pins the scroll view to the top and bottom edges with no spacing; width is handled
            // by ApplyEqualWidthConstraint above.
            NSLayoutConstraint[] verticalConstraints = NSLayoutConstraint.FromVisualFormat("V:|[ScrollView]|",
                                                                                           0,
                                                                                           null,
                                                                                           views);
            AddConstraints(verticalConstraints);
        }

        public NSColor BackGroundColor
        {
            set
            {
                _hostView.BackgroundColor = value;
            }
        }

        private void StudioViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Rebuilds are queued onto the main thread rather than run inside the handler;
            // property names other than the two lists are ignored.
            switch (e.PropertyName)
            {
                case nameof(DockTabStudioViewModel.ProjectList):
                    BeginInvokeOnMainThread(UpdateProjectList);
                    break;

                case nameof(DockTabStudioViewModel.SessionList):
                    BeginInvokeOnMainThread(UpdateSessionList);
                    break;
            }
        }

        public void ShowProjectList()
        {
            // Returns early when the projects source is already active, avoiding a needless
            // reload.
            if (_hostView.DataSource == _projectsDataSource)
            {
                return;
            }

            _hostView.DataSource = _projectsDataSource;
            Reload();
        }

        public void ShowSessionList()
        {
            if (_hostView.DataSource == _sessionsDataSource)
            {
                return;
            }

            _hostView.DataSource = _sessionsDataSource;
            Reload();
        }

        private void UpdateProjectList()
        {
            _projectList.Clear();

            // When the model or its list is null, the list stays empty with no header. Example:
            // two projects, the second with three sessions, yield three top-level nodes: the
            // header, the first project, and the second project with three child session nodes.
            if (_viewModel?.ProjectList != null)
            {
                _projectList.Add(_projectsHeader);
                foreach (DockTabStudioItemProjectViewModel project in _viewModel.ProjectList)
                {                    
                    OutlineNode projectView = new OutlineNode(new ProjectItemCell(project));
                    // Sessions become children only when HasSessions is true; ProjectSessions is
                    // not read otherwise.
                    if (project.HasSessions)
                    {
                        foreach(DockTabStudioItemSessionViewModel session in project.ProjectSessions)
                        {
                            projectView.Children.Add(new OutlineNode(new SessionItemCell(session)));
                        }
                    }

                    _projectList.Add(projectView);
                }
            }

            Reload();
        }

        private void UpdateSessionList()
        {
            _sessionList.Clear();

            if (_viewModel?.SessionList != null)
            {
                // Sessions here are flat: each follows the header at the top level with no
                // children.
                _sessionList.Add(_sessionsHeader);
                foreach (DockTabStudioItemSessionViewModel session in _viewModel.SessionList)
                {
                    _sessionList.Add(new OutlineNode(new SessionItemCell(session)));
                }
            }

            Reload();
        }

        private void Reload()
        {
            // Even when already on the main thread, the reload is queued, so it runs after the
            // current rebuild returns.
            BeginInvokeOnMainThread(() =>
            {
                _hostView.BeginUpdates();
                _hostView.ReloadData();
                _hostView.EndUpdates();
            });
        }

        private class StudioTabItemOutlineDelegate : NSOutlineViewDelegate
        {
            public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                // Each node carries its own prebuilt view, which is returned as the cell instead
                // of creating or reusing one.
                var node = item as OutlineNode;

                return node.View;
            }

            public override NSTableRowView RowViewForItem(NSOutlineView outlineView, NSObject item)
            {
                if (item is OutlineNode node)
                {
                    // Header rows get an EmptySelectionRowView; every other row gets a styled row
                    // view using EmptySelectionTableRowStyle.
                    if (node.View is ProjectsHeaderView || node.View is SessionsHeaderView)
                    {
                        return new EmptySelectionRowView(null, null);
                    }
                }

                return new BBStyledTableRowView(new EmptySelectionTableRowStyle());
            }

            public override nfloat GetRowHeight(NSOutlineView outlineView, NSObject item)
            {
                var node = item as OutlineNode;

                // Headers of either kind are 35 points tall; all other rows, projects and sessions
                // alike, are 26.
                if (node.View is ProjectsHeaderView)
                {
                    return 35f;
                }

                if (node.View is SessionsHeaderView)
                {
                    return 35f;
                }

                return 26f;
            }
        }
    }
}
