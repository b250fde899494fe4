/*
 * Builds the macOS side panel for a studio session from a StudioSessionViewModel. From top to
 * bottom it holds a toolstrip with the session title menu and the leave and finalize buttons, a
 * status combo box, collapsible attendee and document outlines, two draggable separators and a
 * tabbed record/pending area, all stacked by one visual-format constraint. View-model property
 * changes are moved to the main thread, where they rebuild outline nodes, refresh a control or
 * recolor the tab area. Each outline shares its node list with its data source and delegate, so
 * the view edits the nodes and then reloads the outline. Table heights come from layered optional
 * constraints: a dragged separator (priority 9 or 8) beats the 25% default (2), which beats the
 * content-based preferred height (1), and expand/collapse notifications add or remove these
 * layers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using AppKit;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using Mirilix.MacCommon.Properties;
using Mirilix.Framework.Menu;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mirilix.Framework.Util;
using Mirilix.Studio.Client.SDK.Sessions;
using CoreGraphics;
using Foundation;
using MacUIControls;
using ConstraintUtilities = MacUIControls.ConstraintUtilities;
using Mac.Common.ToolStrip;
using Constants = ElriLio.UIControls.Constants;
using VectorThemedIcon = Mac.Common.VectorThemedIcon;
using ElriLio.UIControls;
using PlatformCommon;
using Mirilix.Core.Graphics;
using Mirilix.Apple.PDF;
using ObjCRuntime;

namespace Mac.Common
{
    /// <summary>
    /// Subscribes to view-model, color-theme and collection events in the constructor and Reload
    /// methods, and releases those subscriptions in Dispose.
    /// </summary>
    public class SessionView : BBViewLayerBacked
    {
        #region Constants

        /// <summary>
        /// Used by the delegate's GetRowHeight and by the height estimate in
        /// SetTablePreferedHeight, so the estimate tracks the real row heights as long as both keep
        /// reading these constants.
        /// </summary>
        public const float HEADER_HEIGHT = 20;
        public const float ROW_HEIGHT = 18;

        #endregion

        #region Fields

        /// <summary>
        /// Icons for the settings menu item and the leave and finalize toolbar buttons.
        /// </summary>
        private readonly IThemedIcon _iconLeave = new VectorThemedIcon("Resources/Studio/studio_leave<theme>.svg");
        private readonly IThemedIcon _iconFinalize = new VectorThemedIcon("Resources/Studio/studio_session_finalize<theme>.svg");
        private readonly IThemedIcon _iconSettings = new VectorThemedIcon("Resources/Studio/studio_session_settings<theme>.svg");
        
        /// <summary>
        /// Source of every list, status, title and command shown here; it is subscribed to in the
        /// constructor and unsubscribed in Dispose.
        /// </summary>
        private readonly StudioSessionViewModel _viewModel;
        
        /// <summary>
        /// Each table's section list holds a single header node whose Children are the cells. The
        /// same list instance is handed to the outline's data source and delegate, so edits made
        /// here appear after ReloadData.
        /// </summary>
        private readonly NSOutlineView _attendeeOutlineView;
        private readonly List<OutlineNode> _attendeeSections;

        private readonly NSOutlineView _documentsOutlineView;
        private readonly List<OutlineNode> _documentsSections;

        /// <summary>
        /// Label plus combo box for the attendee status, backed by StatusDataSource.
        /// </summary>
        private readonly BBComboBoxWithLabel _statusBox;
        private readonly SessionTabbedHeaderView _tabbedView;
        private readonly NSScrollView _documentScrollView;
        private readonly NSScrollView _attendeeScrollView;

        /// <summary>
        /// Drag handles: _documentResizer sits between the attendee and document tables,
        /// _chatResizer between the documents and the tabbed view.
        /// </summary>
        private readonly ResizingSeparatorView _chatResizer;
        private readonly ResizingSeparatorView _documentResizer;

        /// <summary>
        /// Content-based heights at priority 1. SetTablePreferedHeight removes and recreates them,
        /// so these fields always hold the currently installed constraints.
        /// </summary>
        private NSLayoutConstraint _preferedAttendeeHeight;
        private NSLayoutConstraint _preferedDocHeight;
        /// <summary>
        /// A quarter of this view's height at priority 2. They are removed on any collapse and
        /// added back on any expand.
        /// </summary>
        private NSLayoutConstraint _defaultAttendeeHeight;
        private NSLayoutConstraint _defaultDocHeight;

        /// <summary>
        /// Pins the chat separator's bottom edge a set distance above this view's bottom. It stays
        /// null until the first drag.
        /// </summary>
        private NSLayoutConstraint _chatResizerConstraint;
        /// <summary>
        /// Distance used by that constraint. -1 means the next drag reseeds it from the separator's
        /// current frame.
        /// </summary>
        private float _chatResizerPosition = -1;
        
        /// <summary>
        /// Same pair for the separator between attendees and documents.
        /// </summary>
        private NSLayoutConstraint _documentResizerConstraint;
        private float _documentResizerPosition = -1;

        /// <summary>
        /// The collections currently subscribed to. They are kept so the Reload methods can
        /// unsubscribe the old instance when the view model supplies a new one.
        /// </summary>
        private ObservableCollection<StudioSessionAttendee> _attendeesList;
        private ObservableCollection<StudioSessionDocument> _documentsList;

        /// <summary>
        /// Container holding a left-aligned primary strip (title drop-down) and a right-aligned
        /// secondary strip (leave and finalize buttons).
        /// </summary>
        private NSView _toolstripContainer;
        private ToolStripView _primaryToolstrip;
        private ToolStripView _secondaryToolstrip;
        private ToolStripButtonDropDown _sessionTitleDropDown;
        private ToolStripButton _buttonLeave;
        private ToolStripButton _buttonFinishSession;
        
        #endregion


        /// <summary>
        /// The order of steps matters. BuildToolStrips creates _toolstripContainer before the
        /// constraints use it, the section lists exist before CreateTable hands them to data
        /// sources, and all height constraints are in place before the lists load, so
        /// SetTablePreferedHeight has constraints to remove.
        /// </summary>
        public SessionView(StudioSessionViewModel pViewModel)
        {
            _viewModel = pViewModel;
            _viewModel.PropertyChanged += OnPropertyChanged;
            _viewModel.FollowingStarted += OnFollowingStarted;
            TranslatesAutoresizingMaskIntoConstraints = false;

            BuildToolStrips();
            
            _attendeeSections = new List<OutlineNode>();
            // One header node per table; the cells are added later as its children.
            _attendeeSections.Add(new OutlineNode(new AttendeeHeaderView(_viewModel)));

            _documentsSections = new List<OutlineNode>();
            _documentsSections.Add(new OutlineNode(new DocumentHeaderView(_viewModel)));

            _attendeeOutlineView = new NSOutlineView();
            _attendeeScrollView = CreateTable(_attendeeOutlineView, _attendeeSections);

            // The documents table is a subclass that adds click-to-open and a context menu; the
            // attendee table is a plain outline.
            _documentsOutlineView = new SessionDocumentView(_viewModel, this);
            _documentScrollView = CreateTable(_documentsOutlineView, _documentsSections);

            _documentResizer = new ResizingSeparatorView();
            _documentResizer.OnResize += DocumentAttendeesResize;
            AddSubview(_documentResizer);
            
            _statusBox = new BBComboBoxWithLabel();
            _statusBox.TranslatesAutoresizingMaskIntoConstraints = false;
            _statusBox.Label.StringValue = Resources.StrStatusColon;
            _statusBox.Label.MaximumNumberOfLines = 1;
            // Seeds the text with the current status. Later changes arrive through
            // OnPropertyChanged.
            _statusBox.ComboBox.StringValue = _viewModel.SelectedStatus;
            _statusBox.ComboBox.UsesDataSource = true;
            // One object serves as both data source and delegate. It already derives from
            // NSComboBoxDataSource, so its delegate methods are exported by selector and it is
            // attached through WeakDelegate.
            var dataSource = new StatusDataSource(_viewModel);
            _statusBox.ComboBox.DataSource = dataSource;
            _statusBox.ComboBox.WeakDelegate = dataSource;
            AddSubview(_statusBox);
            
            // Record tab shows the chat view and starts selected; Pending shows the pending view.
            SessionTabHeaderView recordHeader = new SessionTabHeaderView(Resources.StrRecord, new SessionChatView(_viewModel)){IsSelected = true};
            SessionTabHeaderView pendingHeader = new SessionTabHeaderView(Resources.StrPending, new SessionPendingView(_viewModel));
            _tabbedView = new SessionTabbedHeaderView();
            _tabbedView.AddTab(recordHeader);
            _tabbedView.AddTab(pendingHeader);
            AddSubview(_tabbedView);
            
            _chatResizer = new ResizingSeparatorView();
            _chatResizer.OnResize += ChatResized;
            AddSubview(_chatResizer);

            // Toolstrip, tables and separators span the full width; the tabbed view is placed
            // through ApplyHorizontalPaddingConstraint instead.
            ConstraintUtilities.ApplyEqualWidthConstraint(this, _toolstripContainer, this);
            _statusBox.LeftAnchor.ConstraintEqualToAnchor(LeftAnchor, 10).Active = true;
            // Status box has a 10-point left inset and is at least 200 wide. The right inset has
            // priority 750, so it gives way when the view is narrower than 10 + 200 + 10 = 220
            // points, and the box then overflows instead of shrinking.
            _statusBox.WidthAnchor.ConstraintGreaterThanOrEqualToConstant(200).Active = true;
            
            NSLayoutConstraint statusRightConstraint = _statusBox.RightAnchor.ConstraintEqualToAnchor(RightAnchor, -10);
            statusRightConstraint.Active = true;
            statusRightConstraint.Priority = 750;
            
            ConstraintUtilities.ApplyEqualWidthConstraint(this, _attendeeScrollView, this);
            ConstraintUtilities.ApplyEqualWidthConstraint(this, _documentResizer, this);
            ConstraintUtilities.ApplyEqualWidthConstraint(this, _documentScrollView, this);
            ConstraintUtilities.ApplyEqualWidthConstraint(this, _chatResizer, this);
            ConstraintUtilities.ApplyHorizontalPaddingConstraint(this, _tabbedView, 0, 1000);
            
            // Keys are the names the visual format string below refers to.
            var viewsDictionary = NSMutableDictionary.FromObjectsAndKeys(new NSObject[] {
                                                                                                _toolstripContainer,
                                                                                                _statusBox,
                                                                                                _attendeeScrollView,
                                                                                                _documentResizer,
                                                                                                _documentScrollView,
                                                                                                _chatResizer,
                                                                                                _tabbedView
                                                                                             },
                                                                         new[] {
                                                                                       new NSString("ToolStrip"),
                                                                                       new NSString("Status"),
                                                                                       new NSString("Attendees"),
                                                                                       new NSString("DocResizer"),
                                                                                       new NSString("Documents"),
                                                                                       new NSString("ChatResizer"),
                                                                                       new NSString("TabbedView")
                                                                                  });
            // Top to bottom: a 32-point toolstrip, a 32-point status row, attendees and documents
            // at least 20 points each with 2-point separators, and the tabbed view filling the
            // rest down to the bottom edge. The table heights are left free here and settled by
            // the priority layers added afterwards.
            NSLayoutConstraint[] verticalConstraints = NSLayoutConstraint.FromVisualFormat("V:|[ToolStrip(==32)][Status(==32)][Attendees(>=20)][DocResizer(==2)][Documents(>=20)][ChatResizer(==2)][TabbedView]|", NSLayoutFormatOptions.None, null, viewsDictionary);
            AddConstraints(verticalConstraints);
            
            // Each observer is filtered by outline, so expand and collapse events from either
            // table reach FrameChanged with that outline as the notification object.
            NSNotificationCenter.DefaultCenter.AddObserver(NSOutlineView.ItemDidCollapseNotification, FrameChanged, _attendeeOutlineView);
            NSNotificationCenter.DefaultCenter.AddObserver(NSOutlineView.ItemDidExpandNotification, FrameChanged, _attendeeOutlineView);

            NSNotificationCenter.DefaultCenter.AddObserver(NSOutlineView.ItemDidCollapseNotification, FrameChanged, _documentsOutlineView);
            NSNotificationCenter.DefaultCenter.AddObserver(NSOutlineView.ItemDidExpandNotification, FrameChanged, _documentsOutlineView);

            // Starting preferred heights are a quarter of the view. SetTablePreferedHeight swaps
            // them for content-based constants once the lists load.
            _preferedAttendeeHeight = NSLayoutConstraint.Create(_attendeeScrollView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, .25f, 0);
            _preferedAttendeeHeight.Priority = 1;
            AddConstraint(_preferedAttendeeHeight);
            
            _preferedDocHeight = NSLayoutConstraint.Create(_documentScrollView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, .25f, 0);
            _preferedDocHeight.Priority = 1;
            AddConstraint(_preferedDocHeight);
            
            SetupDefaultConstraints();
            
            DefaultColors.Singleton.ColorThemeChanged += OnColorThemeChanged;
            // Loads both collections and subscribes to them. This also makes _attendeesList and
            // _documentsList non-null before Dispose can run.
            ReloadAttendeesList();
            ReloadDocumentsList();
        }
        
        /// <summary>
        /// Raised by the view model; switches the application's current input interaction to
        /// "StudioFollow".
        /// </summary>
        private void OnFollowingStarted()
        {
            AApplicationBase.Core.InputManagerInterface.SetCurrentInteraction("StudioFollow");
        }
        
        /// <summary>
        /// Reverses the subscriptions made in the constructor and the Reload methods, disposes the
        /// section nodes and the tabbed view, and then runs the base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            DefaultColors.Singleton.ColorThemeChanged -= OnColorThemeChanged;
            _viewModel.PropertyChanged -= OnPropertyChanged;
            _viewModel.FollowingStarted -= OnFollowingStarted;

            _attendeesList.CollectionChanged -= OnAttendeesListChanged;
            _documentsList.CollectionChanged -= OnDocumentsListChanged;
            
            foreach(var section in _attendeeSections)
            {
                section.Dispose();
            }
            
            foreach(var section in _documentsSections)
            {
                section.Dispose();
            }
            
            _tabbedView.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Recolors this view, both outlines and both separators directly. The cells are told
        /// through their own OnColorThemeChanged, reached via the first section's children, which
        /// is the only section each table has.
        /// </summary>
        private void OnColorThemeChanged(object sender, EventArgs e)
        {
            BackgroundColor = DefaultColors.Singleton.DefaultUIBackground;
            _documentsOutlineView.BackgroundColor = DefaultColors.Singleton.DefaultUIBackground;
            _attendeeOutlineView.BackgroundColor = DefaultColors.Singleton.DefaultUIBackground;

            foreach (var child in _documentsSections[0].Children)
            {
                (child?.View as SessionDocumentCell)?.OnColorThemeChanged();
            }
            foreach (var child in _attendeeSections[0].Children)
            {
                (child?.View as SessionAttendeeCell)?.OnColorThemeChanged();
            }
            
            _chatResizer.BackgroundColor = DefaultColors.Singleton.DefaultControlOutline;
            _documentResizer.BackgroundColor = DefaultColors.Singleton.DefaultControlOutline;
        }
        
        #region Outline View

        /// <summary>
        /// Sets up an outline as a single-column, headerless list with no column resizing,
        /// reordering or multiple selection. It attaches a fresh data source and delegate over the
        /// shared sections and returns the enclosing scroll view, already added as a subview.
        /// Callers lay out that scroll view, not the outline.
        /// </summary>
        private NSScrollView CreateTable(NSOutlineView pOutline, List<OutlineNode> pSections)
        {
            // Lets the outline follow the scroll view's size through autoresizing, while the
            // scroll view itself uses constraints.
            pOutline.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

            pOutline.DataSource = new OutlineDataSource(pSections);
            pOutline.Delegate = new SessionOutlineDelegate(pSections, _viewModel);
            
            NSTableColumn column = new NSTableColumn("Column");
            pOutline.AddColumn(column);
            // The single column must also be the outline column so the header node can expand to
            // show its cells.
            pOutline.OutlineTableColumn = column;
            
            pOutline.HeaderView = null;
            pOutline.BackgroundColor = DefaultColors.Singleton.DefaultUIBackground;
            pOutline.AllowsColumnResizing = false;
            pOutline.AllowsColumnReordering = false;
            pOutline.AllowsMultipleSelection = false;
            // An indent of 1 point keeps the child cells nearly flush with their header.
            pOutline.IndentationPerLevel = 1;
            
            NSScrollView scrollView = new NSScrollView();
            scrollView.TranslatesAutoresizingMaskIntoConstraints = false;
            scrollView.BackgroundColor = DefaultColors.Singleton.DefaultUIBackground;
            scrollView.DocumentView = pOutline;
            AddSubview(scrollView);
            return scrollView;
        }

        /// <summary>
        /// Handles drags on the separator between attendees and documents. Example: on the first
        /// drag the position is seeded from the separator's frame Bottom, say 300. A translation of
        /// 12 then gives 300 - 12 = 288, and UpdateDocumentHeight pins the separator 288 points
        /// above this view's bottom.
        /// </summary>
        private void DocumentAttendeesResize(float pTranslation)
        {
            if(_documentResizerPosition == -1)
            {
                _documentResizerPosition = (float)_documentResizer.Frame.Bottom;
            }
            
            _documentResizerPosition += -pTranslation;
            UpdateDocumentHeight();
        }

        /// <summary>
        /// Replaces the separator's constraint instead of changing its constant. The new one gets
        /// priority 9, so the most recently dragged separator wins. The chat separator drops to 8
        /// and its position is reset, so its next drag reseeds from wherever layout actually put
        /// it.
        /// </summary>
        private void UpdateDocumentHeight()
        {
            if(_documentResizerConstraint != null)
            {
                RemoveConstraint(_documentResizerConstraint);
            }
            
            _documentResizerConstraint = NSLayoutConstraint.Create(_documentResizer, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, this, NSLayoutAttribute.Bottom, 1, -_documentResizerPosition);
            _documentResizerConstraint.Priority = 9;
            if(_chatResizerConstraint != null)
            {
                _chatResizerConstraint.Priority = 8;
                _chatResizerPosition = -1;
            }
            
            AddConstraint(_documentResizerConstraint);
        }
        
        /// <summary>
        /// Same drag logic as DocumentAttendeesResize, applied to the separator above the tabbed
        /// view.
        /// </summary>
        private void ChatResized(float pTranslation)
        {
            if(_chatResizerPosition == -1)
            {
                _chatResizerPosition = (float)_chatResizer.Frame.Bottom;
            }
            
            _chatResizerPosition += -pTranslation;
            UpdateChatHeight();
        }
        
        /// <summary>
        /// Mirror of UpdateDocumentHeight: the chat constraint takes priority 9, and the document
        /// constraint drops to 8 with its position reset.
        /// </summary>
        private void UpdateChatHeight()
        {
            if(_chatResizerConstraint != null)
            {
                RemoveConstraint(_chatResizerConstraint);
            }
            
            _chatResizerConstraint = NSLayoutConstraint.Create(_chatResizer, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, this, NSLayoutAttribute.Bottom, 1, -_chatResizerPosition);
            _chatResizerConstraint.Priority = 9;
            
            if(_documentResizerConstraint != null)
            {
                _documentResizerPosition = -1;
                _documentResizerConstraint.Priority = 8;
            }
            
            AddConstraint(_chatResizerConstraint);
        }
        
        /// <summary>
        /// Shared handler for expand and collapse on both outlines. A collapse removes separator
        /// and default constraints, leaving the content-based preferred height in charge. An expand
        /// restores them. In both cases the preferred heights are then recomputed with the changed
        /// outline as reference.
        /// </summary>
        private void FrameChanged(NSNotification pNotification)
        {
            // The object is the outline that raised the notification, guaranteed by the observer
            // filters set in the constructor.
            NSOutlineView outineView = pNotification.Object as NSOutlineView;

            if(pNotification.Name == NSOutlineView.ItemDidCollapseNotification)
            {
                RemoveResizerConstraints(outineView);
            }
            
            if(pNotification.Name == NSOutlineView.ItemDidExpandNotification)
            {
                AddResizerConstraints(outineView);
            }
            
            SetTablePreferedHeight(outineView);
        }

        /// <summary>
        /// Both tables default to a quarter of the view height at priority 2. This sits above the
        /// preferred heights (1) and below the separator constraints (8 and 9).
        /// </summary>
        private void SetupDefaultConstraints()
        {
            _defaultAttendeeHeight = NSLayoutConstraint.Create(_attendeeScrollView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, .25f, 0);
            _defaultAttendeeHeight.Priority = 2;
            AddConstraint(_defaultAttendeeHeight);

            _defaultDocHeight = NSLayoutConstraint.Create(_documentScrollView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, .25f, 0);
            _defaultDocHeight.Priority = 2;
            AddConstraint(_defaultDocHeight);
        }
        /// <summary>
        /// Collapsing either table removes the chat separator constraint. The document separator
        /// constraint is removed only when the attendee table collapses. Both default heights are
        /// removed in every case.
        /// </summary>
        private void RemoveResizerConstraints(NSOutlineView pOutlineView)
        {
            if(_chatResizerConstraint != null)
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
        /// Mirror of RemoveResizerConstraints, except that the chat separator constraint comes back
        /// only when the documents table expands. The default heights are added back on every
        /// expand.
        /// </summary>
        private void AddResizerConstraints(NSOutlineView pOutlineView)
        {
            if(_chatResizerConstraint != null && pOutlineView == _documentsOutlineView)
            {
                AddConstraint(_chatResizerConstraint);
            }
            if(_documentResizerConstraint != null && pOutlineView == _attendeeOutlineView)
            {
                AddConstraint(_documentResizerConstraint);
            }
            
            AddConstraint(_defaultDocHeight);
            AddConstraint(_defaultAttendeeHeight);
        }
        
        /// <summary>
        /// Replaces both preferred-height constraints with constants derived from row counts. When
        /// one outline triggered the change, the other table is pinned to its current scroll view
        /// height, so only the toggled table's preferred size moves. A null argument recomputes
        /// both tables from content.
        /// </summary>
        private void SetTablePreferedHeight(NSOutlineView pOutlineView)
        {
            RemoveConstraint(_preferedAttendeeHeight);
            RemoveConstraint(_preferedDocHeight);

            // RowCount includes one row per section header. Example with 1 section, 5 rows and 2
            // points of intercell spacing: (5 - 1) * (18 + 2) + 1 * (20 + 2) = 80 + 22 = 102.
            nfloat attendeeCellsHeight = (_attendeeOutlineView.RowCount - _attendeeSections.Count) * (ROW_HEIGHT + _attendeeOutlineView.IntercellSpacing.Height) + _attendeeSections.Count * (HEADER_HEIGHT + _attendeeOutlineView.IntercellSpacing.Height);
            if (pOutlineView == _documentsOutlineView)
            {
                attendeeCellsHeight = _attendeeOutlineView.EnclosingScrollView.Frame.Height;
            }
            // A multiplier of 0 against the outline's height makes this a plain constant height
            // for the scroll view.
            _preferedAttendeeHeight = NSLayoutConstraint.Create(_attendeeOutlineView.EnclosingScrollView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, _attendeeOutlineView, NSLayoutAttribute.Height, 0, attendeeCellsHeight);
            _preferedAttendeeHeight.Priority = 1;
            AddConstraint(_preferedAttendeeHeight);

            // Same estimate for the documents table, using its own row count and spacing.
            nfloat documentCellsHeight = (_documentsOutlineView.RowCount - _documentsSections.Count) * (ROW_HEIGHT + _documentsOutlineView.IntercellSpacing.Height) + _documentsSections.Count * (HEADER_HEIGHT + _documentsOutlineView.IntercellSpacing.Height);
            if (pOutlineView == _attendeeOutlineView)
            {
                documentCellsHeight = _documentsOutlineView.EnclosingScrollView.Frame.Height;
            }
            _preferedDocHeight = NSLayoutConstraint.Create(_documentsOutlineView.EnclosingScrollView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, _documentsOutlineView, NSLayoutAttribute.Height, 0, documentCellsHeight);
            _preferedDocHeight.Priority = 1;
            AddConstraint(_preferedDocHeight);
        }

        /// <summary>
        /// Creates fresh items on every call because Enabled is read from CanExecute when the item
        /// is built.
        /// </summary>
        private List<IMenuItem> GetTitleMenuItems()
        {
            return new List<IMenuItem>
            {
                new NativeMenuItem(Resources.StrSettings, (s, e) => _viewModel.LaunchSettingsCommand.Execute(s), _iconSettings.GetImage())
                {
                    Enabled = _viewModel.LaunchSettingsCommand.CanExecute(null)
                }
            };
        }
        
        private void BuildToolStrips()
        {
            _toolstripContainer = new NSView {TranslatesAutoresizingMaskIntoConstraints = false};
            AddSubview(_toolstripContainer);
            _primaryToolstrip = new ToolStripView(32);
            _secondaryToolstrip = new ToolStripView(32);
            _toolstripContainer.AddSubview(_primaryToolstrip);
            _toolstripContainer.AddSubview(_secondaryToolstrip);

            _primaryToolstrip.TranslatesAutoresizingMaskIntoConstraints = false;
            _primaryToolstrip.LeftAnchor.ConstraintEqualToAnchor(_toolstripContainer.LeftAnchor).Active = true;
            _primaryToolstrip.HeightAnchor.ConstraintEqualToAnchor(_toolstripContainer.HeightAnchor).Active = true;

            _secondaryToolstrip.TranslatesAutoresizingMaskIntoConstraints = false;
            _secondaryToolstrip.RightAnchor.ConstraintEqualToAnchor(_toolstripContainer.RightAnchor).Active = true;
            _secondaryToolstrip.HeightAnchor.ConstraintEqualToAnchor(_toolstripContainer.HeightAnchor).Active = true;

            // The drop-down's visible text is the session title, which OnPropertyChanged keeps
            // current; the other arguments are empty or null.
            _sessionTitleDropDown = new ToolStripButtonDropDown(string.Empty, string.Empty, CGRect.Empty, null, null, _viewModel.SessionTitle, Fonts.DefaultBBFont);
            _sessionTitleDropDown.OnBeforeDropDown += (sender, e) =>
            {
                // Have to clear the items and recreate them or else they won't update.
                _sessionTitleDropDown.RemoveAllItems();
                foreach (var item in GetTitleMenuItems())
                {
                    _sessionTitleDropDown.AddMenuItem(item);
                }
            };

            // Initial population. OnBeforeDropDown replaces these items before each opening.
            foreach (var item in GetTitleMenuItems())
            {
                _sessionTitleDropDown.AddMenuItem(item);
            }

            // Both buttons are 32 by 32, set DisableClickPassthrough, and call LeaveSession or
            // FinalizeSession on click.
            _buttonLeave = new ToolStripButton(_iconLeave, Resources.StrLeaveSession, new CGRect(0, 0, 32, 32), LeaveSession)
            {
                DisableClickPassthrough = true
            };
            // Enabled is read here from the finish command's CanExecute, and becomes false if the
            // view model or command is null.
            _buttonFinishSession = new ToolStripButton(_iconFinalize, Resources.StrFinalizeSession, new CGRect(0, 0, 32, 32), FinalizeSession)
            {
                Enabled = _viewModel?.FinishSessionCommand?.CanExecute(null) ?? false,
                DisableClickPassthrough = true
            };
            _primaryToolstrip.Add(_sessionTitleDropDown);
            _secondaryToolstrip.Add(_buttonLeave);
            _secondaryToolstrip.Add(_buttonFinishSession);
            // The secondary strip is fixed to the width its buttons need, and the primary strip
            // stretches from the container's left edge up to it, giving the title drop-down all
            // the remaining width.
            _secondaryToolstrip.WidthAnchor.ConstraintEqualToConstant(_secondaryToolstrip.WidthForButtons()).Active = true;
            _primaryToolstrip.RightAnchor.ConstraintEqualToAnchor(_secondaryToolstrip.LeftAnchor).Active = true;
        }

        #endregion

        /// <summary>
        /// Moves the work onto the main thread, whichever thread raised the change, because every
        /// case touches AppKit views.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                switch (e.PropertyName)
                {
                    // A replaced list instance needs a fresh subscription, so these cases go
                    // through the Reload methods instead of only rebuilding cells.
                    case nameof(StudioSessionViewModel.SessionAttendeesList):
                        ReloadAttendeesList();
                        break;
                    case nameof(StudioSessionViewModel.SessionDocumentList):
                        ReloadDocumentsList();
                        break;
                    case nameof(StudioSessionViewModel.SessionTitle):
                        // Updates the title text on the toolstrip drop-down.
                        _sessionTitleDropDown.Title = _viewModel.SessionTitle;
                        break;
                    case nameof(StudioSessionViewModel.AvailableStatuses):
                        // The combo box pulls its items from StatusDataSource, so reloading is
                        // enough to show the new list.
                        _statusBox.ComboBox.ReloadData();
                        break;
                    case nameof(StudioSessionViewModel.SelectedStatus):
                        _statusBox.ComboBox.StringValue = _viewModel.SelectedStatus;
                        break;
                    case nameof(StudioSessionViewModel.ChatBackgroundColor):
                        // A non-transparent color requests the user's attention with an
                        // informational request. A transparent one replaces the background just
                        // set with MUTED_BLACK.
                        _tabbedView.BackgroundColor = NSColor.FromCGColor(_viewModel.ChatBackgroundColor.ToCGColor());

                        if(_viewModel.ChatBackgroundColor != BBColor.Transparent)
                        {
                            NSApplication.SharedApplication.RequestUserAttention(NSRequestUserAttentionType.InformationalRequest);
                        }
                        else
                        {
                            _tabbedView.BackgroundColor = Constants.MUTED_BLACK;
                        }
                        break;
                }
            });
        }

        #region Actions

        /// <summary>
        /// Sends the button a mouse-exited event, then starts the async leave command and discards
        /// its task.
        /// </summary>
        private void LeaveSession(object sender, EventArgs e)
        {
            _buttonLeave.MouseExited(new NSEvent());
            _ = _viewModel.LeaveSessionCommand.ExecuteAsync();
        }
        
        /// <summary>
        /// Same mouse-exited step, then runs the finish command synchronously with a null
        /// parameter.
        /// </summary>
        private void FinalizeSession(object sender, EventArgs e)
        {
            _buttonFinishSession.MouseExited(new NSEvent());
            _viewModel.FinishSessionCommand.Execute(null);
        }
        
        #endregion

        #region Attendee/Document Lists

        /// <summary>
        /// Every collection change, whatever its action, goes through the same count-based update.
        /// </summary>
        private void OnAttendeesListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateAttendeeCells();
        }
        
        private void OnDocumentsListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateDocumentCells();
        }

        /// <summary>
        /// Unsubscribes the previous collection before taking the view model's current one, so an
        /// old list no longer calls back into this view.
        /// </summary>
        private void ReloadAttendeesList()
        {
            if(_attendeesList != null)
            {
                _attendeesList.CollectionChanged -= OnAttendeesListChanged;
            }

            _attendeesList = _viewModel.SessionAttendeesList;
            _attendeesList.CollectionChanged += OnAttendeesListChanged;
            UpdateAttendeeCells();
        }
        
        private void ReloadDocumentsList()
        {
            if(_documentsList != null)
            {
                _documentsList.CollectionChanged -= OnDocumentsListChanged;
            }

            _documentsList = _viewModel.SessionDocumentList;
            _documentsList.CollectionChanged += OnDocumentsListChanged;
            UpdateDocumentCells();
        }
        
        /// <summary>
        /// Rebuilds when the counts differ and otherwise updates the existing cells by position.
        /// Example: 3 cells and 3 attendees after an attendee changes means each cell is updated in
        /// place with no reload. 3 cells and 4 attendees means the old cells are unhooked, four new
        /// ones are created, and the outline reloads, which also recomputes the preferred heights.
        /// </summary>
        private void UpdateAttendeeCells()
        {
            if(_attendeeSections[0].Children.Count != _viewModel.SessionAttendeesList.Count)
            {
                // Old cells are unhooked before they are dropped so they stop reacting to their
                // attendee's events.
                foreach (OutlineNode child in _attendeeSections[0].Children)
                {
                    (child.View as SessionAttendeeCell).UnhookEvents();
                }
                _attendeeSections[0].Children.Clear();
                foreach (StudioSessionAttendee attendee in _viewModel.SessionAttendeesList)
                {
                    var node = new OutlineNode(new SessionAttendeeCell(attendee, _viewModel));
                    _attendeeSections[0].Children.Add(node);
                }

                RefreshAttendeesView();
            }
            else
            {
                // In-place path: cell i receives attendee i, so it relies on the list order
                // matching the order the cells were built in.
                int index = 0;
                foreach (OutlineNode child in _attendeeSections[0].Children)
                {
                    (child.View as SessionAttendeeCell).UpdateAttendee(_viewModel.SessionAttendeesList[index]);
                    index++;
                }
            }
        }

        /// <summary>
        /// Document cells are always rebuilt from scratch, whatever the count: old cells are
        /// unhooked, new ones created, and the outline reloaded.
        /// </summary>
        private void UpdateDocumentCells()
        {
            foreach (OutlineNode child in _documentsSections[0].Children)
            {
                (child.View as SessionDocumentCell).UnhookEvents();
            }
            _documentsSections[0].Children.Clear();
            foreach (StudioSessionDocument document in _viewModel.SessionDocumentList)
            {
                var node = new OutlineNode(new SessionDocumentCell(document, _viewModel));
                _documentsSections[0].Children.Add(node);
            }

            RefreshDocumentsView();
        }

        /// <summary>
        /// Reloads the outline, expands every item (null stands for the root and true recurses) so
        /// the header shows its cells, then recomputes both preferred heights from content.
        /// </summary>
        private void RefreshAttendeesView()
        {
            _attendeeOutlineView.ReloadData();
            _attendeeOutlineView.ExpandItem(null, true);
            SetTablePreferedHeight(null);
        }

        /// <summary>
        /// Same refresh sequence for the documents table.
        /// </summary>
        private void RefreshDocumentsView()
        {
            _documentsOutlineView.ReloadData();
            _documentsOutlineView.ExpandItem(null, true);
            SetTablePreferedHeight(null);
        }

        #endregion
        
        #region Helper Classes

        /// <summary>
        /// Supplies the prebuilt views, row views and row heights for both tables and turns
        /// attendee selection into a command.
        /// </summary>
        private class SessionOutlineDelegate : NSOutlineViewDelegate
        {
            private readonly IThemedIcon _rowImage;
            private readonly IThemedIcon _alternativeImage;
            private List<OutlineNode> _sections;
            private StudioSessionViewModel _viewModel;

            public SessionOutlineDelegate (List<OutlineNode> pSections, StudioSessionViewModel pViewModel)
            {
                // Chevron icons handed to every row view; one for the right-pointing state, the
                // other pointing down.
                _rowImage = new ThemedIcon(ResourcesMac.IconChevronRight_Dark, ResourcesMac.IconChevronRight_Light, null);
                _alternativeImage = new ThemedIcon(ResourcesMac.IconChevronDown_Dark, ResourcesMac.IconChevronDown_Light, null);
                _sections = pSections;
                _viewModel = pViewModel;
            }
            /// <summary>
            /// Every item is an OutlineNode whose view was created up front, so no view reuse
            /// happens here.
            /// </summary>
            public override NSView GetView (NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                return (item as OutlineNode).View;
            }

            /// <summary>
            /// Attendee rows act like buttons. Selecting one runs AttendeeSelectedCommand and
            /// clears the selection at once, so the same row can be chosen again. A selected row
            /// whose view is not an attendee cell, such as the header, triggers nothing.
            /// </summary>
            public override void SelectionDidChange(NSNotification notification)
            {
                var outlineView = notification.Object as NSOutlineView;
                if(outlineView.SelectedRow != -1)
                {
                    // makeIfNecessary is false, so only a view already loaded for that row is
                    // returned.
                    if(outlineView.GetView(0, outlineView.SelectedRow, false) is SessionAttendeeCell row)
                    {
                        StudioSessionAttendee attendee = row.Attendee;
                        _viewModel.AttendeeSelectedCommand.Execute(attendee);
                        outlineView.DeselectAll(outlineView);
                    }
                }
            }

            /// <summary>
            /// Nodes with children, which are the section headers, get EmptySelectionRowView, and
            /// leaf cells get RowView. A header with no children therefore counts as a leaf here.
            /// </summary>
            public override NSTableRowView RowViewForItem(NSOutlineView outlineView, NSObject item)
            {
                if((item as OutlineNode).Children.Count > 0)
                {
                    return new EmptySelectionRowView(_rowImage, _alternativeImage);
                }

                return new RowView(_rowImage, _alternativeImage);
            }

            /// <summary>
            /// The header check uses the view type, not the child count, so an empty header still
            /// gets HEADER_HEIGHT. These values must match the arithmetic in
            /// SetTablePreferedHeight.
            /// </summary>
            public override nfloat GetRowHeight(NSOutlineView outlineView, NSObject item)
            {
                OutlineNode outlineNode = item as OutlineNode;
                if(outlineNode.View is DocumentHeaderView || outlineNode.View is AttendeeHeaderView)
                {
                    return (nfloat)HEADER_HEIGHT;
                }

                return (nfloat) ROW_HEIGHT;
            }
        }

        /// <summary>
        /// Supplies AvailableStatuses to the combo box and writes choices back to SelectedStatus.
        /// The same instance is registered as DataSource and WeakDelegate.
        /// </summary>
        private class StatusDataSource : NSComboBoxDataSource, INSComboBoxDelegate
        {
            private readonly StudioSessionViewModel _viewModel;

            public StatusDataSource(StudioSessionViewModel pViewModel)
            {
                _viewModel = pViewModel;
            }
            
            /// <summary>
            /// Reads the view model's list on every call, so ReloadData shows a replaced list.
            /// </summary>
            public override nint ItemCount(NSComboBox comboBox)
            {
                return _viewModel.AvailableStatuses.Count;
            }

            public override NSObject ObjectValueForItem(NSComboBox comboBox, nint index)
            {
                return new NSString(_viewModel.AvailableStatuses[(int) index]);
            }

            /// <summary>
            /// Export binds the Objective-C delegate selector to this method. ElementAtOrDefault
            /// yields null for an index of -1 or one past the end, and the ?? turns that into an
            /// empty status. Any in-progress text editing is then ended.
            /// </summary>
            [Export("comboBoxSelectionDidChange:")]
            public void SelectionDidChange(NSNotification pNotification)
            {
                if (!(pNotification.Object is NSComboBox combobox))
                {
                    return;
                }
                
                _viewModel.SelectedStatus = _viewModel.AvailableStatuses?.ElementAtOrDefault((int) combobox.SelectedIndex) ?? string.Empty;
                combobox.AbortEditing();
            }

            /// <summary>
            /// Typed text becomes SelectedStatus when editing ends, whether or not it matches a
            /// listed status.
            /// </summary>
            [Export("controlTextDidEndEditing:")]
            public void EditingEnded(NSNotification notification)
            {
                if (!(notification.Object is NSComboBox combobox))
                {
                    return;
                }

                _viewModel.SelectedStatus = combobox.StringValue;
            }
        }

        /// <summary>
        /// Document table that opens a document on click and shows a per-document context menu. It
        /// holds the view model through a WeakReference, so each handler first checks that the
        /// target is still alive and otherwise does nothing or returns no menu.
        /// </summary>
        private class SessionDocumentView : NSOutlineView
        {
            private readonly WeakReference<StudioSessionViewModel> _viewModel;
            
            private readonly ThemedIcon _iconUpdateServerCopy = new ThemedIcon(ResourcesMac.UpdateServerCopyIconDark, ResourcesMac.UpdateServerCopyIconLight, null);
            private readonly IThemedIcon _iconDelete = new VectorThemedIcon("Resources/Misc/delete_close_cancel<theme>.svg");

            public SessionDocumentView(StudioSessionViewModel pViewModel, SessionView pSessionView)
            {
                _viewModel = new WeakReference<StudioSessionViewModel>(pViewModel);
                
                // The click action is the ClickAction method exported below under this selector.
                Action = new Selector("ClickAction");
            }
            
            [Export("ClickAction")]
            void ClickAction()
            {
                if(!_viewModel.TryGetTarget(out StudioSessionViewModel target))
                {
                    return;
                }

                // ClickedRow is the row under the mouse. If it maps to no OutlineNode, the method
                // returns without deselecting.
                int selectedRowIndex = (int)ClickedRow;
                if(!(ItemAtRow(selectedRowIndex) is OutlineNode node))
                {
                    return;
                }

                // Only document cells open something. A click on the header skips the command but
                // still clears the selection.
                if(node.View is SessionDocumentCell document)
                {
                    StudioSessionDocument sessionDocument = document.Document;
                    target.OpenSessionDocumentCommand.Execute(sessionDocument);
                }
                
                this.DeselectAll(this);
            }
            
            /// <summary>
            /// Right-clicking a document row selects that row and returns a custom menu. Anywhere
            /// else falls back to the default menu.
            /// </summary>
            public override NSMenu MenuForEvent(NSEvent theEvent)
            {
                // A null view means LocationInWindow is converted from window coordinates into
                // this outline's coordinates before the row hit-test.
                CGPoint pointInWindow = ConvertPointFromView(theEvent.LocationInWindow, null);
                nint rowIndex = GetRow(pointInWindow);
                if(ItemAtRow(rowIndex) is OutlineNode node && node.View is SessionDocumentCell cell)
                {
                    SelectRow(rowIndex, false);
                    return GetContextMenu(cell);
                }

                return base.MenuForEvent(theEvent);
            }

            /// <summary>
            /// Each item is added only when its command can execute for this document, so the menu
            /// offers just the allowed actions. Both commands run asynchronously and their tasks
            /// are discarded.
            /// </summary>
            private NSMenu GetContextMenu(SessionDocumentCell pDocumentCell)
            {
                if(!_viewModel.TryGetTarget(out StudioSessionViewModel viewModel))
                {
                    return null;
                }

                IMenuWindow sender = Redline.Factory.GetContextMenu();
                IMenuItem menu = null;

                if(viewModel.CheckinFromSessionCommand.CanExecute(pDocumentCell.Document))
                {
                    menu = new NativeMenuItem(Resources.StrUpdateProjectCopy, _iconUpdateServerCopy.GetImagePath(), (s, e) =>
                    {
                        _ = viewModel.CheckinFromSessionCommand.ExecuteAsync(pDocumentCell.Document);
                    });
                    
                    sender.BBMenu.AddMenuItem(menu);
                }

                if(viewModel.DeleteDocumentCommand.CanExecute(pDocumentCell.Document))
                {
                    menu = new NativeMenuItem(Resources.StrDelete, (s, e) =>
                    {
                        _ = viewModel.DeleteDocumentCommand.ExecuteAsync(pDocumentCell.Document);
                    }, _iconDelete.GetImage());
                    
                    sender.BBMenu.AddMenuItem(menu);
                }

                // Hands AppKit the NSMenu held by the factory's NativeMenu.
                return (sender.BBMenu as NativeMenu).Menu;
            }
        }
        
        #endregion
    }
}
