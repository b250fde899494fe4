/*
 * Shows a session's pending activity as a single-column table backed by the view model's
 * PendingList, with a centred placeholder label when the list is empty or null. Theme changes,
 * view model property changes and the list's own collection changes each end in a table reload.
 * The nested data source then re-reads the list directly instead of caching it. Selecting a row
 * turns the item into a view model command: chat items open a chat built from the session history,
 * and document items open by name. Dispose detaches the theme handler, the property handler and
 * the handler on whichever list is current.
 */
using AppKit;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;
using ElriLio.UIControls;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending;
using Foundation;
using MacUIControls;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using CoreGraphics;

namespace Mac.Common
{
    public class SessionPendingView : BBViewLayerBacked
    {
        private readonly StudioSessionViewModel _viewModel;
        private readonly NSTableView _tableView;
        private readonly BBStyledTextLabel _noActivityLabel;

        public SessionPendingView(StudioSessionViewModel pViewModel)
        {
            BackgroundColor = DefaultColors.Singleton.DefaultUIBackground;
            DefaultColors.Singleton.ColorThemeChanged += OnColorThemeChanged;

            _viewModel = pViewModel;
            _viewModel.PropertyChanged += ViewModel_PropertyChanged;
            // PendingList can be null; without this subscription, additions to or removals from
            // the initial list would not reach the table or the placeholder.
            if (_viewModel.PendingList != null)
            {
                _viewModel.PendingList.CollectionChanged += ViewModel_PendingList_CollectionChanged;
            }

            var dataSource = new PendingDataSource(_viewModel);

            // The table has no header and a single column, and it fills the scroll view; multiple
            // selection is allowed, though the data source acts only on SelectedRow.
            _tableView = new NSTableView
            {
                Source = dataSource,
                AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable,
                HeaderView = null,
                AllowsColumnResizing = false,
                AllowsColumnReordering = false,
                AllowsMultipleSelection = true,
                BackgroundColor = DefaultColors.Singleton.DefaultUIBackground,
            };
            var tableColumn = new NSTableColumn("Column");
            _tableView.AddColumn(tableColumn);

            var scrollView = new NSScrollView
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                DocumentView = _tableView
            };
            AddSubview(scrollView);
            this.ApplyFillConstraint(scrollView, this);

            _noActivityLabel = new BBStyledTextLabel(CoreLocBind.Strings.StrNoPendingActivity)
            {
                TranslatesAutoresizingMaskIntoConstraints = false
            };
            // The label is shown only while the list is empty, and is updated on each change.
            AddSubview(_noActivityLabel);
            // A null list counts as empty, so the label shows.
            _noActivityLabel.Hidden = (_viewModel.PendingList?.Count ?? 0) != 0;

            var centerXConstraint = NSLayoutConstraint.Create(_noActivityLabel, NSLayoutAttribute.CenterX,
                NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterX, 1, 0);
            AddConstraint(centerXConstraint);

            var centerYConstraint = NSLayoutConstraint.Create(_noActivityLabel, NSLayoutAttribute.CenterY,
                NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0);
            AddConstraint(centerYConstraint);
        }

        protected override void Dispose(bool disposing)
        {
            DefaultColors.Singleton.ColorThemeChanged -= OnColorThemeChanged;

            _viewModel.PropertyChanged -= ViewModel_PropertyChanged;
            if (_viewModel.PendingList != null)
            {
                _viewModel.PendingList.CollectionChanged -= ViewModel_PendingList_CollectionChanged;
            }
            base.Dispose(disposing);
        }

        private void OnColorThemeChanged(object sender, EventArgs e)
        {
            BackgroundColor = DefaultColors.Singleton.DefaultUIBackground;
            _tableView.BackgroundColor = DefaultColors.Singleton.DefaultUIBackground;
            // Reloading makes the table ask for fresh cells, which are built with the new theme.
            _tableView.ReloadData();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A replaced list is subscribed to, but the previous list is not unsubscribed.
                case "PendingList":
                    if (_viewModel.PendingList != null)
                    {
                        _viewModel.PendingList.CollectionChanged += ViewModel_PendingList_CollectionChanged;
                    }
                    // Passing null event arguments works because the handler reads only the view
                    // model, so the label and table resync to the new list at once.
                    ViewModel_PendingList_CollectionChanged(this, null);
                    break;
            }
        }

        private void ViewModel_PendingList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _noActivityLabel.Hidden = (_viewModel.PendingList?.Count ?? 0) != 0;
            _tableView.ReloadData();
        }

        #region PendingDataSource

        private class PendingDataSource : RowViewTableViewSource
        {
            private readonly StudioSessionViewModel _viewModel;

            public PendingDataSource(StudioSessionViewModel pViewModel)
            {
                _viewModel = pViewModel;
            }

            /// <summary>
            /// A null list reports zero rows, matching the placeholder rule.
            /// </summary>
            public override nint GetRowCount(NSTableView tableView)
            {
                return _viewModel.PendingList?.Count ?? 0;
            }

            public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                // A new cell is built on each request, indexing the same list that GetRowCount
                // counted.
                return new SessionPendingCell(_viewModel.PendingList[(int)row]);
            }

            public override nfloat GetRowHeight(NSTableView tableView, nint row)
            {
                return 20;
            }

            public override void SelectionDidChange(NSNotification notification)
            {
                var tableView = notification.Object as NSTableView;
                // SelectedRow is -1 when nothing is selected, so clearing the selection runs no
                // command; with several rows selected, only SelectedRow is acted on.
                if (tableView != null && tableView.SelectedRow >= 0)
                {
                    var item = _viewModel.PendingList[(int)tableView.SelectedRow];
                    // Item types other than Chat and Document can be selected without any effect.
                    if (item.Type == DisplayablePendingItem.ItemType.Chat)
                    {
                        _viewModel.PendingItemCommand.Execute(item.CreateChat(_viewModel.Session.History));
                    }
                    else if (item.Type == DisplayablePendingItem.ItemType.Document)
                    {
                        _viewModel.PendingDocOpenCommand.Execute(item.DocumentName);
                    }
                }
            }
        }
        #endregion
    }
}
