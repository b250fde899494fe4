/*
 * Builds and drives the side panel for a current studio session. The panel stacks, from top to
 * bottom, a toolstrip, a title, a status combo box, an attendee outline, a drag separator, a
 * document outline, a second separator and a tabbed record/pending area. View model property
 * changes are moved onto the main thread and routed by property name. Collection changes rebuild
 * or refresh the outline cells, which then recomputes both outline heights. Expand and collapse
 * notifications swap height and resizer constraints in and out. The two separators share priority
 * state, so the one dragged last outranks the other.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Reactive.Subjects;
using AppKit;
using Mirilix.Apple.PDF;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Framework.Menu;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mirilix.Framework.Util;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF;
using Mirilix.Studio.Client.SDK.Sessions;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using MacUIControls;
using Mac.Common.ToolStrip;
using Mac.Common.User;
using ObjCRuntime;
using PlatformCommon;

namespace Mac.Common
{
    /// <summary>
    /// Every subview is placed with Auto Layout. Heights come from constraints at different
    /// priorities: the fixed top rows at 10, the separator dragged last at 9 and the other at 8,
    /// default outline heights at 2 and content-based preferred heights at 1.
    /// </summary>
    public class CurrentSessionView : NSView
    {
        /// <summary>
        /// Height of section header rows. It is also used as the side length of the report and
        /// filter icon buttons.
        /// </summary>
        public const float HEADER_HEIGHT = 20f;
        /// <summary>
        /// Height of every non-header outline row. GetRowHeight and SetTablePreferedHeight must
        /// agree on this value.
        /// </summary>
        public const float ROW_HEIGHT = 18f;
        public const float TOP_HEIGHT = 123f;

        // View Model
        StudioSessionViewModel _viewModel;

        // Attendee Outline Controls
        NSOutlineView _attendeeOutlineView;
        /// <summary>
        /// Holds one header node. The same list instance is handed to the outline's data source and
        /// delegate, so adding children to AttendeeNode changes what they serve.
        /// </summary>
        List<OutlineNode> _attendeeSections;

        // Document Outline Controls
        NSOutlineView _documentsOutlineView;
        List<OutlineNode> _documentsSections;

        // Top Controls
        BBLabel _titleLabel;
        ToolStripView _toolstrip;
        /// <summary>
        /// The finish, settings and report buttons are kept as fields so UpdateHiddenButtons can
        /// toggle them. The leave button is reached through the toolstrip's first item instead.
        /// </summary>
        ToolStripButton _finishButton, _settingsButton, _reportButton;

        // Chat Controls
        SessionChatView _chatPanel;

        // Outline Dynamic Height
        NSLayoutConstraint _preferedAttendeeHeight;
        /// <summary>
        /// The preferred-height constraints have priority 1 and are replaced each time
        /// SetTablePreferedHeight runs.
        /// </summary>
        NSLayoutConstraint _preferedDocHeight;

        // Default Height
        NSLayoutConstraint _defaultAttendeeHeight;
        /// <summary>
        /// Default quarter-height constraints at priority 2. They are removed on collapse and added
        /// back on expand.
        /// </summary>
        NSLayoutConstraint _defaultDocHeight;

        BBComboBoxWithLabel _statusBox;

        TabbedHeaderView _bottomTabs;

        // Chat Drag Resize
        NSLayoutConstraint _chatResizerConstraint;
        /// <summary>
        /// -1 is a sentinel meaning the position has not been captured from the separator's frame
        /// yet. It is also reset to -1 whenever the document separator takes precedence.
        /// </summary>
        float _chatResizerPosition = -1f;

        // Document Drag Resize
        NSLayoutConstraint _documentResizerConstraint;
        /// <summary>
        /// Same sentinel scheme as the chat separator. It is reset to -1 whenever a chat drag
        /// demotes this separator's constraint.
        /// </summary>
        float _documentResizerPosition = -1;
        NSScrollView _documentScrollView;
        NSScrollView _attendeeScrollView;
        ResizingSeparatorView _chatResizer;
        ResizingSeparatorView _documentResizer;

        /// <summary>
        /// The collection currently subscribed to. It is kept so the CollectionChanged handler can
        /// be detached when the view model replaces the list.
        /// </summary>
        ObservableCollection<StudioSessionAttendee> _attendeesList;

        ObservableCollection<StudioSessionDocument> _documentsList;

        /// <summary>
        /// Order matters here. The section lists must exist before CreateTable captures them, and
        /// _bottomTabs must exist before BuildChatToolStrip adds buttons to it. BuildToolStrip must
        /// run before the visual format string references "Toolstrip".
        /// </summary>
        public CurrentSessionView(StudioSessionViewModel pViewModel)
        {
            // View Model
            _viewModel = pViewModel;
            _viewModel.PropertyChanged += HandlePropertyChanged;
            // When the view model reports that following has started, the application's current
            // interaction is switched to "StudioFollow".
            _viewModel.FollowingStarted += () => AApplicationBase.Core.InputManagerInterface.SetCurrentInteraction("StudioFollow"); 
            _viewModel.FinishSessionCommand.CanExecuteChanged += HandleFinishCanExecuteChanged;
            _viewModel.LaunchSettingsCommand.CanExecuteChanged += HandleSettingsCanExecuteChanged;
            _viewModel.SessionReportCommand.CanExecuteChanged += HandleSessionReportCanExecuteChanged;

            TranslatesAutoresizingMaskIntoConstraints = false;


            // Each outline starts with one header node, and attendee and document rows are later
            // added as its children.
            _attendeeSections = new List<OutlineNode>();
            var header = new AttendeeHeaderCell(_viewModel);
            var aItem = new OutlineNode(header);
            _attendeeSections.Add(aItem);


            _documentsSections = new List<OutlineNode>();
            var docHeader = new DocumentHeaderCell(_viewModel);
            var dItem = new OutlineNode(docHeader);
            _documentsSections.Add(dItem);

            _attendeeOutlineView = new NSOutlineView();
            _attendeeScrollView = CreateTable(_attendeeOutlineView, _attendeeSections);

            // The documents outline is a subclass that handles clicks and context menus. The
            // attendee outline is plain, and its clicks are handled only through the delegate's
            // selection callback.
            _documentsOutlineView = new SessionDocumentView(_viewModel, this);
            _documentScrollView = CreateTable(_documentsOutlineView, _documentsSections);

            _documentResizer = new ResizingSeparatorView();
            // Drag deltas from the separator between the two outlines feed
            // DocumentAttendeesResize.
            _documentResizer.OnResize += new HandlerFloat(DocumentAttendeesResize);
            AddSubview(_documentResizer);

            // Title
            _titleLabel = new BBLabel(string.Empty);
            _titleLabel.TextColor = NSColor.White;
            _titleLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            AddSubview(_titleLabel);

            // Status
            _statusBox = new BBComboBoxWithLabel(Resources.StrStatusColon, null, new DarkControlFactory());
            _statusBox.TranslatesAutoresizingMaskIntoConstraints = false;
            _statusBox.TextColor = NSColor.White;
            // StatusDataSource is both the data source and the weak delegate. Being the delegate
            // is what lets its exported comboBoxSelectionDidChange: receive list selections.
            _statusBox.ComboBox.UsesDataSource = true;
            var statusDS = new StatusDataSource(_viewModel);
            _statusBox.ComboBox.DataSource = statusDS;
            _statusBox.ComboBox.WeakDelegate = statusDS;
            

            // Typed text is committed only through the SetStatus action, and leaving the field
            // does not send it. Picking from the list goes through
            // StatusDataSource.SelectionDidChange instead.
            _statusBox.ComboBox.Cell.SetSendsActionOnEndEditing(false);
            _statusBox.ComboBox.Action = new Selector("SetStatus");
            _statusBox.ComboBox.Target = this;
            AddSubview(_statusBox);


            _chatPanel = new SessionChatView(_viewModel);
            _bottomTabs = new TabbedHeaderView();
            AddSubview(_bottomTabs);

            var pendingPanel = new PendingPanel(_viewModel);

            // The record tab wraps the chat view and starts selected; the pending tab is added
            // after it.
            var chatPanel = new HeaderView(Resources.StrRecord, _chatPanel);
            chatPanel.Selected = true;
            _bottomTabs.AddTab(chatPanel);

            var pendingHeader = new HeaderView(Resources.StrPending, pendingPanel);
            _bottomTabs.AddTab(pendingHeader);


            _chatResizer = new ResizingSeparatorView();
            // Drag deltas from the separator above the bottom tabs feed ChatResized.
            _chatResizer.OnResize += new HandlerFloat(ChatResized);
            AddSubview(_chatResizer);

            
            // The outlines and both separators match this view's width, the title and status box
            // get 10-point side padding, and the tabs span edge to edge.
            ConstraintUtilities.ApplyEqualWidthConstraint(this, _attendeeScrollView, this);
            ConstraintUtilities.ApplyHorizontalPaddingConstraint(this, _titleLabel, 10f);
            ConstraintUtilities.ApplyHorizontalPaddingConstraint(this, _bottomTabs, 0f);
            ConstraintUtilities.ApplyHorizontalPaddingConstraint(this, _statusBox, 10f);
            ConstraintUtilities.ApplyEqualWidthConstraint(this, _chatResizer, this);
            ConstraintUtilities.ApplyEqualWidthConstraint(this, _documentResizer, this);
            ConstraintUtilities.ApplyEqualWidthConstraint(this, _documentScrollView, this);

            BuildToolStrip();
            BuildChatToolStrip();

            // Keys map to views as used in the format string: "Chat" is the tab area, "GrayBar" is
            // the chat separator and "Resizer" is the document separator.
            NSMutableDictionary viewBindings = NSMutableDictionary.FromObjectsAndKeys(
                new NSView[] { _attendeeScrollView, _titleLabel, _toolstrip, _bottomTabs, _statusBox, _chatResizer, _documentScrollView, _documentResizer },
                new NSString[] { new NSString("Attendees"), new NSString("Title"), new NSString("Toolstrip"), new NSString("Chat"), new NSString("Status"), new NSString("GrayBar"), new NSString("Documents"), new NSString("Resizer") });
            // The toolstrip, title and status heights are set at priority 10 so they can give way
            // under pressure. Both outlines keep at least 20 points, each separator is 5 points,
            // and the tab area takes whatever remains down to the bottom edge.
            NSLayoutConstraint[] vConstraints = NSLayoutConstraint.FromVisualFormat("V:|[Toolstrip(==32@10)][Title(==24@10)][Status(==24@10)][Attendees(>=20)][Resizer(==5)][Documents(>=20)][GrayBar(==5)][Chat]|", 0, null, viewBindings);
            AddConstraints(vConstraints);


            // Each observer is filtered by object, so FrameChanged receives the expand or collapse
            // of the specific outline and can tell which one changed.
            NSNotificationCenter.DefaultCenter.AddObserver(NSOutlineView.ItemDidCollapseNotification, FrameChanged, _attendeeOutlineView);
            NSNotificationCenter.DefaultCenter.AddObserver(NSOutlineView.ItemDidExpandNotification, FrameChanged, _attendeeOutlineView);
            NSNotificationCenter.DefaultCenter.AddObserver(NSOutlineView.ItemDidCollapseNotification, FrameChanged, _documentsOutlineView);
            NSNotificationCenter.DefaultCenter.AddObserver(NSOutlineView.ItemDidExpandNotification, FrameChanged, _documentsOutlineView);
            

            // Initial preferred heights are a quarter of this view's height at priority 1.
            // SetTablePreferedHeight later swaps these for content-based constants.
            _preferedAttendeeHeight = NSLayoutConstraint.Create(_attendeeScrollView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, .25f, 0);
            _preferedAttendeeHeight.Priority = 1f;
            AddConstraint(_preferedAttendeeHeight);

            _preferedDocHeight = NSLayoutConstraint.Create(_documentScrollView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, .25f, 0);
            _preferedDocHeight.Priority = 1f;
            AddConstraint(_preferedDocHeight);

            SetupDefaultConstraints();
        }

        /// <summary>
        /// Any add, remove or replace in the attendee collection goes through UpdateAttendeeCells.
        /// That method either rebuilds the cells or refreshes them in place depending on the count.
        /// </summary>
        void AttendeesList_CollectionChanged (object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateAttendeeCells();
        }

        #region View Setup

        /// <summary>
        /// Configures a single-column, headerless outline whose data source and delegate both read
        /// the given section list. It then wraps the outline in a scroll view, adds that scroll
        /// view to this view and returns it for the constraint setup.
        /// </summary>
        NSScrollView CreateTable(NSOutlineView pOutline, List<OutlineNode> pSections)
        {
            pOutline.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			pOutline.DataSource = new OutlineDataSource (pSections);
			pOutline.Delegate = new SessionOutlineDelegate(pSections, _viewModel);
            NSTableColumn column = new NSTableColumn("Column");
            pOutline.AddColumn(column);
            pOutline.OutlineTableColumn = column;
            pOutline.HeaderView = null;
            pOutline.BackgroundColor = Constants.DARK_GREY;
            pOutline.AllowsColumnResizing = false;
            pOutline.AllowsColumnReordering = false;
            pOutline.AllowsMultipleSelection = false;
            pOutline.IndentationPerLevel = 1;

            NSScrollView outlineScrollView = new NSScrollView();
            outlineScrollView.TranslatesAutoresizingMaskIntoConstraints = false;
            outlineScrollView.HasVerticalScroller = true;
            outlineScrollView.HasHorizontalScroller = true;
            outlineScrollView.BackgroundColor = Constants.DARK_GREY;
            outlineScrollView.DocumentView = pOutline;
            AddSubview(outlineScrollView);
            return outlineScrollView;
        }

        #endregion // View Setup

        #region Resizing Controls

        

        /// <summary>
        /// The separator's distance from this view's bottom edge is kept in
        /// _documentResizerPosition and moved by each drag delta. For example, with a stored 200
        /// and a translation of 15, the new value is 185, and UpdateDocumentHeight pins the
        /// separator's bottom 185 points above the bottom edge.
        /// </summary>
        void DocumentAttendeesResize(float pTranslation)
        {
            if (_documentResizerPosition == -1)
            {
                // The first drag after a reset seeds the position from the separator's current
                // frame, so the first movement starts from where it is drawn.
                _documentResizerPosition = (float)_documentResizer.Frame.Bottom;
            }
            _documentResizerPosition += -pTranslation;
            UpdateDocumentHeight();
        }

        /// <summary>
        /// Replaces the pin constraint, since a constraint's constant is recreated rather than
        /// edited here. Priority 9 beats the outline height constraints at 1 and 2 but not the
        /// fixed top rows at 10.
        /// </summary>
        void UpdateDocumentHeight()
        {
            if (_documentResizerConstraint != null)
            {
                RemoveConstraint(_documentResizerConstraint);                
            }

            _documentResizerConstraint = NSLayoutConstraint.Create(_documentResizer, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, this, NSLayoutAttribute.Bottom, 1, -_documentResizerPosition);
            _documentResizerConstraint.Priority = 9f;
            // The chat pin is demoted to 8 so that, in a conflict, the document separator just
            // dragged wins. Its position is reset so the next chat drag re-reads the frame instead
            // of using a stale offset.
            if (_chatResizerConstraint != null)
            {
                _chatResizerConstraint.Priority = 8f;
                _chatResizerPosition = -1f;
            }

            AddConstraint(_documentResizerConstraint);
        }

        /// <summary>
        /// Mirrors DocumentAttendeesResize for the separator above the tab area: the translation is
        /// subtracted from the stored offset from the bottom edge.
        /// </summary>
        void ChatResized(float pTranslation)
        {
            if (_chatResizerPosition == -1f)
            {
                _chatResizerPosition = (float)_chatResizer.Frame.Bottom;
            }
            _chatResizerPosition += -pTranslation;
            UpdateChatHeight();
        }

        /// <summary>
        /// Builds the chat pin at priority 9 and demotes the document pin to 8, resetting its
        /// stored position so the two separators never both hold priority 9.
        /// </summary>
        void UpdateChatHeight()
        {
            if(_chatResizerConstraint != null)
            {
                RemoveConstraint(_chatResizerConstraint);
            }

            _chatResizerConstraint = NSLayoutConstraint.Create(_chatResizer, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, this, NSLayoutAttribute.Bottom, 1, -_chatResizerPosition);
            _chatResizerConstraint.Priority = 9f;

            if(_documentResizerConstraint != null)
            {
                _documentResizerPosition = -1f;
                _documentResizerConstraint.Priority = 8f;
            }

            AddConstraint(_chatResizerConstraint);
        }

        /// <summary>
        /// Target of the combo box action that fires when typed text is committed. The raw text is
        /// written to the view model without checking it against AvailableStatuses.
        /// </summary>
        [Export("SetStatus")]
        public void SetStatus()
        {
            _viewModel.SelectedStatus = _statusBox.ComboBox.StringValue;
        }

        /// <summary>
        /// A collapse strips the resizer and default constraints so the outline can shrink, and an
        /// expand restores them. In both cases the preferred heights are then recomputed for the
        /// outline that changed.
        /// </summary>
        void FrameChanged(NSNotification pNotification)
        {
            NSOutlineView changedOutline = pNotification.Object as NSOutlineView;
            if (pNotification.Name == NSOutlineView.ItemDidCollapseNotification)
            {
                RemoveResizerConstraints(changedOutline);
            }
            if (pNotification.Name == NSOutlineView.ItemDidExpandNotification)
            {
                AddResizerConstraints(changedOutline);
            }
            SetTablePreferedHeight(changedOutline);
        }

        /// <summary>
        /// Creates the priority-2 default height constraints stored in fields, which
        /// RemoveResizerConstraints and AddResizerConstraints take out and put back on collapse and
        /// expand.
        /// </summary>
        void SetupDefaultConstraints()
        {
            _defaultAttendeeHeight = NSLayoutConstraint.Create(_attendeeScrollView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, .25f, 0);
            _defaultAttendeeHeight.Priority = 2f;
            AddConstraint(_preferedAttendeeHeight);

            _defaultDocHeight = NSLayoutConstraint.Create(_documentScrollView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, .25f, 0);
            _defaultDocHeight.Priority = 2f;
            AddConstraint(_preferedDocHeight);
        }

        /// <summary>
        /// Collapsing either outline drops the chat pin. The document pin is dropped only when the
        /// attendee outline collapses, since that pin fixes the boundary the attendee list would
        /// shrink toward.
        /// </summary>
        void RemoveResizerConstraints(NSOutlineView pOutlineView)
        {
            if (_chatResizerConstraint != null)
            {
                RemoveConstraint(_chatResizerConstraint);
            }
            if(_documentResizerConstraint != null && pOutlineView == _attendeeOutlineView)
            {
                RemoveConstraint(_documentResizerConstraint);
            }
            RemoveConstraint(_defaultDocHeight);
            RemoveConstraint(_defaultAttendeeHeight);
        }

        /// <summary>
        /// On expand, each pin returns only for the outline it borders: the chat pin for the
        /// documents outline and the document pin for the attendee outline.
        /// </summary>
        void AddResizerConstraints(NSOutlineView pOutlineView)
        {
            if(_chatResizerConstraint != null && pOutlineView == _documentsOutlineView)
            {
                AddConstraint(_chatResizerConstraint);
            }

            if (_documentResizerConstraint != null && pOutlineView == _attendeeOutlineView)
            {
                AddConstraint(_documentResizerConstraint);
            }
            AddConstraint(_defaultDocHeight);
            AddConstraint(_defaultAttendeeHeight);
        }

        /// <summary>
        /// Both preferred constraints are rebuilt with a multiplier of 0, so each sets a constant
        /// scroll view height at priority 1. Passing null, as the reload helpers do, sizes both
        /// outlines from their content.
        /// </summary>
        void SetTablePreferedHeight(NSOutlineView pOutlineView)
        {
            RemoveConstraint(_preferedAttendeeHeight);
            RemoveConstraint(_preferedDocHeight);

			// Content height is the child rows times (ROW_HEIGHT plus spacing) plus the headers
			// times (HEADER_HEIGHT plus spacing). For example, with 4 attendees expanded and a
			// spacing of 2, RowCount is 5, giving 4*20 + 1*22 = 102. When collapsed, RowCount is
			// 1, giving 22.
			nfloat attendeeViewHeight = (_attendeeOutlineView.RowCount - _attendeeSections.Count) * (ROW_HEIGHT + _attendeeOutlineView.IntercellSpacing.Height) + _attendeeSections.Count * (HEADER_HEIGHT + _attendeeOutlineView.IntercellSpacing.Height);

			// When only the documents outline changed, the attendee scroll view is held at its
			// current frame height so it does not jump.
			if(pOutlineView == _documentsOutlineView)
			{
				attendeeViewHeight = _attendeeOutlineView.EnclosingScrollView.Frame.Height;
			}

            _preferedAttendeeHeight = NSLayoutConstraint.Create(_attendeeOutlineView.EnclosingScrollView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, _attendeeOutlineView, NSLayoutAttribute.Height, 0, attendeeViewHeight);
            _preferedAttendeeHeight.Priority = 1f;
            AddConstraint(_preferedAttendeeHeight);

			nfloat documentViewHeight = (_documentsOutlineView.RowCount - _documentsSections.Count)  * (ROW_HEIGHT + _documentsOutlineView.IntercellSpacing.Height) + _documentsSections.Count * (HEADER_HEIGHT + _documentsOutlineView.IntercellSpacing.Height);
			// Likewise, when only the attendee outline changed, the documents scroll view keeps
			// its current height.
			if(pOutlineView == _attendeeOutlineView)
			{
				documentViewHeight = _documentsOutlineView.EnclosingScrollView.Frame.Height;
			}

            _preferedDocHeight = NSLayoutConstraint.Create(_documentsOutlineView.EnclosingScrollView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, _documentsOutlineView, NSLayoutAttribute.Height, 0, documentViewHeight);
            _preferedDocHeight.Priority = 1f;
            AddConstraint(_preferedDocHeight);
        }

        #endregion // Resizing Controls

        #region ToolStrip

        /// <summary>
        /// The leave button is added first; LeaveSession depends on it being the toolstrip's item
        /// 0.
        /// </summary>
        void BuildToolStrip()
        {
			_toolstrip = new ToolStripView(32);
			_toolstrip.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview(_toolstrip);
			ConstraintUtilities.ApplyEqualWidthConstraint(this, _toolstrip, this);
			ToolStripButton leaveButton = new ToolStripButton(ResourcesMac.LeaveSession, Resources.StrLeave, LeaveSession, null, Resources.StrLeave);
			_toolstrip.Add(leaveButton);
			_finishButton = new ToolStripButton(ResourcesMac.SessionFinalize, Resources.StrFinish, FinishSession, null, Resources.StrFinish);
			_toolstrip.Add(_finishButton);
			_settingsButton = new ToolStripButton(ResourcesMac.SessionSettings, Resources.StrSettings, LaunchSettings, null, Resources.StrSettings);
			_toolstrip.Add(_settingsButton);
        }

        /// <summary>
        /// Sends the finish command with no parameter. The button is shown only while this
        /// command's CanExecute is true.
        /// </summary>
        void FinishSession(object sender, EventArgs e)
        {
            _viewModel.FinishSessionCommand.Execute(null);
        }

        #region Chat ToolStrip

        /// <summary>
        /// The report and filter buttons live inside the tab header, flush to its right edge at 20
        /// by 20 points and 2 points from its top. Their constraints are added to this view, which
        /// is an ancestor of both buttons.
        /// </summary>
        void BuildChatToolStrip()
        {
            _reportButton = CreateReportButton();
            ToolStripButtonDropDown sortButton = CreateSortButton();
            _bottomTabs.AddSubview(_reportButton);
            _bottomTabs.AddSubview(sortButton);
            NSMutableDictionary viewBindings = NSMutableDictionary.FromObjectsAndKeys(new NSView[] { _reportButton, sortButton }, new NSString[] { new NSString("Report"), new NSString("Sort") });
            NSLayoutConstraint[] hConstraints = NSLayoutConstraint.FromVisualFormat("H:[Report(==20)][Sort(==20)]|", 0, null, viewBindings);
            AddConstraints(hConstraints);
            NSLayoutConstraint[] v1Constraints = NSLayoutConstraint.FromVisualFormat("V:|-2-[Report(==20)]", 0, null, viewBindings);
            AddConstraints(v1Constraints);
            NSLayoutConstraint[] v2Constraints = NSLayoutConstraint.FromVisualFormat("V:|-2-[Sort(==20)]", 0, null, viewBindings);
            AddConstraints(v2Constraints);
        }

        /// <summary>
        /// Visibility starts from the report command's CanExecute, and UpdateHiddenButtons updates
        /// it later.
        /// </summary>
        ToolStripButton CreateReportButton()
        {
            return new ToolStripButton(ResourcesMac.Summary, Resources.StrReport, (s,e) => _viewModel.SessionReportCommand.Execute(null))
            {
                ImageFrame = new RectangleF(0, 0, HEADER_HEIGHT, HEADER_HEIGHT),
                Frame = new RectangleF(0, 0, HEADER_HEIGHT, HEADER_HEIGHT),
                TranslatesAutoresizingMaskIntoConstraints = false,
                BackgroundColor = NSColor.Clear,
                Hidden = !_viewModel.SessionReportCommand.CanExecute(null)
            };
        }

        /// <summary>
        /// Initial toggle states come from the session's history filters, or from a fresh
        /// HistoryFilters when there is no session yet.
        /// </summary>
        ToolStripButtonDropDown CreateSortButton()
        {
            var sortView = new ToolStripButtonDropDown(ResourcesMac.MarkupListFilter, Resources.StrFilter, null);
            sortView.BackgroundColor = NSColor.Clear;
            sortView.ImageFrame = new RectangleF(0, 0, HEADER_HEIGHT, HEADER_HEIGHT);
            sortView.Frame = new RectangleF(0, 0, HEADER_HEIGHT, HEADER_HEIGHT);
            HistoryFilters historyFilter = new HistoryFilters();
            if(_viewModel.Session != null)
            {
                historyFilter = _viewModel.Session.History.Filters;
            }
            // Each menu item runs its filter command and then flips its own Toggled flag locally;
            // the flag is not re-read from the filters.
            sortView.AddMenuItem(Resources.StrChat, ResourcesMac.FilterChatIcon, (s,e) => { _viewModel.ChangeChatFilterCommand.Execute(null); (s as IMenuItem).Toggled = !(s as IMenuItem).Toggled; }, historyFilter.ShowChat);
            sortView.AddMenuItem(Resources.Markup, ResourcesMac.FilterMarkupIcon, (s,e) => { _viewModel.ChangeMarkupFilterCommand.Execute(null); (s as IMenuItem).Toggled = !(s as IMenuItem).Toggled; }, historyFilter.ShowMarkup);
            sortView.AddMenuItem(Resources.StrDocument, ResourcesMac.FilterDocumentIcon, (s, e) => { _viewModel.ChangeDocumentFilterCommand.Execute(null); (s as IMenuItem).Toggled = !(s as IMenuItem).Toggled; }, historyFilter.ShowDocument);
            sortView.AddMenuItem(Resources.StrAttendee, ResourcesMac.FilterAttendeeIcon, (s,e) => { _viewModel.ChangeAttendeeFilterCommand.Execute(null); (s as IMenuItem).Toggled = !(s as IMenuItem).Toggled; }, historyFilter.ShowAttendee);
            sortView.AddMenuItem(Resources.Alert, ResourcesMac.FilterAlertIcon, (s,e) => { _viewModel.ChangeAlertFilterCommand.Execute(null); (s as IMenuItem).Toggled = !(s as IMenuItem).Toggled; }, historyFilter.ShowAlert);

            sortView.TranslatesAutoresizingMaskIntoConstraints = false;
            sortView.DrawArrow = false;//make it an icon button
            return sortView;
        }
        #endregion //Chat ToolStrip


		/// <summary>
		/// All three CanExecuteChanged handlers share UpdateHiddenButtons, which recomputes every
		/// button whichever command changed.
		/// </summary>
		void HandleFinishCanExecuteChanged(object sender, EventArgs e)
		{
            UpdateHiddenButtons();
		}

        void HandleSettingsCanExecuteChanged(object sender, EventArgs e)
		{
			UpdateHiddenButtons();
		}

		void HandleSessionReportCanExecuteChanged(object sender, EventArgs e)
		{
			UpdateHiddenButtons();
		}

		/// <summary>
		/// CanExecuteChanged may be raised off the main thread, so the visibility changes are
		/// queued onto it before AppKit views are touched.
		/// </summary>
		void UpdateHiddenButtons()
		{
			BeginInvokeOnMainThread(() =>
	        {
	            _finishButton.Hidden = !_viewModel.FinishSessionCommand.CanExecute(null);
	            _settingsButton.Hidden = !_viewModel.LaunchSettingsCommand.CanExecute(null);
	            _reportButton.Hidden = !_viewModel.SessionReportCommand.CanExecute(null);
	        });
		}

        #endregion // ToolStrip

        /// <summary>
        /// Runs on the main thread and dispatches on the property name. Names not listed here are
        /// ignored.
        /// </summary>
        void HandlePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            MainThreadInvoker.ExecuteOnMainThread(() =>
            {
            switch (e.PropertyName)
            {
                case "SessionAttendeesList":
                    // The old collection is unsubscribed before subscribing to the new one, so a
                    // replaced list stops triggering rebuilds and events are not delivered twice.
                    if(_attendeesList != null)
                    {
                        _attendeesList.CollectionChanged -= AttendeesList_CollectionChanged;
                    }
                    _attendeesList = _viewModel.SessionAttendeesList;
                    _attendeesList.CollectionChanged += AttendeesList_CollectionChanged;
                    UpdateAttendeeCells();
                    break;
                case "SessionDocumentList":
                    if(_documentsList != null)
                    {
                        _documentsList.CollectionChanged -= DocumentsList_CollectionChanged;
                    }
                    _documentsList = _viewModel.SessionDocumentList;
                    _documentsList.CollectionChanged += DocumentsList_CollectionChanged;
                    UpdateDocumentCells();
                    break;
                case "SessionTitle":
                    _titleLabel.StringValue = _viewModel.SessionTitle;
                    break;
            	// Makes the combo box query StatusDataSource again for the count and items.
            	case "AvailableStatuses":
            		_statusBox.ComboBox.ReloadData();
            		break;
	            case "SelectedStatus":
	                _statusBox.ComboBox.StringValue = _viewModel.SelectedStatus;
	                break;
                // The tab area takes the chat color and, for any non-transparent color, the app
                // requests informational user attention. A transparent color instead falls back to
                // MUTED_BLACK.
                case "ChatBackgroundColor":
                    _bottomTabs.BackgroundColor = NSColor.FromCGColor(_viewModel.ChatBackgroundColor.ToCGColor());
                    if(_viewModel.ChatBackgroundColor != BBColor.Transparent)
                    {
                        NSApplication.SharedApplication.RequestUserAttention(NSRequestUserAttentionType.InformationalRequest);                        
                    }
                    else
                    {
                        _bottomTabs.BackgroundColor = Constants.MUTED_BLACK;
                    }
                    break;
            }
            }, false);
        }

        void DocumentsList_CollectionChanged (object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateDocumentCells();
        }

        #region Private Helpers

        /// <summary>
        /// The constructor places exactly one header node in each section list, so index 0 is
        /// always present.
        /// </summary>
        OutlineNode AttendeeNode
        {
            get
            {
                return _attendeeSections[0];
            }
        }

        OutlineNode DocumentNode
        {
            get
            {
                return _documentsSections[0];
            }
        }

        /// <summary>
        /// The leave button, which is item 0, is sent a mouse-exit event before the leave command
        /// starts. The asynchronous command is started without awaiting it.
        /// </summary>
        void LeaveSession(object sender, EventArgs e)
        {
            (_toolstrip.Items[0] as ToolStripButton).MouseExited(new NSEvent());
            _viewModel.LeaveSessionCommand.ExecuteAsync(null);
        }


        void LaunchSettings(object sender, EventArgs e)
        {
            _viewModel.LaunchSettingsCommand.Execute(null);
        }

        /// <summary>
        /// When the counts differ, the old cells are unhooked and the rows are rebuilt and
        /// reloaded. When the counts match, each cell is refreshed in place by index with no
        /// reload; for example, with three cells and a list of three, cell i takes attendee i.
        /// </summary>
        void UpdateAttendeeCells()
        {
            if (AttendeeNode.Children.Count != _viewModel.SessionAttendeesList.Count)
            {
                // Cells are unhooked before being dropped so they stop receiving events from the
                // attendees they showed.
                foreach(var item in AttendeeNode.Children)
                {
                    var cell = item.View as AttendeeCell;
                    cell.UnhookEvents();
                }
                AttendeeNode.Children.Clear();
                foreach (StudioSessionAttendee attendee in _viewModel.SessionAttendeesList)
                {
                    var aItem = new OutlineNode(new AttendeeCell(attendee, _viewModel));
                    AttendeeNode.Children.Add(aItem);
                }
                ReloadAttendees();
            }
            else
            {
                int count = 0;
                foreach (var node in AttendeeNode.Children)
                {
                    var cell = node.View as AttendeeCell;
                    cell.UpdateAttendee(_viewModel.SessionAttendeesList[count]);
                    count++;
                }
            }
        }

        /// <summary>
        /// Unlike attendees, document rows are always fully rebuilt, and any change triggers a
        /// reload.
        /// </summary>
        void UpdateDocumentCells()
        {
            foreach(var item in DocumentNode.Children)
            {
                var cell = item.View as DocumentCell;
                cell.UnhookEvents();

            }

            DocumentNode.Children.Clear();
            foreach (StudioSessionDocument doc in _viewModel.SessionDocumentList)
            {
                var dItem = new OutlineNode(new DocumentCell(doc, _viewModel));
                DocumentNode.Children.Add(dItem);
            }

            ReloadDocuments();
        }

        /// <summary>
        /// Expanding the null item with children expands everything from the root. The null
        /// argument then sizes both outlines from their content.
        /// </summary>
        void ReloadAttendees()
        {
            _attendeeOutlineView.ReloadData();
            _attendeeOutlineView.ExpandItem(null, true);
            SetTablePreferedHeight(null);
        }

        /// <summary>
        /// Same reload, expand and resize sequence as ReloadAttendees, applied to the documents
        /// outline.
        /// </summary>
        void ReloadDocuments()
        {
            _documentsOutlineView.ReloadData();
            _documentsOutlineView.ExpandItem(null, true);
            SetTablePreferedHeight(null);
        }

        #endregion // Private Helpers

        #region Classes

        #region Delegates

        /// <summary>
        /// Shared by both outlines. Each node carries a prebuilt view, so GetView returns it
        /// directly rather than creating or reusing cells.
        /// </summary>
        class SessionOutlineDelegate : NSOutlineViewDelegate
        {
            List<OutlineNode> _sections;
            StudioSessionViewModel _viewModel;
            public SessionOutlineDelegate(List<OutlineNode> pSections, StudioSessionViewModel pViewModel)
            {
                _sections = pSections;
                _viewModel = pViewModel;
            }

            public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                var node = item as OutlineNode;
                return node.View;
            }

            /// <summary>
            /// Acts only when the selected row holds an AttendeeCell: it runs the selection command
            /// and clears the selection so the same attendee can be chosen again. Document rows are
            /// cleared in SessionDocumentView.ClickAction instead.
            /// </summary>
            public override void SelectionDidChange(NSNotification notification)
            {
                NSOutlineView selectedView = notification.Object as NSOutlineView;

                if (selectedView.SelectedRow != -1)
                {
                    AttendeeCell cell = selectedView.GetView(0, selectedView.SelectedRow, false) as AttendeeCell;
                    if (cell != null)
                    {
                        StudioSessionAttendee attendee = cell.Attendee;
                        _viewModel.AttendeeSelectedCommand.Execute(attendee);
                        selectedView.DeselectAll(selectedView);
                    }
                }
            }

            /// <summary>
            /// A node that has children, such as a populated header, gets a row view with empty
            /// selection drawing. A header with no children, like every other row, gets a plain
            /// RowView.
            /// </summary>
            public override NSTableRowView RowViewForItem(NSOutlineView outlineView, NSObject item)
            {
                var node = item as OutlineNode;
                if (node.Children.Count > 0)
                {
                    return new EmptySelectionRowView();
                }
                else
                {
                    return new RowView();
                }
            }

            /// <summary>
            /// Header cells are 20 points tall and everything else 18, matching the arithmetic in
            /// SetTablePreferedHeight.
            /// </summary>
            public override nfloat GetRowHeight(NSOutlineView outlineView, NSObject item)
            {
                var node = item as OutlineNode;
                if (node.View is DocumentHeaderCell || node.View is AttendeeHeaderCell)
                {
                    return CurrentSessionView.HEADER_HEIGHT;
                }

                return CurrentSessionView.ROW_HEIGHT;
            }
        }

        /// <summary>
        /// Serves AvailableStatuses by index. As the combo box delegate, it also handles list
        /// selections.
        /// </summary>
        class StatusDataSource : NSComboBoxDataSource
        {
            StudioSessionViewModel _viewModel;
            public StatusDataSource(StudioSessionViewModel pViewModel)
            {
                _viewModel = pViewModel;
            }

            public override nint ItemCount(NSComboBox comboBox)
            {
                return _viewModel.AvailableStatuses.Count;
            }

            public override NSObject ObjectValueForItem(NSComboBox comboBox, nint index)
            {
                return new NSString(_viewModel.AvailableStatuses[(int)index]);
            }

            /// <summary>
            /// Maps the selected index back into AvailableStatuses, stores it on the view model and
            /// ends the text editing session.
            /// </summary>
            [Export("comboBoxSelectionDidChange:")]
            public void SelectionDidChange(NSNotification pNotification)
            {
                NSComboBox comboBox = pNotification.Object as NSComboBox;
                string newStatus = _viewModel.AvailableStatuses[(int)comboBox.SelectedIndex];
                _viewModel.SelectedStatus = newStatus;
                comboBox.AbortEditing();
            }
        }

        /// <summary>
        /// Holds its view model and parent view through weak references. Every entry point first
        /// checks that the view model is still alive.
        /// </summary>
        class SessionDocumentView : NSOutlineView
        {
            WeakReference<StudioSessionViewModel> _viewModel;
            WeakReference<CurrentSessionView> _sessionView;

            public SessionDocumentView(StudioSessionViewModel pViewModel, CurrentSessionView pSessionView)
            {
                _viewModel = new WeakReference<StudioSessionViewModel>(pViewModel);
                _sessionView = new WeakReference<CurrentSessionView>(pSessionView);

                Action = new Selector("ClickAction");
            }

            /// <summary>
            /// Opens the document on the clicked row if the row holds a DocumentCell. A click on
            /// empty space gives a row with no OutlineNode and returns early without deselecting.
            /// </summary>
            [Export("ClickAction")]
            void ClickAction()
            {
                StudioSessionViewModel viewModel;
                if(!_viewModel.TryGetTarget(out viewModel))
                {
                    return;
                }

                Int32 row = (Int32)this.ClickedRow;
                var node = this.ItemAtRow(row) as OutlineNode;
                if (node == null)
                {
                    return;
                }

                DocumentCell cell = node.View as DocumentCell;
                if (cell != null)
                {
                    StudioSessionDocument doc = cell.Document;
                    viewModel.OpenSessionDocumentCommand.Execute(doc);
                }
                this.DeselectAll(this);
            }

            /// <summary>
            /// Converts the event's window location into this view, selects the row under it
            /// without extending the selection, and shows the document menu. For anything else it
            /// falls back to the base menu.
            /// </summary>
            public override NSMenu MenuForEvent(NSEvent theEvent)
            {
                var loc = ConvertPointFromView(theEvent.LocationInWindow, null);
                var row = GetRow(loc);
                var item = ItemAtRow(row) as OutlineNode;
                if (item != null)
                {
                    var cell = item.View as DocumentCell;
                    if (cell != null)
                    {
                        SelectRow(row, false);
                        return GetContextMenu(cell);
                    }
                }

                return base.MenuForEvent(theEvent);
            }

            /// <summary>
            /// Each entry is added only when its command can execute for this document. If neither
            /// can, an empty menu is returned. The result is null when the view model has been
            /// collected.
            /// </summary>
            NSMenu GetContextMenu(DocumentCell pDocumentCell)
            {
                StudioSessionViewModel viewModel;
                if(!_viewModel.TryGetTarget(out viewModel))
                {
                    return null;
                }

                IMenuWindow contextMenu = Redline.Factory.GetContextMenu();
                IMenuItem item = null;
                if (viewModel.CheckinFromSessionCommand.CanExecute(pDocumentCell.Document))
                {
                    item = Redline.Factory.GetMenuItem(Resources.StrUpdateProjectCopy, ResourcesMac.UpdateServerCopyIcon, null, (a, b) => { viewModel.CheckinFromSessionCommand.ExecuteAsync(pDocumentCell.Document); });
                    contextMenu.BBMenu.AddMenuItem(item);
                }

                if (viewModel.DeleteDocumentCommand.CanExecute(pDocumentCell.Document))
                {
                    item = Redline.Factory.GetMenuItem(Resources.StrDelete, ResourcesMac.MarkupListDelete, null, (a, b) => { viewModel.DeleteDocumentCommand.ExecuteAsync(pDocumentCell.Document); });
                    contextMenu.BBMenu.AddMenuItem(item);
                }

                return (contextMenu.BBMenu as NativeMenu).Menu;
            }
        }
        #endregion // Delegates
        #endregion // Classes
    }
}
