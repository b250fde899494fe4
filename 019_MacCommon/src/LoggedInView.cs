/*
 * Builds the logged-in studio panel: a 32-point tool strip above a scrolling outline that groups
 * sessions (mine, attended, inactive) and projects (mine, attended) under two header rows. The
 * tree is a list of OutlineNode sections in a fixed order, which the index-based node properties
 * here and in the nested delegate rely on. PropertyChanged events from the view model rebuild the
 * matching leaf nodes on the main thread and reload the outline, which reapplies expand or
 * collapse states stored in preferences. Those states are saved when the view model reports
 * IsActive as false. Tool strip buttons forward to the view model's join and create commands.
 */
using System;
using System.Collections.Generic;
using Mac.Common.Dock.Properties;
using Mac.Common.ToolStrip;
using Mac.Common.User;
using MacMirilixPDF;
using MacUIControls;
using ConstraintUtilities = MacUIControls.ConstraintUtilities;
using Mirilix.Apple.PDF;
using Mirilix.Apple.Resources;
using Resources = Mirilix.Apple.Resources.Resources;
using Mirilix.Core.Application.ViewModels.Studio;
using ValviDor.ViewModel.Core;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Types.Core.Security;
using Mirilix.Types.Core.Types;
using SelleTro.Framework;
using Foundation;
using AppKit;
using ElriLio.UIControls;
using Mirilix.MacCommon.Properties;
using Mirilix.Studio.API.Model;
using System.Linq;

namespace Mac.Common
{
	public class LoggedInView : NSView
    {
        #region Private Members

        /// <summary>
        /// Source of the session and project lists and of the commands; its PropertyChanged event
        /// drives every refresh.
        /// </summary>
        private StudioRecentsViewModel _viewModel;
        private NSOutlineView _hostView;
        /// <summary>
        /// Exactly two top-level nodes: index 0 is sessions and index 1 is projects. The node
        /// properties and OutlineDelegate.ProjectsNode read them by index.
        /// </summary>
        private List<OutlineNode> _sections;
        private ToolStripView _toolstrip;
        /// <summary>
        /// Flat list of the nodes that exist at construction: the two section headers and their
        /// five category nodes. Session and project rows added later are never in it, so only these
        /// seven have their expansion state saved.
        /// </summary>
        private List<OutlineNode> _nodes;

        #endregion

		#region Constructor

		public LoggedInView(StudioRecentsViewModel pViewModel) : base()
        {
            _viewModel = pViewModel;
            _viewModel.PropertyChanged += HandlePropertyChanged;

            TranslatesAutoresizingMaskIntoConstraints = false;

            _sections = new List<OutlineNode>();

            SessionHeaderCell sessionHeader = new SessionHeaderCell(_viewModel);
            BBLabel mySessions = new BBLabel(" " + Resources.StrMySessions);
            mySessions.TextColor = NSColor.White;
            BBLabel attendedSessions = new BBLabel(" " + Resources.StrAttendedSessions);
            attendedSessions.TextColor = NSColor.White;
            BBLabel inactiveSessions = new BBLabel(" " + Resources.StrInactive);
            inactiveSessions.TextColor = NSColor.White;

            // Child order My, Attended, Inactive is what MySessionsNode, AttendedSessionsNode and
            // InactiveSessionsNode index into.
            OutlineNode sessions = new OutlineNode(sessionHeader);
            sessions.Children.Add(new OutlineNode(mySessions));
            sessions.Children.Add(new OutlineNode(attendedSessions));
            sessions.Children.Add(new OutlineNode(inactiveSessions));

            // Child order My, Attended matches MyProjectsNode and AttendedProjectsNode.
            ProjectHeaderCell projectHeader = new ProjectHeaderCell(_viewModel);
            OutlineNode projects = new OutlineNode(projectHeader);
            BBLabel myProjects = new BBLabel(" " + Resources.StrMyProjects);
            myProjects.TextColor = NSColor.White;
            projects.Children.Add(new OutlineNode(myProjects));
            BBLabel attendedProjects = new BBLabel(" " + Resources.StrAttendedProjects);
            attendedProjects.TextColor = NSColor.White;
            projects.Children.Add(new OutlineNode(attendedProjects));

            _sections.Add(sessions);
            _sections.Add(projects);

            _hostView = new LoggedInHostOutlineView(pViewModel);
            _hostView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
            // The data source and the delegate share this same list, so children added later are
            // seen by both without being passed again.
            _hostView.DataSource = new OutlineDataSource(_sections);
            _hostView.Delegate = new OutlineDelegate(_sections, _viewModel);

            var tableColumn = new NSTableColumn("Column");
            _hostView.AddColumn(tableColumn);
            _hostView.OutlineTableColumn = tableColumn;
            _hostView.HeaderView = null;
            _hostView.BackgroundColor = Constants.DARK_GREY;
            _hostView.AllowsColumnResizing = false;
            _hostView.AllowsColumnReordering = false;
            _hostView.AllowsMultipleSelection = false;
            _hostView.IndentationPerLevel = 1;

            _nodes = new List<OutlineNode>();
            // Must run after _sections is filled; it records only the nodes present now.
            BuildNodeList();

            NSScrollView hostScrollView = new NSScrollView();
            hostScrollView.TranslatesAutoresizingMaskIntoConstraints = false;
            hostScrollView.HasVerticalScroller = true;
            hostScrollView.HasHorizontalScroller = true;
            hostScrollView.DocumentView = _hostView;
            AddSubview(hostScrollView);

            ConstraintUtilities.ApplyEqualWidthConstraint(this, hostScrollView, this);

            // Must run before the views dictionary below is built, since it is what assigns
            // _toolstrip.
            BuildToolStrip();

            var dict = NSMutableDictionary.FromObjectsAndKeys(
                           new NSView[] { hostScrollView, _toolstrip },
                           new NSString[] { new NSString("Outline"), new NSString("Toolstrip") }
                       );
            // Vertical layout: the tool strip is 32 points tall at the top and the outline takes
            // the remaining height down to the bottom.
            var hconstraints = NSLayoutConstraint.FromVisualFormat(
                                   "V:|[Toolstrip(==32)][Outline]|",
                                   (NSLayoutFormatOptions)0,
                                   null,
                                   dict);
            AddConstraints(hconstraints);

        }

        #endregion

		#region Properties

        /// <summary>
        /// Every node property indexes into the tree built in the constructor and would throw if
        /// that structure changed.
        /// </summary>
        private OutlineNode SessionsNode
        {
            get
            {
                return _sections[0];
            }
        }

        private OutlineNode ProjectsNode
        {
            get
            {
                return _sections[1];
            }
        }


        private OutlineNode MyProjectsNode
        {
            get
            {
                return ProjectsNode.Children[0];
            }
        }

        private OutlineNode AttendedProjectsNode
        {
            get
            {
                return ProjectsNode.Children[1];
            }
        }


        private OutlineNode MySessionsNode
        {
            get
            {
                return SessionsNode.Children[0];
            }
        }

        private OutlineNode AttendedSessionsNode
        {
            get
            {
                return SessionsNode.Children[1];
            }
        }

        private OutlineNode InactiveSessionsNode
        {
            get
            {
                return SessionsNode.Children[2];
            }
        }

		#endregion

		#region Private Methods

        private void BuildToolStrip()
        {
            // The 32-point height matches the tool strip's height in the constructor's vertical
            // constraint.
            _toolstrip = new ToolStripView(32f);
            _toolstrip.TranslatesAutoresizingMaskIntoConstraints = false;
            AddSubview(_toolstrip);
            ConstraintUtilities.ApplyEqualWidthConstraint(this, _toolstrip, this);

            // start button
            ToolStripButtonDropDown startToolStripItem = new ToolStripButtonDropDown(ResourcesMac.Studio, Resources.StrStart, null, null, Resources.StrStart);
            // The Start drop-down offers new-session and new-project entries, which run
            // CreateSession and CreateProject.
            startToolStripItem.AddMenuItem(Resources.StrSessionNew, ResourcesMac.SessionsIcon, CreateSession, false);
            startToolStripItem.AddMenuItem(Resources.StrProjectNew, ResourcesMac.CreateProjectIcon, CreateProject, false);
            _toolstrip.Add(startToolStripItem);

            // join button
            var toolStripItem = new ToolStripButton(ResourcesMac.StudioJoin, Resources.StrJoin, Join, null, Resources.StrJoin);
            _toolstrip.Add(toolStripItem);
        }

        private void Join(object sender, EventArgs e)
        {
            _viewModel.JoinByIDCommand.Execute(null);
        }

        private void CreateSession(object sender, EventArgs e)
        {
            _viewModel.CreateSessionCommand.Execute(null);
        }

        private void CreateProject(object sender, EventArgs e)
        {
            _viewModel.CreateProjectCommand.Execute(null);
        }

        /// <summary>
        /// Property names are matched as literal strings; any other name is ignored.
        /// </summary>
        private void HandlePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "AttendedSessionList":
                case "MySessionList":
                case "InactiveSessionList":
                    {
                        UpdateSessionCells();
                        break;
                    }
                case "MyProjectList":
                case "AttendedProjectList":
                    {
                        UpdateProjectCells();
                        break;
                    }
                case "IsActive":
                    {
                        // Expansion states are saved only when the view model turns inactive; they
                        // are loaded again on every Reload.
                        if (!(sender as StudioRecentsViewModel).IsActive)
                        { 
                            SaveOrLoadExpandCollapseNodeStates(true);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Runs on the main thread because the outline reads these nodes; both categories are
        /// cleared before refilling, so a null list leaves its category empty.
        /// </summary>
        private void UpdateProjectCells()
        {
            InvokeOnMainThread(() =>
            {
                MyProjectsNode.Children.Clear();
                AttendedProjectsNode.Children.Clear();
                AddProjectOutlineNodes(_viewModel.MyProjectList, MyProjectsNode);
                AddProjectOutlineNodes(_viewModel.AttendedProjectList, AttendedProjectsNode);
                Reload();
            });
        }

        /// <summary>
        /// Rebuilds all three session categories together, even if only one of the lists changed.
        /// </summary>
        private void UpdateSessionCells()
        {
            InvokeOnMainThread(() =>
            {
                MySessionsNode.Children.Clear();
                AttendedSessionsNode.Children.Clear();
                InactiveSessionsNode.Children.Clear();
                AddOutlineNodes(_viewModel.MySessionList, MySessionsNode);
                AddOutlineNodes(_viewModel.AttendedSessionList, AttendedSessionsNode);
                AddOutlineNodes(_viewModel.InactiveSessionList, InactiveSessionsNode);
                Reload();
            });
        }

        /// <summary>
        /// Each project becomes a node whose children are session rows for the sessions the view
        /// model can resolve by PublicID. A session it cannot resolve is left out, and a null
        /// project list adds nothing.
        /// </summary>
        private void AddProjectOutlineNodes(IEnumerable<StudioProjectInfo> pProjects, OutlineNode pNode)
        {
            if (pProjects != null)
            {
                foreach (StudioProjectInfo projectInfo in pProjects)
                {
                    var node = new OutlineNode(
                        new ProjectCell(projectInfo));
    
                    foreach (var session in projectInfo.Sessions)
                    {
                        var info = _viewModel.GetSession(session.PublicID);
                        if (info != null)
                        {
                            node.Children.Add(new OutlineNode(new SessionCell(info)));
                        }
                    }

                    pNode.Children.Add(node);
                }
            }
        }

        /// <summary>
        /// Adds one leaf row per session; a null list adds nothing.
        /// </summary>
        private void AddOutlineNodes(IEnumerable<StudioSessionInfo> pSessions, OutlineNode pNode)
        {
            if (pSessions != null)
            {
                foreach (StudioSessionInfo sessionInfo in pSessions)
                {
                    var node = new OutlineNode(
                        new SessionCell(sessionInfo));
                    pNode.Children.Add(node);
                }
            }
        }

        /// <summary>
        /// Queued asynchronously, so it runs after the caller's current main-thread work. The data
        /// is reloaded first, then the saved states are applied, then projects that have sessions
        /// are expanded. Because that expansion runs last, those projects open even if a saved
        /// state collapsed them.
        /// </summary>
        private void Reload()
        {
            BeginInvokeOnMainThread(() =>
            {
                _hostView.BeginUpdates();
                _hostView.ReloadData();
                SaveOrLoadExpandCollapseNodeStates(false);
                ExpandAllNodesWithChildren(MyProjectsNode);
                ExpandAllNodesWithChildren(AttendedProjectsNode);
                _hostView.EndUpdates();
            }); 
        }

        /// <summary>
        /// Looks only at direct children: each project under the category with at least one session
        /// row is expanded.
        /// </summary>
        private void ExpandAllNodesWithChildren(OutlineNode pNode)
        {
            foreach (var childNode in pNode.Children)
            {
                if (childNode.Children.Count > 0)
                {
                    ExpandCollapseNode(childNode, true);
                }
            }
        }

        /// <summary>
        /// With pSave true, each of the seven fixed nodes has its current expanded state written to
        /// its own preference. With false, each is expanded or collapsed to match that preference.
        /// Nodes are matched by IsEqual against the index-based properties.
        /// </summary>
        private void SaveOrLoadExpandCollapseNodeStates(bool pSave)
        {
            foreach (var node in _nodes)
            {
                if (node.IsEqual(SessionsNode))
                {
                    if (pSave)
                    {
                        ApplePreferences.Keg.StudioTabSessionNodeExpand = _hostView.IsItemExpanded(node);
                    }
                    else
                    {
                        ExpandCollapseNode(node, ApplePreferences.Keg.StudioTabSessionNodeExpand);
                    }
                }
                else if (node.IsEqual(MySessionsNode))
                {
                    if (pSave)
                    {
                        ApplePreferences.Keg.StudioTabMySessionNodeExpand = _hostView.IsItemExpanded(node);
                    }
                    else
                    {
                        ExpandCollapseNode(node, ApplePreferences.Keg.StudioTabMySessionNodeExpand);

                    }
                }
                else if (node.IsEqual(AttendedSessionsNode))
                {
                    if (pSave)
                    {
                        ApplePreferences.Keg.StudioTabAttendedSessionNodeExpand = _hostView.IsItemExpanded(node);
                    }
                    else
                    {
                        ExpandCollapseNode(node, ApplePreferences.Keg.StudioTabAttendedSessionNodeExpand);
                    }
                }
                else if (node.IsEqual(InactiveSessionsNode))
                {
                    if (pSave)
                    {
                        ApplePreferences.Keg.StudioTabInactiveSessionNodeExpand = _hostView.IsItemExpanded(node);
                    }
                    else
                    {
                        ExpandCollapseNode(node, ApplePreferences.Keg.StudioTabInactiveSessionNodeExpand);
                    }
                }
                else if (node.IsEqual(ProjectsNode))
                {
                    if (pSave)
                    {
                        ApplePreferences.Keg.StudioTabProjectNodeExpand = _hostView.IsItemExpanded(node);
                    }
                    else
                    {
                        ExpandCollapseNode(node, ApplePreferences.Keg.StudioTabProjectNodeExpand);
                    }
                }
                else if (node.IsEqual(MyProjectsNode))
                {
                    if (pSave)
                    {
                        ApplePreferences.Keg.StudioTabMyProjectNodeExpand = _hostView.IsItemExpanded(node);
                    }
                    else
                    {
                        ExpandCollapseNode(node, ApplePreferences.Keg.StudioTabMyProjectNodeExpand);
                    }
                }
                else if (node.IsEqual(AttendedProjectsNode))
                {
                    if (pSave)
                    {
                        ApplePreferences.Keg.StudioTabAttendedProjectNodeExpand = _hostView.IsItemExpanded(node);
                    }
                    else
                    {
                        ExpandCollapseNode(node, ApplePreferences.Keg.StudioTabAttendedProjectNodeExpand);
                    }
                }
            }
        }

        private void ExpandCollapseNode(OutlineNode node, bool expand)
        {
            if (expand)
            {
                _hostView.ExpandItem(node);
            }
            else
            {
                _hostView.CollapseItem(node);
            }
        }

        /// <summary>
        /// Breadth-first walk of each section. The Contains check stops the section root, already
        /// added before the loop and dequeued first, from being added twice.
        /// </summary>
        private void BuildNodeList()
        {
            foreach (var section in _sections)
            {
                OutlineNode node = section;
                Queue<OutlineNode> queue = new Queue<OutlineNode>();

                queue.Enqueue(node);
                _nodes.Add(node);

                while (queue.Count > 0)
                {
                    node = queue.Dequeue();

                    if (!_nodes.Contains(node))
                    {
                        _nodes.Add(node);
                    }

                    foreach (var child in node.Children)
                    {
                        queue.Enqueue(child);
                    }
                }
            }
        }

		#endregion

		#region OutlineDelegate Class

		/// <summary>
		/// Supplies the outline with each node's cell view, its row view type and its row height.
		/// </summary>
		private class OutlineDelegate : NSOutlineViewDelegate
        {
            #region Private Members

            private List<OutlineNode> _sections;
            private StudioRecentsViewModel _viewModel;

            #endregion

            #region Constructor

            public OutlineDelegate(List<OutlineNode> pSections, StudioRecentsViewModel pViewModel)
            {
                _sections = pSections;
                _viewModel = pViewModel;
            }

            #endregion

            #region Properties

            public OutlineNode ProjectsNode
            {
                get
                {
                    // Must stay in step with the outer class's ProjectsNode, which reads the same
                    // index.
                    return (_sections[1]);
                }
            }

            #endregion

            #region Public Methods

            public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                var node = item as OutlineNode;
                // Returns the view stored in the node, so the same view instance is reused each
                // time the row is shown.
                return node.View;
            }

            public override NSTableRowView RowViewForItem(NSOutlineView outlineView, NSObject item)
            {
                var node = item as OutlineNode;

                // Reference comparison: the projects header gets PropertiesRowView, other nodes
                // with children get EmptySelectionRowView, and childless rows get RowView. The
                // sessions header and any non-empty category fall into the middle case.
                if (node == ProjectsNode)
                {
                    return new PropertiesRowView();
                }
                else if (node.Children.Count > 0)
                {
                    return new EmptySelectionRowView();
                }
                return new RowView();
            }

            public override nfloat GetRowHeight(NSOutlineView outlineView, NSObject item)
            {
                var node = item as OutlineNode;
                // Header rows are 20 points and every other row is 18.
                if (node.View is SessionHeaderCell || node.View is ProjectHeaderCell)
                {
                    return 20;
                }
                return 18;
            }

            #endregion

		}

        #endregion
	}
}
