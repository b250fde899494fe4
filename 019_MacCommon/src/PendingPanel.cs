/*
 * Shows the session view model's pending activity list as a single-column table inside a scroll
 * view. A centered placeholder label appears when the list is null or empty. The nested data
 * source reads PendingList for the row count and the cells, and turns a selection into the
 * matching view model command. The panel listens both for PendingList being replaced and for
 * changes inside it; on either, it updates the placeholder and reloads the table.
 */
using System;
using System.Collections.Specialized;
using AppKit;
using CoreGraphics;
using Foundation;

using Mirilix.Apple.Resources;

using Mirilix.Studio.Client.SDK.Sessions.ServerState;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending;
using ElriLio.PDF.Adapter;
using Mirilix.Core.Application.ViewModels.Studio;
using PlatformCommon;
using MacUIControls;
using Constants = MacUIControls.Constants;

namespace Mac.Common
{
    public class PendingPanel : BBViewLayerBacked
    {
        /// <summary>
        /// Keeps no copy of the rows: every call indexes ViewModel.PendingList directly, so the
        /// table must be reloaded whenever that list changes.
        /// </summary>
        private class PendingDataSource : NSTableViewSource
        {
            public PendingDataSource (StudioSessionViewModel pViewModel)
            {
                ViewModel = pViewModel;
            }

            public StudioSessionViewModel ViewModel { get; private set;}

            public override nint GetRowCount (NSTableView tableView)
            {
                // A null list counts as zero rows, so the other calls are not asked for any row.
                return ((ViewModel.PendingList != null) ? ViewModel.PendingList.Count : 0);
            }

            public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                DisplayablePendingItem pItem = ViewModel.PendingList[(int)row];
                // A new PendingCell is built on every request; no cell views are reused.
                return new PendingCell (pItem);
            }

            public override nfloat GetRowHeight(NSTableView tableView, nint row)
            {
                // A fixed 20-point row fits PendingCell's 18-point icon, and its label takes the
                // full row height.
                return 20f;
            }

            public override void SelectionDidChange (NSNotification notification)
            {
                NSTableView pChanged = (notification.Object as NSTableView);

                // SelectedRow is -1 when nothing is selected, which this check filters out before
                // indexing. With multiple selection on, SelectedRow reports only the last selected
                // row, so only that item acts.
                if (pChanged != null && pChanged.SelectedRow >= 0)
                {
                    DisplayablePendingItem pSelectedItem = ViewModel.PendingList[(int)pChanged.SelectedRow];
                    // Chat items run PendingItemCommand with a chat built from the session
                    // history. DocumentOpen items pass their document name to
                    // PendingDocOpenCommand. Any other type does nothing.
                    if (pSelectedItem.Type == DisplayablePendingItem.ItemType.Chat)
                    {
                        ViewModel.PendingItemCommand.Execute (pSelectedItem.CreateChat ((ViewModel.Session.History)));
                    }
                    else if (pSelectedItem.Type == DisplayablePendingItem.ItemType.DocumentOpen)
                    {
                        ViewModel.PendingDocOpenCommand.Execute(pSelectedItem.DocumentName);
                    }
                }
            }
        }

        public PendingPanel(StudioSessionViewModel pViewModel) 
        {
            BackgroundColor = Constants.DARK_GREY;
            ViewModel = pViewModel;

            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            if (ViewModel.PendingList != null)
            {
                ViewModel.PendingList.CollectionChanged += ViewModel_PendingList_CollectionChanged;
            }

            // Must run before any change event arrives, because the collection handler uses Table
            // and NoActivityLabel, which are created here.
            SetupUI ();
        }

        void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // The property name is matched as a literal string. When the whole list is
                // replaced, the new list gets the collection handler and the view refreshes at
                // once.
                case "PendingList":
                    if (ViewModel.PendingList != null)
                    {
                        ViewModel.PendingList.CollectionChanged += ViewModel_PendingList_CollectionChanged;
                    }
                    // Null event args are fine here because the handler reads only the view model,
                    // never its arguments.
                    ViewModel_PendingList_CollectionChanged (this, null);
                    break;
            }
        }

        #region Public Properties
        public StudioSessionViewModel ViewModel { get; private set; }

        public NSTableView Table { get; private set; }

        public BBLabel NoActivityLabel { get; private set; }
        #endregion

        #region Private Functions
        void ViewModel_PendingList_CollectionChanged (object sender, NotifyCollectionChangedEventArgs e)
        {
            // The label shows when the list is null or has zero items, and hides otherwise; for
            // example, three items hide it.
            NoActivityLabel.Hidden = (ViewModel.PendingList != null && ViewModel.PendingList.Count != 0);
            Table.ReloadData ();
        }


        private void SetupUI ()
        {
            Table = new NSTableView ();
            // Autoresizing, rather than constraints, sizes the table as the scroll view's document
            // view.
            Table.AutoresizingMask = (NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable);
			Table.Source = new PendingDataSource (ViewModel);

            NSTableColumn pColumn = new NSTableColumn ("Column");
            Table.AddColumn (pColumn);

            // With no header view, only the rows show.
            Table.HeaderView = null;
            Table.AllowsColumnResizing = false;
            Table.AllowsColumnReordering = false;
            Table.AllowsMultipleSelection = true;
            Table.BackgroundColor = Constants.DARK_GREY;

            NSScrollView pScrollView = new NSScrollView ();
            pScrollView.HasHorizontalScroller = false;
            pScrollView.HasVerticalScroller = true;
            pScrollView.TranslatesAutoresizingMaskIntoConstraints = false;
			pScrollView.DocumentView = Table;

            AddSubview (pScrollView);
            ConstraintUtilities.ApplyFillConstraint (this, pScrollView, this);

            // Set up pending activity placeholder 
            NoActivityLabel = new BBLabel(Resources.StrNoPendingActivity);
            NoActivityLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            NoActivityLabel.TextColor = NSColor.White;
            // Same visibility rule as the collection handler, applied to the list as it is at
            // construction.
            NoActivityLabel.Hidden = (ViewModel.PendingList != null && ViewModel.PendingList.Count != 0);
            AddSubview(NoActivityLabel);

            // Center X and center Y with multiplier 1 and constant 0 place the placeholder in the
            // middle of the panel, on top of the scroll view.
            NSLayoutConstraint pHorizontalConstraint = NSLayoutConstraint.Create(
                NoActivityLabel, NSLayoutAttribute.CenterX,
                NSLayoutRelation.Equal,
                this, NSLayoutAttribute.CenterX,
                1, 0);
            AddConstraint(pHorizontalConstraint);

            NSLayoutConstraint pVerticalConstraint = NSLayoutConstraint.Create(
                NoActivityLabel, NSLayoutAttribute.CenterY,
                NSLayoutRelation.Equal,
                this, NSLayoutAttribute.CenterY,
                1, 0);
            AddConstraint(pVerticalConstraint);

        }
        #endregion
    }

}
