/*
 * Two bordered, white-backed views edit permissions through their view models. PermissionView
 * builds one labelled pop-up per entry of the model's permission list, the first time the model
 * raises a PermissionList change. FolderPermissionsView does the same for a folder tree, which it
 * loads asynchronously into an outline view with one pop-up per folder. In both, pop-up items come
 * from AvailablePermissionChoices turned into resource strings. A selection is mapped from its
 * title back to a setting and sent through SetPermissionCommand, and model property changes
 * rebuild item lists or reselect current values. Titles are the only link between a pop-up item
 * and its setting.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Foundation;
using AppKit;
using MacUIControls;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Studio;
using System.Collections.Generic;
using System.Text;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Util;
using Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges;
using Mirilix.Studio.API.Model;

namespace Mac.Common
{
	public class PermissionView : NSView
	{
		public const int EDGE_PADDING = 30;
		public const int GAP = 20;
		/// <summary>
		/// Guards SetupUI so that pop-ups and constraints are created only on the first
		/// PermissionList change.
		/// </summary>
		bool _uiInitialized = false;

        public PermissionView(SessionSettingsUserPermissionsViewModel pViewModel)
        {
            ViewModel = pViewModel;
            // Nothing is built here; the view stays empty until the model reports a PermissionList
            // change.
            ViewModel.PropertyChanged += this.ViewModel_PropertyChanged;
            // WantsLayer must be set before Layer is used for the border and background below.
            WantsLayer = true;
            Layer.BorderColor = NSColor.LightGray.CGColor;
            Layer.BorderWidth = 1;
            Layer.BackgroundColor = NSColor.White.CGColor;
            PermissionButtons = new List<PopUpButtonLabelView>();
        }

        public SessionSettingsUserPermissionsViewModel ViewModel { get; private set; }
        public List<PopUpButtonLabelView> PermissionButtons { get; private set; }

        #region UI

        void SetupUI()
        {
            if (_uiInitialized == false)
            {
                _uiInitialized = true;
                NativeControlFactory factory = new NativeControlFactory();

                //create UI
                for (int i = 0; i < ViewModel.PermissionList.Count; i++)
                {
                    // Copy of the loop index so each lambda reads its own position; the for
                    // variable i is shared across iterations and would equal Count by the time a
                    // handler runs.
                    var currentI = i;
                    // On selection, the chosen title is turned back into a setting and paired with
                    // the permission's Type before the command runs.
                    PermissionButtons.Add(CreateDropDown(factory, (sender, e) => {
                        var arg = new SetPermissionArg<RESTPermissionSetting>(
                            GetPermissionSetting(PermissionButtons[currentI].PopupButton.SelectedItem.Title),
                            ViewModel.PermissionList[currentI].Type);
                        ViewModel.SetPermissionCommand.Execute(arg);
                    }, GetResourceFromEnum(ViewModel.PermissionList[i])));
                }

                // count always equals index, so the views are named view0, view1, ... in the same
                // order as PermissionButtons; the key array and the object array must share that
                // order.
                int count = 0;
                var keys = new NSString[PermissionButtons.Count];
                StringBuilder visualFormat = new StringBuilder();
                visualFormat.Append("V:|");
                for (int index = 0; index < PermissionButtons.Count; index ++)
                {
                    string key = $"view{count}";
                    keys[count] = new NSString(key);
                    count++;
                    // Each pop-up gets a fixed height of 24 and standard spacing above it. For two
                    // buttons the format becomes V:|-[view0(==24)]-[view1(==24)], with no bottom
                    // pin.
                    visualFormat.Append($"-[{key}(==24)]");
                }
                NSView[] objs = PermissionButtons.ToArray();
                var obs = NSMutableDictionary.FromObjectsAndKeys(objs, keys);
                var dropDownConstraints = NSLayoutConstraint.FromVisualFormat(visualFormat.ToString(), NSLayoutFormatOptions.None, null, obs);
                AddConstraints(dropDownConstraints);

                // Items must be filled from AvailablePermissionChoices before SetPopupValue, which
                // selects by title.
                ResetAllDropdowns();
                for(int i = 0; i < ViewModel.PermissionList.Count; i++)
                {
                    SetPopupValue(PermissionButtons[i], (RESTPermissionSetting)ViewModel.PermissionList[i].Allow);
                }
            }
        }

        /// <summary>
        /// Picks the label from the model's runtime type and its permission kind. Any other type or
        /// an unlisted kind gives the empty string, so that pop-up is labelled just ":".
        /// AnnotateAndModify and Owner share the same text.
        /// </summary>
        string GetResourceFromEnum(IPermissionModel pModel)
        {
            SessionPermissionModel sessionPermissionModel = pModel as SessionPermissionModel;
            if (sessionPermissionModel != null)
            {
                switch (sessionPermissionModel.Permission.Type)
                {
                    case SessionPermissionType.AddToSession:
                        return Resources.StrAddDocuments;
                    case SessionPermissionType.AnnotateAndModify:
                        return Resources.StrFullControl;
                    case SessionPermissionType.ControlAnnotations:
                        return Resources.Markup;
                    case SessionPermissionType.ControlAnnotationsLimited:
                        return Resources.StrMarkupAlert;
                    case SessionPermissionType.PrintDocument:
                        return Resources.StrPrint;
                    case SessionPermissionType.SaveDocumentToDesk:
                        return Resources.SaveAs;
                }
            }

            ProjectPermissionModel projectPermissionModel = pModel as ProjectPermissionModel;
            if (projectPermissionModel != null)
            {
                switch (projectPermissionModel.PermissionType)
                {
                    case RESTProjectPermissionType.AddUsers:
                        return Resources.StrSendInvitations;
                    case RESTProjectPermissionType.ManageUsers:
                        return Resources.StrManageUserAccess;
                    case RESTProjectPermissionType.ManagePermissions:
                        return Resources.StrManagePermissions;
                    case RESTProjectPermissionType.SendPdfs:
                        return Resources.StrSendPDFsToSessions;
                    case RESTProjectPermissionType.RevokeUserSessions:
                        return Resources.StrRevokeCheckout;
                    case RESTProjectPermissionType.UnrestrictedFileLinks:
                        return Resources.StrShareFileLinks;
                    case RESTProjectPermissionType.Owner:
                        return Resources.StrFullControl;

                }
            }

            return string.Empty;
        }

        PopUpButtonLabelView CreateDropDown(IControlFactory pFactory, EventHandler pEventHandler, string pTitle)
        {
            // The label text gets a trailing colon; GAP and 100 are passed through to
            // PopUpButtonLabelView unchanged.
            PopUpButtonLabelView btnView = new PopUpButtonLabelView(pTitle + ":", pEventHandler, pFactory, GAP, 100);
            btnView.Alignment = NSTextAlignment.Right;

            btnView.TranslatesAutoresizingMaskIntoConstraints = false;
            // Added as a subview before the padding constraint, which ties btnView to this view.
            this.AddSubview(btnView);
            ConstraintUtilities.ApplyHorizontalPaddingConstraint(this, btnView, EDGE_PADDING);

            return btnView;
        }

        #endregion UI

        #region ViewModel Events


        void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ViewModel.AvailablePermissionChoices):
                    // Rebuilds every pop-up's items; the previous selection is not restored here.
                    ResetAllDropdowns();
                    break;
                case nameof(ViewModel.PermissionList):
                    // SetupUI does nothing after its first run, so later list changes only
                    // reselect, matching list entries to buttons by index.
                    SetupUI();
                    for (int i = 0; i < ViewModel.PermissionList.Count; i++)
                    {
                        SetPopupValue(PermissionButtons[i], (RESTPermissionSetting)ViewModel.PermissionList[i].Allow);
                    }
                    break;
            }
        }

        #endregion ViewModel Events

        #region Utility

        void SetPopupValue(PopUpButtonLabelView pView, RESTPermissionSetting pPermission)
        {
            // Selection is by title, so this relies on GetPermissionString producing the same text
            // that RefreshItems added.
            pView.PopupButton.SelectItem(GetPermissionString(pPermission));
        }

        void ResetAllDropdowns()
        {
            foreach (PopUpButtonLabelView view in PermissionButtons)
            {
                RefreshItems(view);
            }
        }

        /// <summary>
        /// Inverse of GetPermissionString by string equality; any other title, including the
        /// inherit text, yields Inherited.
        /// </summary>
        RESTPermissionSetting GetPermissionSetting(string pString)
        {
            if (pString == Resources.StrAllow)
            {
                return RESTPermissionSetting.Allow;
            }
            if (pString == Resources.StrDeny)
            {
                return RESTPermissionSetting.Deny;
            }
            return RESTPermissionSetting.Inherited;
        }

        string GetPermissionString(RESTPermissionSetting pSetting)
        {
            switch(pSetting)
            {
                case RESTPermissionSetting.Allow:
                    return Resources.StrAllow;
                case RESTPermissionSetting.Deny:
                    return Resources.StrDeny;
                case RESTPermissionSetting.Inherited:
                    return Resources.StrInherit;
            }
            // Values other than the three handled settings give the empty string.
            return string.Empty;
        }

        void RefreshItems(PopUpButtonLabelView pControl)
        {
            // A null control is ignored.
            if (pControl != null)
            {
                pControl.PopupButton.RemoveAllItems();
                foreach (RESTPermissionSetting permissionString in ViewModel.AvailablePermissionChoices)
                {
                    pControl.PopupButton.AddItem(GetPermissionString(permissionString));
                }
            }
        }
        #endregion
    }

    public class FolderPermissionsView : NSView
    {
        const float _rowHeight = 18;
        const float _defaultOutlineColumnWidth = 175;
        const float _indentation = 16;

        bool _uiInitialized = false;

        /// <summary>
        /// The same list instance is handed to the outline's data source, so it is filled in place
        /// rather than replaced.
        /// </summary>
        List<OutlineNode> _nodes;
        /// <summary>
        /// One cell per folder, root first and then in depth-first pre-order; used when refreshing
        /// items and selections.
        /// </summary>
        List<FolderPermissionCell> _folderCells;
        NSOutlineView _permissionsTable;
        NSScrollView _scrollView;
        /// <summary>
        /// Built once from the choices present at first setup; it drives both directions of the
        /// title/level conversion.
        /// </summary>
        Dictionary<RESTProjectFolderPermissionLevel, string> _enumToResourceMapping;
        public FolderPermissionsView(SessionSettingsFolderPermissionsViewModel pViewModel)
        {
            ViewModel = pViewModel;
            ViewModel.PropertyChanged += this.ViewModel_PropertyChanged;
            _folderCells = new List<FolderPermissionCell>();
            WantsLayer = true;
            Layer.BorderColor = NSColor.LightGray.CGColor;
            Layer.BorderWidth = 1;
            Layer.BackgroundColor = NSColor.White.CGColor;
        }

        public SessionSettingsFolderPermissionsViewModel ViewModel { get; private set; }

        void SetupUI()
        {
            if (_uiInitialized == false)
            {
                _uiInitialized = true;
                // Order matters: AddPermissionOptions needs the mapping, and _nodes must exist
                // before CreatePermissionsTable hands it to the data source.
                _enumToResourceMapping = CreateEnumToResourceMapping();
                _nodes = new List<OutlineNode>();
                CreatePermissionsTable();
                PopulatePermissionsTable();
            }
        }

        Dictionary<RESTProjectFolderPermissionLevel, string> CreateEnumToResourceMapping()
        {
            var result = new Dictionary<RESTProjectFolderPermissionLevel, string>();
            // Only levels present in AvailablePermissionChoices get a title; a repeated level
            // would make Dictionary.Add throw.
            foreach (var permission in ViewModel.AvailablePermissionChoices)
            {
                switch (permission)
                {
                    case RESTProjectFolderPermissionLevel.Inherit:
                        result.Add(RESTProjectFolderPermissionLevel.Inherit, Resources.StrInheritFromParent);
                        break;
                    case RESTProjectFolderPermissionLevel.None:
                        result.Add(RESTProjectFolderPermissionLevel.None, Resources.StrHidden);
                        break;
                    case RESTProjectFolderPermissionLevel.Read:
                        result.Add(RESTProjectFolderPermissionLevel.Read, Resources.StrRead);
                        break;
                    case RESTProjectFolderPermissionLevel.ReadWrite:
                        result.Add(RESTProjectFolderPermissionLevel.ReadWrite, Resources.StrReadWrite);
                        break;
                    case RESTProjectFolderPermissionLevel.ReadWriteDelete:
                        result.Add(RESTProjectFolderPermissionLevel.ReadWriteDelete, Resources.StrReadWriteDelete);
                        break;
                    default:
                        break;
                }
            }
            return result;
        }

        #region UI Elements

        void CreatePermissionsTable()
        {
            _permissionsTable = new NSOutlineView();
            // The table resizes with the scroll view that holds it as document view, while the
            // scroll view itself is laid out with constraints.
            _permissionsTable.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
            _permissionsTable.DataSource = new OutlineDataSource(_nodes);
            _permissionsTable.Delegate = new PermissionsOutlineDelegate();

            var folderColumn = new NSTableColumn("folderColumn");
            folderColumn.Width = _defaultOutlineColumnWidth;
            folderColumn.HeaderCell.Title = Resources.StrFolder;
            _permissionsTable.AddColumn(folderColumn);
            // Making folderColumn the outline column puts the disclosure triangles and the
            // 16-point per-level indentation in that column.
            _permissionsTable.OutlineTableColumn = folderColumn;

            NSTableColumn permissionsColumn = new NSTableColumn("permissionsColumn");
            permissionsColumn.HeaderCell.Title = Resources.PermissionsTitle;
            _permissionsTable.AddColumn(permissionsColumn);

            _permissionsTable.AllowsColumnResizing = true;
            _permissionsTable.AutoresizesOutlineColumn = false;
            _permissionsTable.AllowsMultipleSelection = false;
            _permissionsTable.AllowsColumnReordering = false;
            _permissionsTable.UsesAlternatingRowBackgroundColors = true;
            _permissionsTable.IndentationPerLevel = _indentation;

            _scrollView = new NSScrollView();
            _scrollView.TranslatesAutoresizingMaskIntoConstraints = false;
            _scrollView.HasVerticalScroller = true;
            _scrollView.HasHorizontalScroller = false;
            ConstraintUtilities.SetPositionFromTop(this, _scrollView, 0);
            _scrollView.DocumentView = _permissionsTable;
            this.AddSubview(_scrollView);
            ConstraintUtilities.ApplyFillConstraint(this, _scrollView, this);
        }

        /// <summary>
        /// This is async void, so the awaiting continues after SetupUI returns. When
        /// SetPermissionOptions runs straight after SetupUI, _folderCells may still be empty on
        /// this first pass, so UpdatePermissionList sets the options again once the cells exist.
        /// </summary>
        async void PopulatePermissionsTable()
        {
            _folderCells.Clear();
            var rootNode = await ViewModel.GetRootFolder();
            // The handler captures the root's ID. AddPermissionOptions recognizes the root by its
            // name being Resources.StrRoot, while ResetPermissionOptions uses FolderID == 0.
            var folderCell = new FolderPermissionCell(Resources.StrRoot, rootNode.Info.Id.Value, (sender, e) => SetPermission(sender, rootNode.Info.Id.Value));
            AddPermissionOptions(folderCell);
            _folderCells.Add(folderCell);
            var root = new OutlineNode(folderCell);
            // Cleared only after the await, so the data source keeps the previous tree until the
            // new root is ready.
            _nodes.Clear();
            _nodes.Add(root);
            AddChildFoldersRecursive(rootNode, root);
            UpdatePermissionList(root);
        }

        #endregion
        #region View Model

        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ViewModel.AvailablePermissionChoices):
                    // Rebuilds items from the new choices, but titles still come from the mapping
                    // built at first setup.
                    ResetPermissionOptions();
                    break;
                case nameof(ViewModel.PermissionList):
                    SetupUI();
                    SetPermissionOptions();
                    break;
            }
        }

        private void ResetPermissionOptions()
        {
            foreach (var cell in _folderCells)
            {
                // Here the root is identified by FolderID 0.
                RefreshItems(cell.FolderPermissionDropDown, cell.FolderID == 0);
            }
        }

        private void RefreshItems(NSPopUpButton button, bool isRootCell)
        {
            if (button != null)
            {
                button.RemoveAllItems();
                foreach (RESTProjectFolderPermissionLevel permission in ViewModel.AvailablePermissionChoices)
                {
                    button.AddItem(GetPermissionString(permission));
                }
                // We don't allow Root folders to be hidden,
                // or allow members of a government agency to be able to change their root permissions
                if (isRootCell)
                {
                    button.RemoveItem(GetPermissionString(RESTProjectFolderPermissionLevel.None));
                    if (ViewModel.SelectedGroup.Type == GroupTypeEnum.AgentGovernment)
                    {
                        button.RemoveItem(GetPermissionString(RESTProjectFolderPermissionLevel.Inherit));
                    }
                }
            }
        }

        void SetPermissionOptions()
        {
            foreach (var cell in _folderCells)
            {
                // Entries are matched by Type against the folder ID, and a folder with no entry
                // shows Inherit. For example, folder 12 with no matching entry selects the Inherit
                // title.
                var currentPermission = ViewModel.PermissionList.Find(x => x.Type == cell.FolderID);
                cell.FolderPermissionDropDown.SelectItem(GetPermissionString(currentPermission == null ? RESTProjectFolderPermissionLevel.Inherit : (RESTProjectFolderPermissionLevel)currentPermission.Allow));
            }
        }

        #endregion

        #region Utility

        void SetPermission(object sender, int folderID)
        {
            var button = sender as NSPopUpButton;
            // The title is mapped back through _enumToResourceMapping, so the selected item must
            // be one of its values.
            var permission = GetPermissionSetting(button.SelectedItem.Title);
            var arg = new SetPermissionArg<RESTProjectFolderPermissionLevel>(permission, folderID);
            ViewModel.SetPermissionCommand.Execute(arg);
        }

        private void AddPermissionOptions(FolderPermissionCell cell)
        {
            foreach (RESTProjectFolderPermissionLevel permission in ViewModel.AvailablePermissionChoices)
            {
                cell.FolderPermissionDropDown.AddItem(GetPermissionString(permission));
            }
            // We don't allow Root folders to be hidden,
            // or allow members of a government agency to be able to change their root permissions
            if (cell.FolderName.StringValue == Resources.StrRoot)
            {
                cell.FolderPermissionDropDown.RemoveItem(GetPermissionString(RESTProjectFolderPermissionLevel.None));
                if (ViewModel.SelectedGroup.Type == GroupTypeEnum.AgentGovernment)
                {
                    cell.FolderPermissionDropDown.RemoveItem(GetPermissionString(RESTProjectFolderPermissionLevel.Inherit));
                }
            }
        }

        private string GetPermissionString(RESTProjectFolderPermissionLevel permission)
        {
            string result = string.Empty;
            // On a miss, TryGetValue overwrites result with null, so an unmapped level returns
            // null rather than the empty string.
            _enumToResourceMapping.TryGetValue(permission, out result);
            return result;
        }

        private RESTProjectFolderPermissionLevel GetPermissionSetting(string permissionString)
        {
            // Linear search over the values. A title with no match gives a default pair whose Key
            // is the enum's zero value.
            return _enumToResourceMapping.FirstOrDefault(x => x.Value == permissionString).Key;
        }

        private void UpdatePermissionList(OutlineNode root)
        {
            // Pop-up and table changes go through MainThreadInvoker, since this runs after an
            // await in PopulatePermissionsTable and AppKit views belong to the main thread.
            MainThreadInvoker.ExecuteOnMainThread(() => {
                SetPermissionOptions();
                _permissionsTable.ReloadData();
                // Passing true also expands every descendant, so the whole tree is open after
                // loading.
                _permissionsTable.ExpandItem(root, true);
            }, false);
        }

        private void AddChildFoldersRecursive(Mirilix.Studio.Client.SDK.Projects.IStudioProjectFolder pFolder, OutlineNode pNode)
        {
            // Depth-first: each folder's cell is added to _folderCells before its children, and
            // its node is attached under pNode.
            foreach (var folder in pFolder.GetFolders())
            {
                // foreach gives each iteration its own folder variable, so each handler sends its
                // own folder's ID.
                var folderCell = new FolderPermissionCell(folder.Info.Name, folder.Info.Id.Value, (sender, e) => SetPermission(sender, folder.Info.Id.Value));
                AddPermissionOptions(folderCell);
                _folderCells.Add(folderCell);
                var node = new OutlineNode(folderCell);
                pNode.Children.Add(node);
                AddChildFoldersRecursive(folder, node);
            }
        }

        #endregion

        #region Private Classes
        /// <summary>
        /// Returns the cell's existing views rather than views reused by the outline, so each
        /// folder's pop-up keeps its items and selection.
        /// </summary>
        private class PermissionsOutlineDelegate : NSOutlineViewDelegate
        {
            public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                var node = item as OutlineNode;
                var cellView = node.View as FolderPermissionCell;
                // Items that carry no FolderPermissionCell get no view.
                if (cellView == null)
                {
                    return null;
                }
                // The identifiers must match those given to the columns in CreatePermissionsTable;
                // any other column gets the pop-up.
                switch (tableColumn.Identifier)
                {
                    case "folderColumn":
                        return cellView.FolderName;
                    default:
                        return cellView.FolderPermissionDropDown;
                }
            }

            public override nfloat GetRowHeight(NSOutlineView outlineView, NSObject item)
            {
                // Every row is 22 points high, whatever the item.
                return 22;
            }
        }
        #endregion
    }
}
