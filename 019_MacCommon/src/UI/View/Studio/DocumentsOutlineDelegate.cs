/*
 * Acts as the outline delegate for the document tree. It builds rows with themed chevron icons,
 * one item view per model, and fixed 30-point rows, and it hides the disclosure cell for root
 * directories. It keeps the expanded state of document collections in step between the outline and
 * each model's IsExpanded. Rows re-apply the model's state when they are added, and collapse and
 * expand notifications write the state back. Item views can ask for an expand or collapse through
 * their ItemExpanded event. SelectionChangedCommand runs the OpenCommand of the data source's
 * selected item.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Mirilix.Core.Utilities.Eventing;
using ValviDor.ViewModel.Core.Studio.Documents;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using Foundation;
using PlatformCommon;
using Xamarin.Forms;
using Xamarin.Forms.Mac;
using static Mirilix.MacCommon.Properties.ResourcesMac;

namespace Mac.Common.UI.View.Studio
{
    public class DocumentsOutlineDelegate : ABindableOutlineDelegate<IStudioItemViewModel>
    {
        public DocumentsOutlineDelegate(NSOutlineView view, ABindableOutlineDataSource<IStudioItemViewModel> source,
            Func<DocumentNavigationViewModel> getNavigationVM) : base(view, source)
        {
            _outlineView = view;
            _source = source;
            _getNavigationVM = getNavigationVM;
            _rowImage = new ThemedIcon(IconChevronRight_Dark, IconChevronRight_Light);
            _alternativeImage = new ThemedIcon(IconChevronDown_Dark, IconChevronDown_Light);
            // Both the execute and can-execute delegates act on the source's currently selected
            // object, not on the command argument.
            SelectionChangedCommand = new RelayCommand<object>(OnOpenExecute, OnOpenCanExecute);
        }

        public override NSTableRowView RowViewForItem(NSOutlineView outlineView, NSObject item)
        {
            return new RowView(_rowImage, _alternativeImage)
            {
                IconOffset = 12f
            };
        }

        protected override NSView CreateViewAndBindItem(IStudioItemViewModel pItem, NSOutlineView pOutlineView, NSTableColumn pTableColumn)
        {
            // The navigation view model is fetched through the delegate each time a view is
            // created, so each view gets whatever instance it returns at that moment.
            var view = new DocumentOutlineItemView(pItem, _getNavigationVM());
            view.ItemExpanded += OnItemExpanded;
            return view;
        }

        public override nfloat GetRowHeight(NSOutlineView outlineView, NSObject item)
        {
            return 30;
        }

        public override bool ShouldShowOutlineCell(NSOutlineView outlineView, NSObject item)
        {
            // Only items that wrap a root directory hide their disclosure triangle.
            if (item is IOutlineItem<IStudioItemViewModel> i1 && i1.Data is IRootDirectoryViewModel)
                return false;

            return true;
        }

        public override void DidAddRowView(NSOutlineView outlineView, NSTableRowView rowView, nint row)
        {
            if (!(outlineView.ItemAtRow(row) is IOutlineItem<IStudioItemViewModel> item))
                return;

            if (!(item.Data is IDocumentCollectionViewModel model))
                return;

            // The expand or collapse is queued on the main thread rather than done while the
            // outline is still adding the row. This restores the state stored in the model.
            if (model.IsExpanded)
                BeginInvokeOnMainThread(() => outlineView.ExpandItem((NSObject)item));
            else
                BeginInvokeOnMainThread(() => outlineView.CollapseItem((NSObject)item));
        }

        public override void ItemWillCollapse(NSNotification notification)
        {
            if (!(notification.UserInfo["NSObject"] is IOutlineItem<IStudioItemViewModel> item))
                return;

            if (!(item.Data is IDocumentCollectionViewModel model))
                return;

            // Collapses are recorded here, and the model's IsExpanded is set to false.
            _collapsingSet.Add(model);
            model.IsExpanded = false;
        }

        public override void ItemDidExpand(NSNotification notification)
        {
            // The expanded item arrives in the notification's UserInfo under the "NSObject" key.
            if (!(notification.UserInfo["NSObject"] is IOutlineItem<IStudioItemViewModel> item))
                return;

            if (!(item.Data is IDocumentCollectionViewModel model))
                return;

            // A model found in the hidden set has the expansion consumed: it is removed from the
            // set and IsExpanded is left unchanged. Any other expansion is recorded in the model.
            if (_hiddenSet.Contains(model))
                _hiddenSet.Remove(model);
            else
                model.IsExpanded = true;
        }

        private void OnItemExpanded(object sender, ItemExpandedEventArgs eventArgs)
        {
            if (!(sender is DocumentOutlineItemView view))
                return;

            // RowForView gives a negative row when the view is not currently in the outline, so
            // the request is dropped.
            var row = _outlineView.RowForView(view);
            if (row < 0)
                return;

            var item = _outlineView.ItemAtRow(row);

            if (eventArgs.IsExpanded)
                BeginInvokeOnMainThread(() => _outlineView.ExpandItem(item));
            else
                BeginInvokeOnMainThread(() => _outlineView.CollapseItem(item));
        }

        private bool OnOpenCanExecute(object arg)
        {
            // Returns false when there is no source or no selected object.
            return _source?.SelectedObject?.OpenCommand.CanExecute(null) ?? false;
        }

        private void OnOpenExecute(object arg)
        {
            _source?.SelectedObject?.OpenCommand.Execute(null);
        }

        private readonly NSOutlineView _outlineView;
        private readonly ABindableOutlineDataSource<IStudioItemViewModel> _source;
        private readonly Func<DocumentNavigationViewModel> _getNavigationVM;
        private readonly IThemedIcon _rowImage;
        private readonly IThemedIcon _alternativeImage;
        /// <summary>
        /// These sets hold collection models keyed by reference, used to track expand and collapse
        /// transitions.
        /// </summary>
        private readonly HashSet<IDocumentCollectionViewModel> _hiddenSet = new HashSet<IDocumentCollectionViewModel>();
        private readonly HashSet<IDocumentCollectionViewModel> _collapsingSet = new HashSet<IDocumentCollectionViewModel>();
        private static readonly IValueConverter _imageConverter = new ImageConverter();
    }
}
