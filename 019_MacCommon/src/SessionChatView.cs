/*
 * Shows a session's chat history as a flat, filterable outline list above a message field, a
 * report button and a filter drop-down, all driven by a StudioSessionViewModel. Every chat in the
 * view model's ChatList becomes one OutlineNode holding a SessionChatCell; all nodes go into
 * _allSections, and those passing the five filter flags also go into _filteredSections, the list
 * handed to the outline's data source. A new ChatList triggers a full rebuild, while Add events on
 * the current list append rows in place. Filter toggles rebuild only the visible list from the
 * existing nodes. Typed text flows both ways with the view model's ChatMessage, and outline frame
 * changes are debounced through a timer before the outline reloads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using AppKit;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using Mirilix.Framework.Menu;
using Mirilix.Framework.Util;
using ElriLio.PDF.Adapter;
using ElriLio.UIControls;
using Mirilix.Studio.Client.SDK.Sessions;
using SelleTro.Logging;
using CoreGraphics;
using Foundation;
using Mac.Common.ToolStrip;
using ObjCRuntime;
using PlatformCommon;

namespace Mac.Common
{
    /// <summary>
    /// Control to view chat in a session
    /// </summary>
    public class SessionChatView : BBViewLayerBacked
    {
        // Controls
        private readonly NSOutlineView _outline;
        /// <summary>
        /// One node per chat, in ChatList order, whether or not it is currently shown; the
        /// incremental path relies on its count matching how many chats were already processed.
        /// </summary>
        private readonly List<OutlineNode> _allSections;
        /// <summary>
        /// The subset of _allSections that passes the filters, in the same order; this is the list
        /// the outline's data source is built on, so it is what the outline draws.
        /// </summary>
        private readonly List<OutlineNode> _filteredSections;
        /// <summary>
        /// Debounces outline reloads after frame changes: each change restarts it, and the reload
        /// runs only after 100 ms with no further change.
        /// </summary>
        private readonly System.Timers.Timer _reloadTimer;

        private readonly StudioSessionViewModel _viewModel;
        private readonly BBStyledTextField _chatField;
        private readonly ToolStripButton _reportButton;
        private readonly ToolStripButtonDropDown _filterButton;
        private NativeMenuItem _filterChatMenuItem;
        private NativeMenuItem _filterMarkupMenuItem;
        private NativeMenuItem _filterDocumentMenuItem;
        private NativeMenuItem _filterAttendeeMenuItem;
        private NativeMenuItem _filterAlertMenuItem;
        
        // Filter flags
        private bool _showChat;
        private bool _showMarkup;
        private bool _showDocument;
        private bool _showAttendee;
        private bool _showAlert;

        /// <summary>
        /// The chat collection currently subscribed to, kept so its CollectionChanged handler can
        /// be removed when the view model supplies a different list.
        /// </summary>
        private ObservableCollection<StudioSessionChat> _oldChatList;
        /// <summary>
        /// Icons keyed by ChatType name, plus the extra keys "Status", "MultipleMarkups", "Group"
        /// and "Cloud9", which Cloud9 chats reach through their IconType string; "undefined" is the
        /// fallback for any key not found.
        /// </summary>
        private readonly Dictionary<string, ThemedIcon> _chatIcons = new Dictionary<string, ThemedIcon>
        {
            { "undefined", new ThemedIcon(Mirilix.MacCommon.Properties.ResourcesMac.EditDeleteDark, Mirilix.MacCommon.Properties.ResourcesMac.EditDeleteLight) },
            { nameof(ChatType.Notification), new ThemedIcon(Mirilix.MacCommon.Properties.ResourcesMac.IconStudioNotification_Dark, Mirilix.MacCommon.Properties.ResourcesMac.IconStudioNotification_Light) },
            { nameof(ChatType.Attendee), new ThemedIcon(Mirilix.MacCommon.Properties.ResourcesMac.IconStudioAttendee_Dark, Mirilix.MacCommon.Properties.ResourcesMac.IconStudioAttendee_Light) },
            { nameof(ChatType.ChatMessage), new ThemedIcon(Mirilix.MacCommon.Properties.ResourcesMac.IconStudioChat_Dark, Mirilix.MacCommon.Properties.ResourcesMac.IconStudioChat_Light) },
            { nameof(ChatType.Document), new ThemedIcon(Mirilix.MacCommon.Properties.ResourcesMac.IconPDFFile_Dark, Mirilix.MacCommon.Properties.ResourcesMac.IconPDFFile_Light) }, 
            { nameof(ChatType.Session), new ThemedIcon(Mirilix.MacCommon.Properties.ResourcesMac.EditDeleteDark, Mirilix.MacCommon.Properties.ResourcesMac.EditDeleteLight) }, 
            { nameof(ChatType.Markup), new ThemedIcon(Mirilix.MacCommon.Properties.ResourcesMac.IconStudioSession_Dark, Mirilix.MacCommon.Properties.ResourcesMac.IconStudioSession_Light) },
            { "Status", new ThemedIcon(Mirilix.MacCommon.Properties.ResourcesMac.MarkupListStatusIconDark, Mirilix.MacCommon.Properties.ResourcesMac.MarkupListStatusIconLight) },
            { "MultipleMarkups", new ThemedIcon(Mirilix.MacCommon.Properties.ResourcesMac.IconStudioChatMultipleMarkups_Dark, Mirilix.MacCommon.Properties.ResourcesMac.IconStudioChatMultipleMarkups_Light) },
            { "Group", new ThemedIcon(Mirilix.MacCommon.Properties.ResourcesMac.EditDeleteDark, Mirilix.MacCommon.Properties.ResourcesMac.EditDeleteLight) },
            { "Cloud9", new ThemedIcon(Mirilix.MacCommon.Properties.ResourcesMac.IconCloud_Dark, Mirilix.MacCommon.Properties.ResourcesMac.IconCloud_Light) }
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionChatView"/> class
        /// </summary>
        /// <param name="pViewModel">The view model which the control uses to display</param>
        public SessionChatView(StudioSessionViewModel pViewModel)
        {
            _viewModel = pViewModel;
            // Subscribes before the first build, so later changes to ChatList, ChatMessage or
            // Session are picked up.
            _viewModel.PropertyChanged += OnPropertyChanged;
            BackgroundColor = DefaultColors.Singleton.DefaultUIBackground;
            DefaultColors.Singleton.ColorThemeChanged += OnColorThemeChanged;
            TranslatesAutoresizingMaskIntoConstraints = false;
            _allSections = new List<OutlineNode>();
            _filteredSections = new List<OutlineNode>();
            // Every category starts visible, so the first build puts every chat node into both
            // lists.
            _showChat = true;
            _showMarkup = true;
            _showDocument = true;
            _showAttendee = true;
            _showAlert = true;

            _outline = new NSOutlineView
            {
                AllowsColumnResizing = false,
                AllowsColumnReordering = false,
                AllowsMultipleSelection = false,
                AutoresizingMask = NSViewResizingMask.HeightSizable |
                      NSViewResizingMask.WidthSizable,
                DataSource = new OutlineDataSource(_filteredSections),
                Delegate = new ChatOutlineDelegate(),
                HeaderView = null,
                BackgroundColor = DefaultColors.Singleton.DefaultUIBackground,
                Action = new Selector("RecordItemClicked:"),
                Target = this
            };
            var column = new NSTableColumn("Column");
            _outline.AddColumn(column);
            _outline.OutlineTableColumn = column;
            var outlineScroll = new NSScrollView
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                DocumentView = _outline,
                BackgroundColor = DefaultColors.Singleton.DefaultUIBackground
            };
            AddSubview(outlineScroll);

            _chatField = new BBStyledTextField
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                Action = new Selector("Chat"),
                Target = this
            };
            _chatField.Changed += OnChatFieldChanged;
            _chatField.Cell.Wraps = false;
            _chatField.Cell.Scrollable = true;
            // With this off, the Chat action fires on Return only, not when the field merely loses
            // focus, so leaving the field does not send a message.
            _chatField.Cell.SetSendsActionOnEndEditing(false);
            AddSubview(_chatField);

            var downArrowImage = new ThemedIcon(Mirilix.MacCommon.Properties.ResourcesMac.IconMarkupsList_Dark, Mirilix.MacCommon.Properties.ResourcesMac.IconMarkupsList_Light);

            // The button is square, sized to the text field's fitting height so it lines up with
            // the field in the bottom row.
            _reportButton = new ToolStripButton(
                downArrowImage,
                 Resources.StrReport,
                new CGRect(0, 0, _chatField.FittingSize.Height, _chatField.FittingSize.Height),
                ExecuteSessionReportCommand);
            _reportButton.TranslatesAutoresizingMaskIntoConstraints = false;
            // Initial enabled state is read once here; afterwards
            // OnSessionReportCommandCanExecuteChanged keeps it in step with the command.
            if (!pViewModel.SessionReportCommand.CanExecute(null))
            {
                _reportButton.Enabled = false;
            }

            pViewModel.SessionReportCommand.CanExecuteChanged += OnSessionReportCommandCanExecuteChanged;
            AddSubview(_reportButton);

            var filterImage = new ThemedIcon(Mirilix.MacCommon.Properties.ResourcesMac.MarkupListFilterDark, Mirilix.MacCommon.Properties.ResourcesMac.MarkupListFilterLight);
            _filterButton = new ToolStripButtonDropDown(
                                filterImage,
                                Resources.StrFilter,
                                new CGRect(0, 0, _chatField.FittingSize.Height, _chatField.FittingSize.Height));
            _filterButton.TranslatesAutoresizingMaskIntoConstraints = false;
            _filterButton.DrawArrow = false;
            // The menu items are created lazily, on the first drop-down, by this handler.
            _filterButton.OnBeforeDropDown += OnBeforeDropDownFilterSortButton;
            AddSubview(_filterButton);

            // The scroll view spans the full width at the top; its bottom is fixed only by the row
            // below.
            AddConstraint(NSLayoutConstraint.Create(outlineScroll, NSLayoutAttribute.Top, NSLayoutRelation.Equal, this, NSLayoutAttribute.Top, 1.0f, 0f));
            AddConstraint(NSLayoutConstraint.Create(outlineScroll, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1.0f, 0f));
            AddConstraint(NSLayoutConstraint.Create(outlineScroll, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this, NSLayoutAttribute.Right, 1.0f, 0f));
            AddConstraint(NSLayoutConstraint.Create(outlineScroll, NSLayoutAttribute.Width, NSLayoutRelation.Equal, this, NSLayoutAttribute.Width, 1.0f, 0f));

            AddConstraint(NSLayoutConstraint.Create(_chatField, NSLayoutAttribute.Top, NSLayoutRelation.Equal, outlineScroll, NSLayoutAttribute.Bottom, 1.0f, 0f));
            AddConstraint(NSLayoutConstraint.Create(_chatField, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1.0f, 0f));
            AddConstraint(NSLayoutConstraint.Create(_chatField, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, this, NSLayoutAttribute.Bottom, 1.0f, 0f));
            // The field takes the full width minus two button widths; for example with a fitting
            // height of 22 and a view 400 wide, the field is 356 wide, leaving 22 each for the
            // report and filter buttons.
            AddConstraint(NSLayoutConstraint.Create(_chatField, NSLayoutAttribute.Width, NSLayoutRelation.Equal, this, NSLayoutAttribute.Width, 1.0f, -2 * _chatField.FittingSize.Height));

            AddConstraint(NSLayoutConstraint.Create(_reportButton, NSLayoutAttribute.Top, NSLayoutRelation.Equal, outlineScroll, NSLayoutAttribute.Bottom, 1.0f, 0f));
            // Bottom row order left to right is chat field, report button, filter button, with the
            // filter button pinned to the right edge.
            AddConstraint(NSLayoutConstraint.Create(_reportButton, NSLayoutAttribute.Left, NSLayoutRelation.Equal, _chatField, NSLayoutAttribute.Right, 1.0f, 0f));
            AddConstraint(NSLayoutConstraint.Create(_reportButton, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, this, NSLayoutAttribute.Bottom, 1.0f, 0f));
            AddConstraint(NSLayoutConstraint.Create(_reportButton, NSLayoutAttribute.Width, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1.0f, _chatField.FittingSize.Height));
            AddConstraint(NSLayoutConstraint.Create(_reportButton, NSLayoutAttribute.Height, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1.0f, _chatField.FittingSize.Height));

            AddConstraint(NSLayoutConstraint.Create(_filterButton, NSLayoutAttribute.Top, NSLayoutRelation.Equal, outlineScroll, NSLayoutAttribute.Bottom, 1.0f, 0f));
            AddConstraint(NSLayoutConstraint.Create(_filterButton, NSLayoutAttribute.Left, NSLayoutRelation.Equal, _reportButton, NSLayoutAttribute.Right, 1.0f, 0f));
            AddConstraint(NSLayoutConstraint.Create(_filterButton, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this, NSLayoutAttribute.Right, 1.0f, 0f));
            AddConstraint(NSLayoutConstraint.Create(_filterButton, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, this, NSLayoutAttribute.Bottom, 1.0f, 0f));

            AddConstraint(NSLayoutConstraint.Create(_reportButton, NSLayoutAttribute.Width, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1.0f, _chatField.FittingSize.Height));
            AddConstraint(NSLayoutConstraint.Create(_filterButton, NSLayoutAttribute.Height, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1.0f, _chatField.FittingSize.Height));

            // Outline frame changes, such as width changes that re-wrap text, feed the debounce
            // timer instead of reloading straight away.
            NSNotificationCenter.DefaultCenter.AddObserver(FrameChangedNotification, FrameChanged, _outline);
            _reloadTimer = new System.Timers.Timer();
            _reloadTimer.Elapsed += HandleElapsed;
            // Interval is in milliseconds.
            _reloadTimer.Interval = 100;
            // Subscribes to the current ChatList and builds both node lists and the outline for
            // the first time.
            ReloadChatList();
        }

        private void OnSessionReportCommandCanExecuteChanged(object sender, EventArgs e)
        {
            // Re-queries the command rather than trusting the event, so the button always reflects
            // CanExecute at the moment of the event.
            _reportButton.Enabled = _viewModel.SessionReportCommand.CanExecute(null);
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // Removes every subscription made in the constructor and in ReloadChatList so the view
            // model, the chat list and the shared colour singleton stop calling into this view.
            _viewModel.PropertyChanged -= OnPropertyChanged;
            _viewModel.SessionReportCommand.CanExecuteChanged -= OnSessionReportCommandCanExecuteChanged;
            _oldChatList.CollectionChanged -= OnChatListCollectionChanged;
            DefaultColors.Singleton.ColorThemeChanged -= OnColorThemeChanged;
            
            base.Dispose(disposing);
        }

        private void ExecuteSessionReportCommand(object sender, EventArgs e)
        {
            _viewModel.SessionReportCommand.Execute(null);
        }

        private void OnBeforeDropDownFilterSortButton(object sender, EventArgs e)
        {
            // An empty item list marks the first drop-down; the five items are created and added
            // once and reused afterwards.
            if (!_filterButton.SubItems.Any())
            {
                _filterChatMenuItem = new NativeMenuItem(Resources.StrChat, new ThemedIcon(Mirilix.MacCommon.Properties.ResourcesMac.IconStudioChat_Dark, Mirilix.MacCommon.Properties.ResourcesMac.IconStudioChat_Light).GetImagePath(), (o, args) => ToggleChatFilter());
                _filterMarkupMenuItem = new NativeMenuItem(Resources.StrMarkup, new ThemedIcon(Mirilix.MacCommon.Properties.ResourcesMac.IconMarkupsList_Dark, Mirilix.MacCommon.Properties.ResourcesMac.IconMarkupsList_Light).GetImagePath(), (o, args) => ToggleMarkupFilter());
                _filterDocumentMenuItem = new NativeMenuItem(Resources.StrDocument, new ThemedIcon(Mirilix.MacCommon.Properties.ResourcesMac.IconPDFFile_Dark, Mirilix.MacCommon.Properties.ResourcesMac.IconPDFFile_Light).GetImagePath(), (o, args) => ToggleDocumentFilter());
                _filterAttendeeMenuItem = new NativeMenuItem(Resources.StrAttendee, new ThemedIcon(Mirilix.MacCommon.Properties.ResourcesMac.IconStudioAttendee_Dark, Mirilix.MacCommon.Properties.ResourcesMac.IconStudioAttendee_Light).GetImagePath(), (o, args) => ToggleAttendeeFilter());
                _filterAlertMenuItem = new NativeMenuItem(Resources.StrAlert, new ThemedIcon(Mirilix.MacCommon.Properties.ResourcesMac.IconStudioNotification_Dark, Mirilix.MacCommon.Properties.ResourcesMac.IconStudioNotification_Light).GetImagePath(), (o, args) => ToggleAlertFilter());

                _filterButton.AddMenuItem(_filterChatMenuItem);
                _filterButton.AddMenuItem(_filterMarkupMenuItem);
                _filterButton.AddMenuItem(_filterDocumentMenuItem);
                _filterButton.AddMenuItem(_filterAttendeeMenuItem);
                _filterButton.AddMenuItem(_filterAlertMenuItem);
            }

            // Runs on every drop-down so the check marks always show the current flags, whichever
            // way they were last changed.
            _filterChatMenuItem.Toggled = _showChat;
            _filterMarkupMenuItem.Toggled = _showMarkup;
            _filterDocumentMenuItem.Toggled = _showDocument;
            _filterAttendeeMenuItem.Toggled = _showAttendee;
            _filterAlertMenuItem.Toggled = _showAlert;
        }

        private void OnChatFieldChanged(object sender, EventArgs e)
        {
            // Pushes each edit to the view model; the reverse direction is handled in
            // OnPropertyChanged under ChatMessage.
            _viewModel.ChatMessage = _chatField.StringValue;
        }

        private void OnColorThemeChanged(object sender, EventArgs e)
        {
            BackgroundColor = DefaultColors.Singleton.DefaultUIBackground;
            _outline.BackgroundColor = DefaultColors.Singleton.DefaultUIBackground;
            // Rebuilds all nodes because each cell's icon is chosen from themed icons when the
            // cell is created in AddChatItems.
            ReloadChatView();
        }

        private void OnChatListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions are applied incrementally; any other action, such as a removal or
            // reset, is just logged and the shown rows stay as they are.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                UpdateAddedChats(e.NewItems.Count);
            }
            else
            {
                LoggerUtilities.Logger.Log($"ChatPanel received unhandled collection changed event of type: {e.Action}");
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property changes may arrive off the main thread, so all UI work is marshalled onto
            // it.
            MainThreadInvoker.ExecuteOnMainThread(() => {
                switch (e.PropertyName)
                {
                    case nameof(_viewModel.ChatList):
                        // A replaced ChatList needs its event subscription moved and a full
                        // rebuild.
                        ReloadChatList();
                        break;
                    case nameof(_viewModel.ChatMessage):
                        _chatField.StringValue = _viewModel.ChatMessage;
                        break;
                    case nameof(_viewModel.Session):
                        // Empties both node lists; the outline itself is not reloaded in this
                        // branch.
                        _allSections.Clear();
                        _filteredSections.Clear();
                        break;
                }
            });
        }

        [Export("RecordItemClicked:")]
        private void RecordItemClicked(NSOutlineView pOutlineView)
        {
            // ClickedRow is -1 when the click lands outside any row, for example on empty space
            // below the last chat.
            if (pOutlineView.ClickedRow != -1)
            {
                // The cell is fetched without creating one, so the cast yields null for rows that
                // have no view at present, and then nothing is executed.
                var chatCell = pOutlineView.GetView(pOutlineView.ClickedColumn,
                    pOutlineView.ClickedRow, false) as SessionChatCell;
                if (chatCell != null)
                {
                    StudioSessionChat chat = chatCell.Chat;
                    _viewModel.ChatSelectedCommand.Execute(chat);
                }
            }
        }

        [Export("Chat")]
        private async void Chat()
        {
            // Sends whatever the view model holds in ChatMessage, which OnChatFieldChanged keeps
            // in step with the field.
            await _viewModel.ChatCommand.ExecuteAsync(null);
        }

        private void ReloadChatList()
        {
            // Null only on the first call from the constructor, when nothing is subscribed yet.
            if (_oldChatList != null)
            {
                _oldChatList.CollectionChanged -= OnChatListCollectionChanged;
            }

            _oldChatList = _viewModel.ChatList;
            // Subscription moves to the new list so Add events from the replaced list no longer
            // reach this view.
            _oldChatList.CollectionChanged += OnChatListCollectionChanged;
            ReloadChatView();
        }

        private void ReloadChatView()
        {
            _allSections.Clear();
            _filteredSections.Clear();
            // Starting at index 0 walks the whole ChatList and rebuilds both node lists from
            // scratch.
            AddChatItems(0);
            ReloadChatOutline();
        }

        private void ReloadChatOutline()
        {
            _outline.ReloadData();
            // Expanding the root item with children included; the scroll to the last row then
            // keeps the newest chat in view.
            _outline.ExpandItem(null, true);
            _outline.ScrollRowToVisible(_outline.RowCount - 1);
        }

        private void UpdateAddedChats(int pNumberOfNewChats)
        {
            // Consistency check: the nodes already built plus the new items must equal the list's
            // size. For example 10 nodes plus 2 added against a list of 12 goes incremental, while
            // a list of 13 means the nodes are out of step and the view falls back to a full
            // rebuild.
            if (_allSections.Count + pNumberOfNewChats != _viewModel.ChatList.Count)
            {
                ReloadChatList();
                return;
            }

            var preInsertSectionCount = _allSections.Count;
            // Builds nodes only from the old count onward; the return value counts only the new
            // nodes that passed the filters, which is how many rows the outline must gain.
            var numberAdded = AddChatItems(preInsertSectionCount);
            // Captured before the insert: the visible area and the current last row's rect, used
            // to tell whether the user was looking at the bottom of the list.
            var prevRect = _outline.VisibleRect();
            var newRect = _outline.RectForRow(_outline.RowCount - 1);
            _outline.BeginUpdates();
            // New rows are inserted starting at the outline's current row count, so they are
            // appended after the rows it already shows.
            _outline.InsertItems(NSIndexSet.FromNSRange(new NSRange(_outline.RowCount, numberAdded)), null,
                NSTableViewAnimation.None);
            _outline.EndUpdates();
            _outline.ExpandItem(null, true);

            // If the old last row was in view, or nothing was visible, the list follows the newest
            // chat; otherwise the earlier scroll position is restored so reading older messages is
            // not interrupted.
            if (prevRect.IntersectsWith(newRect) || prevRect.IsEmpty)
            {
                _outline.ScrollRowToVisible(_outline.RowCount - 1);
            }
            else
            {
                _outline.ScrollRectToVisible(prevRect);
            }
        }

        /// <summary>
        /// Creates a node and cell for each chat from pStartIndex to the end of ChatList, adds
        /// every node to _allSections and the visible ones to _filteredSections. For example with 5
        /// chats, start 3, and chat 4 filtered out, both chats go into _allSections, one into
        /// _filteredSections, and the method returns 1.
        /// </summary>
        private int AddChatItems(int pStartIndex)
        {
            int numberAdded = 0;
            for (int i = pStartIndex; i < _viewModel.ChatList.Count; i++)
            {
                StudioSessionChat chat = _viewModel.ChatList[i];
                var chatNode = new OutlineNode(new SessionChatCell(chat, GetChatIcon(chat)));
                _allSections.Add(chatNode);
                if (ChatItemVisible(chat))
                {
                    _filteredSections.Add(chatNode);
                    numberAdded++;
                }
            }

            return numberAdded;
        }

        private NSImage GetChatIcon(StudioSessionChat pChat)
        {
            // Cloud9 chats pick their icon by their IconType string instead of by type name; an
            // empty IconType or an unknown key drops to the fallback.
            if (pChat.Type == ChatType.Cloud9)
            {
                if (!string.IsNullOrEmpty(pChat.IconType) && _chatIcons.ContainsKey(pChat.IconType))
                {
                    return (_chatIcons[pChat.IconType].GetBBImage() as BBImageMac).ToNSImage();
                }
            }
            else
            {
                // Other types use the enum name as key, for example ChatType.Document looks up
                // "Document".
                var type = Enum.GetName(typeof(ChatType), pChat.Type);
                if (_chatIcons.ContainsKey(type))
                {
                    return (_chatIcons[type].GetBBImage() as BBImageMac).ToNSImage();
                }
            }

            // Fallback for any chat whose key is missing from _chatIcons.
            return (_chatIcons["undefined"].GetBBImage() as BBImageMac).ToNSImage();
        }

        private void ToggleChatFilter()
        {
            _showChat = !_showChat;
            FilterChat();
        }

        private void ToggleMarkupFilter()
        {
            _showMarkup = !_showMarkup;
            FilterChat();
        }

        private void ToggleDocumentFilter()
        {
            _showDocument = !_showDocument;
            FilterChat();
        }

        private void ToggleAttendeeFilter()
        {
            _showAttendee = !_showAttendee;
            FilterChat();
        }

        private void ToggleAlertFilter()
        {
            _showAlert = !_showAlert;
            FilterChat();
        }

        private void FilterChat()
        {
            _filteredSections.Clear();
            // Reuses the existing nodes and cells instead of recreating them, so a filter toggle
            // only changes which nodes are listed, not the cells' content.
            _filteredSections.AddRange(_allSections.Where(x => ChatItemVisible((x.View as SessionChatCell).Chat)));
            ReloadChatOutline();
        }

        private bool ChatItemVisible(StudioSessionChat pChatItem)
        {
            // Cloud9 chats follow the markup filter, not a separate flag.
            switch (pChatItem.Type)
            {
                case ChatType.ChatMessage:
                    return _showChat;
                case ChatType.Cloud9:
                    return _showMarkup;
                case ChatType.Document:
                    return _showDocument;
                case ChatType.Attendee:
                    return _showAttendee;
                case ChatType.Notification:
                    return _showAlert;
            }

            // Any type without a case here, such as Session or Markup, is always shown, whatever
            // the filters.
            return true;
        }

        private void FrameChanged(NSNotification pNotification)
        {
            // Stop then Start restarts the countdown, so a burst of frame changes yields one
            // reload 100 ms after the last one.
            _reloadTimer.Stop();
            _reloadTimer.Start();
        }

        private void HandleElapsed(object sender, ElapsedEventArgs e)
        {
            // Stopped here because the timer would otherwise keep firing every interval; the
            // Elapsed event runs on a worker thread, hence the hop to the main thread before
            // touching the outline.
            _reloadTimer.Stop();
            MainThreadInvoker.ExecuteOnMainThread(() => _outline.ReloadData());
        }

        private class ChatOutlineDelegate : NSOutlineViewDelegate
        {
            public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                return (item as OutlineNode).View;
            }

            public override nfloat GetRowHeight(NSOutlineView outlineView, NSObject item)
            {
                // Height depends on how the chat text wraps at the cell's width; cells that are
                // not SessionChatCell get the fixed minimum of 18.
                if ((item as OutlineNode).View is SessionChatCell view)
                {
                    nfloat width = view.Frame.Width;
                    // A cell not yet laid out has zero width, so the width is estimated from the
                    // first column minus indentation for the item's level plus one; for example a
                    // 300 wide column with 16 indentation at level 0 gives 284.
                    if (width == 0)
                    {
                        width = outlineView.TableColumns()[0].Width -
                                outlineView.IndentationPerLevel *
                                (nfloat)(outlineView.LevelForItem(item) + 1);
                    }

                    // 48 points are subtracted from the width for the text area before measuring,
                    // so with 284 the text is wrapped to 236; the measured height is clamped to at
                    // least 18.
                    CGRect rTitle = view.NameView.AttributedStringValue.BoundingRectWithSize(
                        new CGSize(width - 48, float.MaxValue),
                        NSStringDrawingOptions.UsesLineFragmentOrigin);
                    return rTitle.Size.Height < 18 ? 18 : rTitle.Size.Height;
                }

                return 18;
            }

            /// <inheritdoc />
            public override void SelectionDidChange(NSNotification notification)
            {
                var outline = notification.Object as NSOutlineView;
                if (outline.SelectedRow != -1)
                {
                    var cellView = outline.GetView(0, outline.SelectedRow, false) as SessionChatCell;
                    // Session-type rows cannot stay selected: selecting one immediately clears the
                    // selection again.
                    if (cellView?.Chat.Type == ChatType.Session)
                    {
                        outline.DeselectRow(outline.SelectedRow);
                    }
                }
            }

            /// <inheritdoc />
            public override NSTableRowView RowViewForItem(NSOutlineView outlineView, NSObject item)
            {
                // Every row gets a fresh RowView, so row drawing comes from that class rather than
                // the outline's default.
                return new RowView();
            }
        }
    }
}
