#if !PRO_MAC_TRIAL
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using CoreGraphics;
using System.Drawing;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Application.ViewModels.Studio;
using System.Threading.Tasks;
using Mirilix.Framework.Util;
using PlatformCommon;
using AppKit;
using PlatformCommon;
using CoreImage;
using ConstraintUtilities = MacUIControls.ConstraintUtilities;

namespace Mac.Common
{
    public partial class CurrentProjectView : NSView
    {
        public const float HEADER_HEIGHT = 20.0f;
		public const float ROW_HEIGHT		= 18f;

        private StudioProjectViewModel _viewModel;
        private ProjectFileTreeView _outlineView;
        private PendingChangesView _pendingChangesView;
        private List<OutlineNode> _sections;
        private List<OutlineNode> _pendingChangesNodes;
        private NSScrollView _scrollView;
        private NSScrollView _pendingChangesScroller;
        private NSView _emptyProjectView;
        private MacUIControls.BBLabel _titleLabel;
        private ToolStrip.ToolStripView _toolstrip;
        private NSView _hostView;

        private ToolStrip.ToolStripButton _syncButton;
        private ToolStrip.ToolStripButton _settingsButton;

        private NSLayoutConstraint _pendingResizerConstraint;
        private float _pendingResizerPosition = -75;
        private ResizingSeparatorView _pendingResizer;

        private bool? _fileTreeWasEmpty;
        private nint _currentRow;

        public CurrentProjectView( StudioProjectViewModel pViewModel )
        {
            _viewModel = pViewModel;
            _viewModel.PropertyChanged += HandlePropertyChanged;
			_viewModel.StudioViewModel.PropertyChanged += HandleStudioPropertyChanged;

			_viewModel.InviteAttendeesCommand.CanExecuteChanged += _viewModel_InviteAttendeesCommand_CanExecuteChanged;


			_viewModel.PendingChanges.CollectionChanged += PendingItems_CollectionChanged;

            TranslatesAutoresizingMaskIntoConstraints = false;

            _sections = new List<OutlineNode>();
            HeaderCell = new ProjectFilesHeaderCell(_viewModel, string.Empty, null);
            _sections.Add(new OutlineNode( HeaderCell ));

            _pendingChangesNodes = new List<OutlineNode>();
            _pendingChangesNodes.Add(new OutlineNode(new MacUIControls.BBLabel(" " + Mirilix.Apple.Resources.Resources.StrPendingChanges)));

            _outlineView = new ProjectFileTreeView( _viewModel, this) ;
            _outlineView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
            _outlineView.AutoresizesOutlineColumn = false;
            _outlineView.DataSource = new OutlineDataSource( _sections ) ;
            _outlineView.Delegate = new ProjectOutlineDelegate(_sections, _viewModel) ;
            NSTableColumn column = new NSTableColumn("Column");
            _outlineView.AddColumn(column);
            _outlineView.OutlineTableColumn = column;
            _outlineView.HeaderView = null;
            _outlineView.BackgroundColor = Constants.DARK_GREY;
            _outlineView.AllowsColumnResizing = false;
            _outlineView.AllowsColumnReordering = false;
            _outlineView.AllowsMultipleSelection = true;
            _outlineView.IndentationPerLevel = 16f;

			_pendingChangesView = new PendingChangesView(_viewModel, this) ;
            _pendingChangesView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
            _pendingChangesView.DataSource = new OutlineDataSource(_pendingChangesNodes) ;
            _pendingChangesView.Delegate = new ProjectOutlineDelegate(_sections, _viewModel) ;
            NSTableColumn columnPending = new NSTableColumn("Column");
            _pendingChangesView.AddColumn(columnPending);
            _pendingChangesView.OutlineTableColumn = columnPending;
            _pendingChangesView.HeaderView = null;
            _pendingChangesView.BackgroundColor = Constants.DARK_GREY;
            _pendingChangesView.AllowsColumnResizing = false;
            _pendingChangesView.AllowsColumnReordering = false;
            _pendingChangesView.AllowsMultipleSelection = true;
            _pendingChangesView.IndentationPerLevel = 16f;

			_scrollView = new NSScrollView();
			_scrollView.TranslatesAutoresizingMaskIntoConstraints = false;
            _scrollView.HasVerticalScroller = true;
			_scrollView.HasHorizontalScroller = false;
			_scrollView.BackgroundColor = Constants.DARK_GREY;
            _scrollView.DocumentView = _outlineView;
            _scrollView.HasHorizontalRuler = false;


			_pendingChangesScroller = new NSScrollView();
			_pendingChangesScroller.TranslatesAutoresizingMaskIntoConstraints = false;
            _pendingChangesScroller.HasVerticalScroller = true;
			_pendingChangesScroller.HasHorizontalScroller = false;
			_pendingChangesScroller.BackgroundColor = Constants.DARK_GREY;
            _pendingChangesScroller.DocumentView = _pendingChangesView;
            _pendingChangesScroller.HasHorizontalRuler = false;


			_hostView = new NSView();
			_hostView.TranslatesAutoresizingMaskIntoConstraints = false;

			MacUIControls.ConstraintUtilities.ApplyEqualWidthConstraint(this, _hostView, this);
			AddSubview( _hostView );

            _pendingResizer = new ResizingSeparatorView();
            _pendingResizer.OnResize += PendingResized;
            AddSubview( _pendingResizer );

			_hostView.AddSubview (_scrollView);

			_titleLabel = new MacUIControls.BBLabel(pViewModel.ProjectTitle);
			_titleLabel.TextColor = NSColor.White;
			_titleLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview (_titleLabel);

			AddSubview (_pendingChangesScroller);

			MacUIControls.ConstraintUtilities.SetPositionBelowReference(this, _titleLabel, _hostView, 0);
			MacUIControls.ConstraintUtilities.ApplyEqualWidthConstraint(this, _scrollView, this);
			MacUIControls.ConstraintUtilities.ApplyEqualWidthConstraint(this, _pendingChangesScroller, this);
			MacUIControls.ConstraintUtilities.ApplyHorizontalPaddingConstraint(this, _titleLabel, 10.0f);
			MacUIControls.ConstraintUtilities.ApplyEqualWidthConstraint(this, _pendingResizer, this);

			BuildToolStrip();

            InviteButton = new ToolStrip.ToolStripButton(Mirilix.MacCommon.Properties.ResourcesMac.Email, Mirilix.Apple.Resources.Resources.StrInvite, new RectangleF(0, 0, HEADER_HEIGHT, HEADER_HEIGHT), LaunchInviteAttendee);
            InviteButton.TranslatesAutoresizingMaskIntoConstraints = false;
            AddSubview(InviteButton);
            MacUIControls.ConstraintUtilities.SetPositionBelowReference(this, _toolstrip, InviteButton, 0);
            AddConstraint(NSLayoutConstraint.Create(InviteButton, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this, NSLayoutAttribute.Right, 1, -10));
            MacUIControls.ConstraintUtilities.SetComponentHeight(this, InviteButton, 20);
            MacUIControls.ConstraintUtilities.SetComponentWidth(this, InviteButton, 20);
            InviteButton.Hidden = !_viewModel.InviteAttendeesCommand.CanExecute(null);

			NSMutableDictionary viewsDictionary = NSMutableDictionary.FromObjectsAndKeys(new NSView[] { _hostView, _titleLabel, _toolstrip, _pendingResizer, _pendingChangesScroller},
				new NSString[] { new NSString("HostView"), new NSString("Title"), new NSString("Toolstrip"), new NSString("Resizer"), new NSString("PendingChangesScroller")});

			NSLayoutConstraint[] cons = NSLayoutConstraint.FromVisualFormat("V:|[Toolstrip(==32)][Title(==24)][HostView(>=40)][Resizer(==3)][PendingChangesScroller(>=20)]|", 0, null, viewsDictionary);
			AddConstraints(cons);

            _preferedHeight = NSLayoutConstraint.Create(_scrollView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, _outlineView, NSLayoutAttribute.Height, 1, 0);
            AddConstraint(_preferedHeight);

            NSNotificationCenter.DefaultCenter.AddObserver(NSOutlineView.ItemDidCollapseNotification, ItemCollapsed, _outlineView);
            NSNotificationCenter.DefaultCenter.AddObserver(NSOutlineView.ItemDidExpandNotification, ItemExpanded, _outlineView);

            CreateEmptyProjectView();

            PendingChangesNeedUpdate = false;
        }

        private ToolStrip.ToolStripButton _inviteButton;
        public ToolStrip.ToolStripButton InviteButton
        {
            get { return _inviteButton; }
            private set { _inviteButton = value; }
        }

        private NSLayoutConstraint _preferedHeight;
        public ProjectFilesHeaderCell HeaderCell
        {
            get;
            set;
        }

		private OutlineNode ProjectFilesNode
		{
			get
			{
				return _sections[0];
			}
		}

		private OutlineNode PendingChangesNode
		{
			get
			{
				return _pendingChangesNodes[0];
			}
		}

        private Boolean PendingChangesNeedUpdate
        {
            get;
            set;
        }

        public void ShowSyncButton(Boolean pShow)
        {
            if (null == _syncButton)
                return;
            _syncButton.Hidden = !pShow;
        }

        public void ShowSettingsButton(Boolean pShow)
        {
            if (null == _settingsButton)
                return;
            _settingsButton.Hidden = !pShow;
        }

        void _viewModel_InviteAttendeesCommand_CanExecuteChanged(object sender, EventArgs e)
        {
			InviteButton.Hidden = !_viewModel.InviteAttendeesCommand.CanExecute(null);
        }

        private void PendingItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            PendingChangesNeedUpdate = true;
        }

		private void PendingResized(float pTranslation)
		{
            _pendingResizerPosition += pTranslation;
            UpdatePendingHeight(_pendingResizerPosition);
		}

        private void UpdatePendingHeight(float pPosition)
        {
            if (null != _pendingResizerConstraint)
                RemoveConstraint(_pendingResizerConstraint);

            _pendingResizerConstraint = NSLayoutConstraint.Create(_pendingResizer, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, this, NSLayoutAttribute.Bottom, 1, pPosition);
            _pendingResizerConstraint.Priority = 9.0f;
            AddConstraint(_pendingResizerConstraint);
        }

        private void ItemExpanded( NSNotification pNotification )
        {
            OutlineNode node = (pNotification.UserInfo.ObjectForKey( new NSString("NSObject" ) ) as OutlineNode);
            if ( null != node )
            {
                var folderCell = node.View as ProjectFolderCell;
                if ( null != folderCell )
                {
                    (folderCell.ItemNode as ProjectFolderNode).Expand();
                }
            }
            SetPreferredHeight();
        }

        private void ItemCollapsed( NSNotification pNotification )
        {
            OutlineNode node = (pNotification.UserInfo.ObjectForKey( new NSString("NSObject" ) ) as OutlineNode);
            if ( null != node )
            {
                var folderCell = node.View as ProjectFolderCell;
                if ( null != folderCell )
                {
                    (folderCell.ItemNode as ProjectFolderNode).Collapse();
                }
            }
            SetPreferredHeight();
        }

        private void SetPreferredHeight()
        {
            RemoveConstraint(_preferedHeight);
            var preferedHeight = (float)_outlineView.RowCount * ((float)ROW_HEIGHT + _outlineView.IntercellSpacing.Height);
            _preferedHeight = NSLayoutConstraint.Create(_outlineView.EnclosingScrollView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, _outlineView, NSLayoutAttribute.Height, 0, preferedHeight);
            _preferedHeight.Priority = 1.0f;
            AddConstraint(_preferedHeight);
        }

        private NSView CreateProjectButton(String pTitle, String pImage, Action<Object, EventArgs> pAction = null)
        {
            var button = new ToolStrip.ToolStripButton(pImage, pTitle, pAction, null, pTitle);
            float systemGrayTint = 57.0f / 255.0f;
            button.BackgroundColor = NSColor.FromDeviceRgba(systemGrayTint, systemGrayTint, systemGrayTint, 1);
            button.ImageFrame = new RectangleF(0, 0, 32, 40);
            button.TranslatesAutoresizingMaskIntoConstraints = false;

            return button;
        }

        private void CreateEmptyProjectView()
        {
            _emptyProjectView = new NSView();
            _emptyProjectView.TranslatesAutoresizingMaskIntoConstraints = false;

            var newFolderButton = CreateProjectButton(Mirilix.Apple.Resources.Resources.StrNewFolderEllipsis, Mirilix.MacCommon.Properties.ResourcesMac.AddFolderIcon, AddFolderToRoot);
            var uploadFilesButton = CreateProjectButton(Mirilix.Apple.Resources.Resources.StrUploadFilesEllipsis, Mirilix.MacCommon.Properties.ResourcesMac.UploadFilesIcon, UploadFilesToRoot);
            var uploadFolderButton = CreateProjectButton(Mirilix.Apple.Resources.Resources.StrUploadFolderEllipsis, Mirilix.MacCommon.Properties.ResourcesMac.UploadFolderIcon, UploadFolderToRoot);

            _emptyProjectView.AddSubview(newFolderButton);
            _emptyProjectView.AddSubview(uploadFilesButton);
            _emptyProjectView.AddSubview(uploadFolderButton);

            MacUIControls.ConstraintUtilities.ApplyEqualWidthConstraint(_emptyProjectView, newFolderButton, _emptyProjectView);
            MacUIControls.ConstraintUtilities.ApplyEqualWidthConstraint(_emptyProjectView, uploadFilesButton, _emptyProjectView);
            MacUIControls.ConstraintUtilities.ApplyEqualWidthConstraint(_emptyProjectView, uploadFolderButton, _emptyProjectView);

            NSMutableDictionary viewsDict = NSMutableDictionary.FromObjectsAndKeys( new NSView[] { newFolderButton, uploadFilesButton, uploadFolderButton },
				new NSString[] { new NSString("NewFolder"), new NSString("UploadFiles"), new NSString("UploadFolder")});

            var space = 12;
            var height = 35;
            NSLayoutConstraint[] constraints = NSLayoutConstraint.FromVisualFormat("V:|[NewFolder(==" + height + ")]-" + space + "-[UploadFiles(" + height + ")]-" + space + "-[UploadFolder(==" + height + ")]|", 0, null, viewsDict);
            _emptyProjectView.AddConstraints(constraints);

            MacUIControls.ConstraintUtilities.SetPositionFromTop(_emptyProjectView, newFolderButton, 50);
        }

        private void LaunchInviteAttendee(Object sender, EventArgs e)
        {
            _viewModel.InviteAttendeesCommand.Execute(null);
        }

        private void AddFolderToRoot(Object sender, EventArgs e)
        {
            if (_viewModel.Project.Online())
                _viewModel.PresentAddFolderDialogCommand.Execute(_viewModel.FileTree.RootNode);
        }

        private void UploadFilesToRoot(Object sender, EventArgs e)
        {
            if (_viewModel.Project.Online())
                _viewModel.PresentUploadFilesDialogCommand.Execute(_viewModel.FileTree.RootNode);
        }

        private void UploadFolderToRoot(Object sender, EventArgs e)
        {
            if (_viewModel.Project.Online())
                _viewModel.PresentUploadFolderDialogCommand.Execute(_viewModel.FileTree.RootNode);
        }

        private void BuildToolStrip()
        {
            _toolstrip = new ToolStrip.ToolStripView (32);
            _toolstrip.TranslatesAutoresizingMaskIntoConstraints = false;
            AddSubview (_toolstrip);
            MacUIControls.ConstraintUtilities.ApplyEqualWidthConstraint(this, _toolstrip, this);

            var leaveButton = new ToolStrip.ToolStripButton(Mirilix.MacCommon.Properties.ResourcesMac.LeaveSession, Mirilix.Apple.Resources.Resources.StrLeave, LeaveProject, null, Mirilix.Apple.Resources.Resources.StrLeave);
            _toolstrip.Add(leaveButton);

			if (_viewModel.SyncingEnabled)
			{
                _syncButton = new ToolStrip.ToolStripButton(Mirilix.MacCommon.Properties.ResourcesMac.SyncProject, Mirilix.Apple.Resources.Resources.StrSync, SyncProject, null, Mirilix.Apple.Resources.Resources.StrSync);
                _toolstrip.Add(_syncButton);
			}

			if (_viewModel.SettingsEnabled)
			{
                _settingsButton = new ToolStrip.ToolStripButton(Mirilix.MacCommon.Properties.ResourcesMac.ProjectSettings, Mirilix.Apple.Resources.Resources.StrSettings, LaunchSettings, null, Mirilix.Apple.Resources.Resources.StrSettings);
                _toolstrip.Add(_settingsButton);
			}
        }

		private void HandlePropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
		{
			MainThreadInvoker.ExecuteOnMainThread (async () => {
				switch ( e.PropertyName )
				{
					case "ProjectTitle":
						_titleLabel.StringValue = _viewModel.ProjectTitle;
						_titleLabel.NeedsDisplay = true;
						PendingChangesNeedUpdate = true;
						ProjectFilesNode.Children.Clear();
                        ClearSelection();
						break;
					case "FileTree":
						if (null != _viewModel.FileTree)
						{
							HeaderCell.ItemNode = _viewModel.FileTree.RootNode;
							if (PendingChangesNeedUpdate)
							{
                                UpdatePendingChangesCells();
							}
							PendingChangesNeedUpdate = false;
                            HeaderCell.UpdateSyncIcon();
							// now generate the cells
							UpdateView ();
							_viewModel.FileTree.RootNode.Expand();
                            await UpdateFileTree(_viewModel.FileTree.RootNode, ProjectFilesNode);
                            SetExpandedState(ProjectFilesNode);
                            PlatformCommon.AApplicationBase.Core.RefreshDisplay();
						}
						break;
					// Update the pending changes
					case "PendingChanges":
						PendingChangesNeedUpdate = true;
                        break;
				}
			});
		}

        private void ClearSelection()
        {
            _outlineView.SelectRows(new NSIndexSet(), false);
        }
        private void HandleStudioPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            MainThreadInvoker.ExecuteOnMainThread(async () =>
                {
                    switch (e.PropertyName)
                    {
                        case "Online":
                            if (null != _viewModel.FileTree && null != _viewModel.Project && null != ProjectFilesNode)
                            {
                                await UpdateCellViews(ProjectFilesNode);
                                ShowSyncButton(_viewModel.Project.Online());
                                ShowSettingsButton(_viewModel.Project.Online());
                            }
                            // Force an update to the cells
                            this.NeedsDisplay = true;
                            break;
                    }
                });
        }

        private void UpdatePendingChangesCells()
        {
            PendingChangesNode.Children.Clear();

            // For each item in the pending changes queue, create a cell and add it to the PendingChangesNode
            foreach (ProjectFileNode fileNode in _viewModel.PendingChanges)
            {
                var cell = new ProjectFileCell(_viewModel, fileNode.ProjectFile.Info.Name, fileNode, false);
                cell.UpdateStatusIcon();
                var child = new OutlineNode(cell);
                PendingChangesNode.Children.Add(child);
            }

            ReloadPendingChanges();
        }

        private void ReloadPendingChanges()
        {
            _pendingChangesView.ReloadData();
            _pendingChangesView.ExpandItem(null, true);
        }

        private void UpdateView()
        {
            ProjectFileTree tree = _viewModel.FileTree;
            if (_viewModel.Project != null)
            {
                ShowSyncButton(_viewModel.Project.Online());
                ShowSettingsButton(_viewModel.Project.Online());
            }
            if (null == tree)
                return;
            if (_fileTreeWasEmpty == null || _fileTreeWasEmpty != tree.RootNode.IsEmpty())
            {
                _fileTreeWasEmpty = tree.RootNode.IsEmpty();
                ClearHostView();
                if (tree.RootNode.IsEmpty())
                {
                    _hostView.AddSubview(_emptyProjectView);
                    MacUIControls.ConstraintUtilities.ApplyEqualWidthConstraint(_hostView, _emptyProjectView, _hostView);
                    MacUIControls.ConstraintUtilities.SetPositionFromTop(_hostView, _emptyProjectView, 0);

                    _pendingChangesScroller.Hidden = true;
                    _pendingResizer.Hidden = true;
                    UpdatePendingHeight(0);
                }
                else
                {
                    _hostView.AddSubview(_scrollView);
                    MacUIControls.ConstraintUtilities.ApplyEqualWidthConstraint(_hostView, _scrollView, _hostView);
                    MacUIControls.ConstraintUtilities.ApplyEqualHeightConstraint(_hostView, _scrollView, _hostView);
                    _pendingChangesScroller.Hidden = false;
                    _pendingResizer.Hidden = false;
                    UpdatePendingHeight(_pendingResizerPosition);
                }
            }
            NeedsDisplay = true;
        }

        public async Task UpdateCellViews(OutlineNode pNode)
        {
            if (pNode.View is ProjectFileCell)
            {
                ProjectFileCell cell = pNode.View as ProjectFileCell;
                await cell.UpdateStatusIcon();
            }
            // update the child cells as well
            foreach (OutlineNode child in pNode.Children)
                await UpdateCellViews(child);
        }

        private void ClearHostView()
        {
            for (int i = 0; i < _hostView.Subviews.Length; i++)
                _hostView.Subviews[i].RemoveFromSuperview();
        }

        private void LeaveProject(Object sender, EventArgs e)
        {
            (_toolstrip.Items[0] as ToolStrip.ToolStripButton).MouseExited(new NSEvent());
            _viewModel.LeaveProjectCommand.Execute(null);
        }

        private void SyncProject(Object sender, EventArgs e)
        {
            _viewModel.SyncProjectFilesCommand.Execute(null);
        }

        private void LaunchSettings(Object sender, EventArgs e)
        {
            _viewModel.LaunchSettingsCommand.Execute(null);
        }

        public async Task UpdateFileTree( ProjectFolderNode pFolderNode, OutlineNode pParent)
        {
            if (NeedToRebuildCells(pFolderNode, pParent))
                await AddChildren(pFolderNode, pParent);

            int currentFolderIndex = 0;
            int currentFileIndex = 0;
            foreach (OutlineNode child in pParent.Children)
            {
                if (child.View is ProjectFolderCell)
                {
                    if (currentFolderIndex >= pFolderNode.ChildFolders.Count)
                    {
                        child.View = new ProjectFolderCell( _viewModel, string.Empty, pFolderNode.ChildFolders[ pFolderNode.ChildFolders.Count - 1] );
                    }
                    else
                    {
                        child.View = new ProjectFolderCell(_viewModel, string.Empty, pFolderNode.ChildFolders[currentFolderIndex]);
                    }
                    await UpdateFileTree(pFolderNode.ChildFolders[currentFolderIndex], child);
                    currentFolderIndex++;
                }
                else if (child.View is ProjectFileCell)
                {
                    ProjectFileCell childFileCell = child.View as ProjectFileCell;
                    if (currentFileIndex >= pFolderNode.ChildFiles.Count)
                    {
                        childFileCell.ItemNode = pFolderNode.ChildFiles[pFolderNode.ChildFiles.Count - 1];
                    }
                    else
                    {
                        childFileCell.ItemNode = pFolderNode.ChildFiles[currentFileIndex];
                    }

                    await childFileCell.UpdateStatusIcon();
                    
                    currentFileIndex++;
                }
            }

            if ( pFolderNode.ChildFiles.Count > 0 )
                pFolderNode.ChildFiles[0].IsSelected = true;
        }

        private Boolean NeedToRebuildCells( ProjectFolderNode pFolderNode, OutlineNode pParent)
        {
            int folderCells = 0;
            int fileCells = 0;

            foreach (OutlineNode child in pParent.Children)
            {
                if (child.View is ProjectFolderCell)
                    ++folderCells;
                else if (child.View is ProjectFileCell)
                    ++fileCells;
            }

            return ((folderCells != pFolderNode.ChildFolders.Count) || (fileCells != pFolderNode.ChildFiles.Count));
        }

        private async Task AddChildren(ProjectFolderNode pFolder, OutlineNode pNode)
        {
            pNode.Children.Clear();
            foreach (var childFolder in pFolder.ChildFolders)
            {
                ProjectFolderCell folderCell = new ProjectFolderCell(_viewModel, string.Empty, childFolder);
                var childNode = new OutlineNode(folderCell);
                await AddChildren(childFolder, childNode);
                pNode.Children.Add(childNode);
            }

            foreach (var childFile in pFolder.ChildFiles)
            {
                ProjectFileCell fileCell = new ProjectFileCell(_viewModel, childFile.ProjectFile.Info.Name, childFile, false);
                await fileCell.UpdateStatusIcon();

                var childNode = new OutlineNode(fileCell);
                pNode.Children.Add(childNode);
            }
        }

        public void SetExpandedState( OutlineNode pNode )
        {
            NSView view = pNode.View;
            if ( view is ProjectFolderCell)
			{
                ProjectFolderCell folderCell = view as ProjectFolderCell;
				if (folderCell.ItemNode.IsExpanded)
					_outlineView.ExpandItem(pNode);
				else
					_outlineView.CollapseItem(pNode);
			}

			foreach (OutlineNode child in pNode.Children)
            {
                SetExpandedState( child );
            }
        }

        private void Reload()
        {
            List<String> selectedPaths = GetSelectedPaths();

            _outlineView.ReloadData();
            _currentRow = 0;
            SetSelectedPaths(selectedPaths, ProjectFilesNode);   
            SetExpandedState(ProjectFilesNode);

            SetPreferredHeight();
        }

        private List<String> GetSelectedPaths()
        {
            List<String> paths = new List<String>();
            NSIndexSet selectedIndices = _outlineView.SelectedRows;
            if (selectedIndices.Count == 0)
                return paths;
            foreach (nuint index in selectedIndices)
            {
                OutlineNode node = _outlineView.ItemAtRow((nint)index) as OutlineNode;
                if (null != node)
                {
                    NSView view = node.View;
                    if (view is ProjectFileCell)
                    {
                        var viewItem = (view as ProjectFileCell).ItemNode;
                        if (viewItem is ProjectFileNode)
                        {
                            paths.Add((viewItem as ProjectFileNode).ProjectFile.Info.Path);
                        }
                        else if (viewItem is ProjectFolderNode)
                        {
                            paths.Add((viewItem as ProjectFolderNode).ProjectFolder.Info.Path);
                        }
                    }
                }
            }

            return paths;
        }

        private void SetSelectedPaths(List<String> pPaths, OutlineNode pNode)
        {
            if (pPaths.Count == 0)
                return;
            NSView view = pNode.View;
            if (view is ProjectFileCell)
            {
                var viewItem = (view as ProjectFileCell).ItemNode;
                if (viewItem is ProjectFileNode)
                {
                    String fileLoc = (viewItem as ProjectFileNode).ProjectFile.Info.Path;
                    if (pPaths.Contains(fileLoc))
                    {
                        _outlineView.SelectRow(_currentRow, true);
                        pPaths.Remove(fileLoc);
                    }
                }
                else if (viewItem is ProjectFolderNode)
                {
                    String folderLoc = (viewItem as ProjectFolderNode).ProjectFolder.Info.Path;
                    if (pPaths.Contains(folderLoc))
                    {
                        _outlineView.SelectRow(_currentRow, true);
                        pPaths.Remove(folderLoc);
                    }
                }
            }

            foreach (var child in pNode.Children)
            {
                _currentRow++;
                SetSelectedPaths(pPaths, child);
            }
        }

        private class ProjectOutlineDelegate : NSOutlineViewDelegate
        {
            private List<OutlineNode> _sections;
			private StudioProjectViewModel _viewModel;
            public ProjectOutlineDelegate(List<OutlineNode> pSections, StudioProjectViewModel pViewModel)
            {
                _sections = pSections;
				_viewModel = pViewModel;
            }

            public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                OutlineNode node = item as OutlineNode;
                return node.View;
            }

			public override void SelectionDidChange(NSNotification notification)
			{
				var outlineView = notification.Object as NSOutlineView;
                if (outlineView.SelectedRow != -1)
                {
    				var row = outlineView.GetView(0, outlineView.SelectedRow, false) as ProjectFileCell;
    				if (null != row) {
    				}
                }
			}

            public override NSTableRowView RowViewForItem(NSOutlineView outlineView, NSObject item)
			{
				return new RowView();
			}

			public override nfloat GetRowHeight (NSOutlineView outlineView, NSObject item)
			{
				return ROW_HEIGHT;
			}
        }
    }
}
#endif
