/*
 * Builds a panel with a bold title, a Clear button and a one-column table that lists activity
 * items, each showing a wrapping description, a progress bar and a cancel button. ViewDidLoad
 * creates the subviews, attaches the table's data source and then adds constraints, in that order.
 * Every ViewWillAppear binds the table's items and the Clear button to the component's source
 * object, and ViewWillDisappear disposes those bindings through the shared _bindings list. Row
 * heights come from an off-screen measuring view, and each row view raises HeightChanged so that
 * the table asks for its row height again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AppKit;
using Mirilix.Core.Localization;
using ElriLio.UIControls;
using ElriLio.UIControls.Decorators;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using CoreGraphics;
using Foundation;
using PlatformCommon;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Studio
{
	public class StudioProjectActivityViewController : NSViewController
	{
		/// <summary>
		/// Supplies the source object, the binding path for the item list and the path of the clear
		/// command that ViewWillAppear binds to.
		/// </summary>
		private StudioProjectActivityDynamicPropertiesToolbarComponent _activityComponent;
		/// <summary>
		/// Holds bindings only from ViewWillAppear until ViewWillDisappear.
		/// </summary>
		private List<Binding> _bindings;

		private BBStyledTextLabel _uploadsTitleText;
		private BBStyledButton _clearButton;
		private TableControl _activityTable;
		private ActivityTableDataSource _activityTableSource;

		/// <summary>
		/// The same identifier is used to add the column and to find it again in ViewWillAppear, so
		/// a mismatch would make FindTableColumn return null.
		/// </summary>
		private static readonly NSString _activityColumnIdentifier = new NSString("activity");

		/// <summary>
		/// GetRowHeight pins the measuring view to this width, so descriptions wrap as they would
		/// at 260 points when heights are computed.
		/// </summary>
		private const int COLUMN_WIDTH = 260;
		/// <summary>
		/// The view's minimum size, 300 by 250, is set by greater-or-equal constraints, so the view
		/// can still grow.
		/// </summary>
		private const int VIEW_WIDTH = 300;
		private const int VIEW_HEIGHT = 250;

		public StudioProjectActivityViewController(StudioProjectActivityDynamicPropertiesToolbarComponent pActivityComponent)
		{
			_activityComponent = pActivityComponent;
			_bindings = new List<Binding>();
		}

		public override void LoadView()
		{
			// The view is created in code, with no nib, and its size comes only from constraints.
			View = new NSView { TranslatesAutoresizingMaskIntoConstraints = false };
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			// The data source needs the table to exist, and visual-format constraints need all
			// three views already added as subviews.
			InitializeViews();
			SetupActivityTableDataSource();
			LayoutViews();
		}

		private void InitializeViews()
		{
			_uploadsTitleText = new BBStyledTextLabel(CoreLocBind.Strings.StrUploads);
			_uploadsTitleText.Style = new FontStyleDecorator(_uploadsTitleText.Style, NSFontTraitMask.Bold);
			_uploadsTitleText.Style.ApplyState(UIStateEnum.Normal, _uploadsTitleText);
			View.AddSubview(_uploadsTitleText);

			_clearButton = new BBStyledButton();
			_clearButton.Title = CoreLocBind.Strings.StrClear;
			View.AddSubview(_clearButton);

			_activityTable = new TableControl();
			// No selection highlight, 1 point of horizontal and 4 points of vertical gap between
			// cells, no header, a clear background and a column the user can't resize.
			_activityTable.TableView.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;
			_activityTable.TableView.IntercellSpacing = new CoreGraphics.CGSize(1, 4);
			_activityTable.TableView.AllowsColumnResizing = false;
			_activityTable.TableView.ColumnAutoresizingStyle = NSTableViewColumnAutoresizingStyle.Uniform;
			_activityTable.TableView.HeaderView = null;
			_activityTable.TableView.BackgroundColor = DefaultColors.Singleton.Clear;
			var activityTableColumn = new NSTableColumn(_activityColumnIdentifier);
			_activityTable.TableView.AddColumn(activityTableColumn);
			View.AddSubview(_activityTable);
		}

		private void SetupActivityTableDataSource()
		{
			_activityTableSource = new ActivityTableDataSource(_activityTable.TableView) { ReloadOnAllItemsSourceSets = true };
			_activityTable.TableView.Source = _activityTableSource;
		}

		private void LayoutViews()
		{
			var viewsDict = NSMutableDictionary.FromObjectsAndKeys(new NSObject[] { _uploadsTitleText, _clearButton, _activityTable }, new NSObject[] { new NSString("uploadsText"), new NSString("clearButton"), new NSString("activityTable") });

			// The title is at the left edge and the button is at the right edge, with at least 8
			// points between them.
			var horizontalConstraints = NSLayoutConstraint.FromVisualFormat("H:|-[uploadsText]-(>=8)-[clearButton]-|", NSLayoutFormatOptions.None, null, viewsDict);
			View.AddConstraints(horizontalConstraints);

			var horizontalActivityConstraints = NSLayoutConstraint.FromVisualFormat("H:|-[activityTable]-|", NSLayoutFormatOptions.None, null, viewsDict);
			View.AddConstraints(horizontalActivityConstraints);

			var containerMargin = 8;

			// The title and the button both start 8 points from the top, and the table sits below
			// each of them, so it begins under whichever is taller and fills down to the bottom
			// margin.
			var verticalConstraints = NSLayoutConstraint.FromVisualFormat($"V:|-{containerMargin}-[uploadsText]-[activityTable]-|", NSLayoutFormatOptions.None, null, viewsDict);
			View.AddConstraints(verticalConstraints);

			var verticalConstraints2 = NSLayoutConstraint.FromVisualFormat($"V:|-{containerMargin}-[clearButton]-[activityTable]-|", NSLayoutFormatOptions.None, null, viewsDict);
			View.AddConstraints(verticalConstraints2);

			// A required vertical compression resistance keeps the button at its full height when
			// the table competes for space.
			_clearButton.SetContentCompressionResistancePriority(1000, NSLayoutConstraintOrientation.Vertical);

			View.HeightAnchor.ConstraintGreaterThanOrEqualToConstant(VIEW_HEIGHT).Active = true;
			View.WidthAnchor.ConstraintGreaterThanOrEqualToConstant(VIEW_WIDTH).Active = true;
		}

		public override void ViewWillAppear()
		{
			base.ViewWillAppear();

			// By now the table has a frame, so the single column is widened to the table's full
			// width.
			_bindings.Add(_activityTableSource.SetOneWayBinding(nameof(_activityTableSource.ItemsSource), _activityComponent.BindingPath, _activityComponent.SourceObject));
			_activityTable.TableView.FindTableColumn(_activityColumnIdentifier).Width = _activityTable.TableView.Frame.Width;

			_bindings.Add(_clearButton.BindToCommand(_activityComponent.SourceObject, _activityComponent.ClearActivitiesCommandPath));
		}

		public override void ViewWillDisappear()
		{
			base.ViewWillDisappear();

			// Clearing after disposal lets the next ViewWillAppear start with an empty list and
			// keeps a binding from being disposed twice.
			_bindings.ForEach(binding =>
			{
				binding.Dispose();
			});
			_bindings.Clear();
		}

		/// <summary>
		/// Creates one bound row view per item and measures row heights.
		/// </summary>
		private class ActivityTableDataSource : ABindableTableSource<IProjectActivityItemViewModel>
		{
			/// <summary>
			/// Created lazily, reused for every height query and never added to the view hierarchy.
			/// </summary>
			private ActivityTableItemView _rowHeightActivityItemView;

			public ActivityTableDataSource(NSTableView tableView) : base(tableView)
			{
			}

			/// <summary>
			/// The row index is captured when the view is created, and a height change tells the
			/// table to query GetRowHeight again for that row. Cancel forwards to the item.
			/// </summary>
			protected override NSView CreateViewAndBindItem(IProjectActivityItemViewModel pItem, NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				var itemView = new ActivityTableItemView();
				itemView.HeightChanged += (sender, args) =>
				{
					tableView.NoteHeightOfRowsWithIndexesChanged(NSIndexSet.FromIndex(row));
				};

				// nameof(pItem.Description) gives the plain string "Description", so the binding
				// resolves that property on the item. Setting ActivityDescription raises
				// HeightChanged.
				itemView.SetOneWayBinding(nameof(itemView.ActivityDescription), nameof(pItem.Description), pItem);
				itemView.SetOneWayBinding(nameof(itemView.Progress), nameof(pItem.Progress), pItem);
				itemView.SetOneWayBinding(nameof(itemView.ShowProgress), nameof(pItem.HasProgress), pItem);

				itemView.CancelButton.Activated += (sender, e) =>
				{
					pItem.Cancel();
				};

				return itemView;
			}

			/// <summary>
			/// For example, row 5 in a list of 3 items finds null and falls back to the base
			/// height. Otherwise the measuring view takes the item's text and progress visibility,
			/// is laid out at COLUMN_WIDTH, and its fitting height is returned.
			/// </summary>
			public override nfloat GetRowHeight(NSTableView tableView, nint row)
			{
				if (_rowHeightActivityItemView == null)
					_rowHeightActivityItemView = new ActivityTableItemView();

				var item = ItemsSource.ElementAtOrDefault((int)row);
				if (item == null)
					return base.GetRowHeight(tableView, row);

				// Setting the label directly skips the HeightChanged event that
				// ActivityDescription raises.
				_rowHeightActivityItemView.DescriptionLabel.StringValue = item.Description;
				_rowHeightActivityItemView.ShowProgress = item.HasProgress;
				_rowHeightActivityItemView.WidthAnchor.ConstraintEqualToConstant(COLUMN_WIDTH).Active = true;
				_rowHeightActivityItemView.NeedsLayout = true;
				_rowHeightActivityItemView.LayoutSubtreeIfNeeded();

				return _rowHeightActivityItemView.FittingSize.Height;
			}
		}

		/// <summary>
		/// A vertical stack that holds the description label and a progress row (a bar plus a
		/// square cancel button). The progress row is taken out of the stack when ShowProgress is
		/// false.
		/// </summary>
		private class ActivityTableItemView : NSView
		{
			public event EventHandler HeightChanged;

			private DynamicStackView _container;
			private NSView _progressContainer;

			/// <summary>
			/// Starts as true to match the progress row that the constructor adds, so the first
			/// change to false really removes the row.
			/// </summary>
			private bool _showProgress;

			public ActivityTableItemView()
			{
				TranslatesAutoresizingMaskIntoConstraints = false;

				_container = new DynamicStackView()
				{
					Orientation = NSUserInterfaceLayoutOrientation.Vertical,
					HasEqualSpacing = true,
					Spacing = 0,
					EdgeInsets = new NSEdgeInsets(0, 4, 0, 4),
					Alignment = NSLayoutAttribute.Leading,
					Distribution = NSStackViewDistribution.EqualSpacing
				};
				AddSubview(_container);

				_showProgress = true;

				DescriptionLabel = new BBStyledTextLabel();
				// Word wrapping lets a long description make the row taller.
				DescriptionLabel.LineBreakMode = NSLineBreakMode.ByWordWrapping;
				_container.AddArrangedSubview(DescriptionLabel);

				_progressContainer = new NSView { TranslatesAutoresizingMaskIntoConstraints = false };
				_container.AddArrangedSubview(_progressContainer);

				// The range is 0 to 1, so Progress expects a fraction: 0.5 fills half the bar.
				ProgressBar = new BBStyledProgressBar() { Indeterminate = false, MinValue = 0.0, MaxValue = 1.0 };
				_progressContainer.AddSubview(ProgressBar);

				CancelButton = new InvertibleIconButton(new VectorThemedIcon(@"Resources/Misc/delete_close_cancel<theme>.svg"));
				CancelButton.ShowsLayerBorder = false;
				_progressContainer.AddSubview(CancelButton);

				LayoutViews();
			}

			public BBStyledTextLabel DescriptionLabel { get; }
			public BBStyledProgressBar ProgressBar { get; }
			public InvertibleIconButton CancelButton { get; }

			public bool ShowProgress
			{
				get => _showProgress;
				set
				{
					// Acting only on a real change keeps a repeated value from adding the progress
					// row to the stack a second time.
					if (_showProgress != value)
					{
						_showProgress = value;
						HandleShowProgressChanged();
					}
				}
			}

			public float Progress
			{
				get => (float)ProgressBar.DoubleValue;
				set
				{
					ProgressBar.DoubleValue = value;
					// Marks the bar for redraw so the new value shows.
					ProgressBar.NeedsDisplay = true;
				}
			}

			public string ActivityDescription
			{
				get => DescriptionLabel.StringValue;
				set
				{
					DescriptionLabel.StringValue = value;

					//Recalculate row height after description updated
					HeightChanged?.Invoke(this, EventArgs.Empty);
				}
			}

			/// <summary>
			/// Re-adding puts the progress row at the end of the stack, after the description, so
			/// the order stays the same. The event follows the layout request so that the table
			/// measures the row again.
			/// </summary>
			private void HandleShowProgressChanged()
			{
				if (!ShowProgress)
					_container.RemoveArrangedSubview(_progressContainer);
				else
					_container.AddArrangedSubview(_progressContainer);

				NeedsLayout = true;

				HeightChanged?.Invoke(this, EventArgs.Empty);
			}

			private void LayoutViews()
			{
				ConstraintUtilities.ApplyFillConstraint(this, _container, _container);

				var viewsDict = NSMutableDictionary.FromObjectsAndKeys(new NSObject[] { DescriptionLabel, _progressContainer, ProgressBar, CancelButton }, new NSObject[] { new NSString("description"), new NSString("progressContainer"), new NSString("progressBar"), new NSString("cancel") });

				// The bar has a fixed width of 200 and starts at the left edge, and the cancel
				// button follows at standard spacing. Both fill the row's height.
				_progressContainer.AddConstraints(NSLayoutConstraint.FromVisualFormat("H:|[progressBar(==200)]-[cancel]", NSLayoutFormatOptions.None, null, viewsDict));
				ConstraintUtilities.ApplyVerticalFillConstraint(_progressContainer, ProgressBar, ProgressBar);
				ConstraintUtilities.ApplyVerticalFillConstraint(_progressContainer, CancelButton, CancelButton);

				// The button's width is tied to its height, which comes from filling the progress
				// row, so it stays square.
				CancelButton.HeightAnchor.ConstraintEqualToAnchor(CancelButton.WidthAnchor).Active = true;

			}
		}
	}
}
