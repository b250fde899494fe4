/*
 * Drives an AppKit table listing the overlay view model's layers. The data source reports the row
 * count, and the delegate builds one cell per column and sends selection changes back to the view
 * model. Both types hold the view model, and the delegate also holds the table, through weak
 * references, so the table helpers never keep them alive.
 */
namespace Mac.Common
{
	using System;
	using System.IO;
	using AppKit;
	using CoreGraphics;
	using MacUIControls;
	using PlatformCommon;
	using SelleTro.Framework;
	using Mirilix.Apple.PDF;
	using Mirilix.Apple.Resources;
	using Foundation;

	public class OverlayTableDataSource : NSTableViewSource
	{
		private const int ROW_HEIGHT = 22;
		private const int COLOR_BOX_SIZE = 15;
		private readonly WeakReference<OverlayViewModel> _viewModel;

		public OverlayTableDataSource(OverlayViewModel pViewModel)
		{
			_viewModel = new WeakReference<OverlayViewModel>(pViewModel);
		}

		private OverlayViewModel ViewModel
		{
			get
			{
				OverlayViewModel result = null;
				// If the view model has been collected, TryGetTarget leaves result null and the
				// getter returns null.
				_viewModel.TryGetTarget(out result);
				return result;
			}
		}

		public override nint GetRowCount(NSTableView tableView)
		{
			// Row indexes map one to one onto Layers indexes, so table order is list order.
			return ViewModel.Layers.Count;
		}
	}

	public class OverlayTableDelegate : NSTableViewDelegate
	{
		private readonly WeakReference<OverlayViewModel> _viewModel;
		private readonly WeakReference<NSTableView> _tableView;

		public OverlayTableDelegate(OverlayViewModel pViewModel, NSTableView pTableView)
		{
			_viewModel = new WeakReference<OverlayViewModel>(pViewModel);
			_tableView = new WeakReference<NSTableView>(pTableView);
		}

		private OverlayViewModel ViewModel
		{
			get { return _viewModel.GetTarget(); }
		}

		private NSTableView Table
		{
			get { return _tableView.GetTarget(); }
		}

		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			DocumentLayerItem dli = ViewModel.Layers[(int)row];

			// The column is chosen by comparing its identifier with the view model's constants, so
			// an identifier that matches none of them yields no cell.
			switch (tableColumn.Identifier)
			{
				case OverlayViewModel.DOCUMENT:
					return new BBLabel(Path.GetFileNameWithoutExtension(dli.FileName));
				case OverlayViewModel.COLOR:
					return CreateColorWell(NSColor.FromCGColor(dli.LayerColor.ToCGColor()));
				case OverlayViewModel.PAGES:
					return new BBLabel(ViewModel.GetPagesValue(dli));
				case OverlayViewModel.LAYER:
					return new BBLabel(dli.LayerName ?? String.Empty);
			}

			return null;
		}

		public override nfloat GetRowHeight(NSTableView tableView, nint row)
		{
			// Every row is 22 points tall, the same as the color well's fixed size.
			return 22;
		}

		public override void SelectionDidChange(Foundation.NSNotification notification)
		{
			// With no row selected, modify and delete are turned off; otherwise the view model
			// records SelectedRow as its selected layer index.
			if (Table.SelectedRowCount > 0)
			{
				ViewModel.ChangeSelection((int)Table.SelectedRow);
			}
			else
			{
				ViewModel.RemoveSelection();
			}
		}

		public NSView CreateColorWell(NSColor pColor)
		{
			// The plain view takes its size from the table, while the well stays 22 by 22 and
			// centered in it.
			var cellView = new NSView();
			var colorWell = new NSColorWell();
			colorWell.Bordered = false;
			colorWell.Color = pColor;
			// Autoresizing is turned off so that only the explicit constraints below position the
			// well.
			colorWell.TranslatesAutoresizingMaskIntoConstraints = false;
			cellView.AddSubview(colorWell);

			cellView.AddConstraint(NSLayoutConstraint.Create(colorWell, NSLayoutAttribute.Width, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 0, 22));
			cellView.AddConstraint(NSLayoutConstraint.Create(colorWell, NSLayoutAttribute.Height, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 0, 22));
			cellView.AddConstraint(NSLayoutConstraint.Create(colorWell, NSLayoutAttribute.CenterX, NSLayoutRelation.Equal, cellView, NSLayoutAttribute.CenterX, 1, 0));
			cellView.AddConstraint(NSLayoutConstraint.Create(colorWell, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, cellView, NSLayoutAttribute.CenterY, 1, 0));

			return cellView;
		}
	}
}
