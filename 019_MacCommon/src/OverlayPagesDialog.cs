/*
 * Shows the overlay layers in a four-column table with buttons to add files, add open files,
 * modify and delete layers, plus a button that either aligns points or clears the alignment. Each
 * button action forwards to the OverlayViewModel, and the panel follows the view model back
 * through PropertyChanged, reloading the table and refreshing which buttons are enabled. For point
 * alignment the view model raises CloseForAlignPoints to close the panel, then
 * ReOpenAfterAlignPoints to run it modally again with the align button title set from the result.
 * Dispose removes the three event subscriptions made in the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AppKit;
using CoreGraphics;
using Foundation;
using Mac.Common.Application;
using MacUIControls;
using PlatformCommon;
using ObjCRuntime;
using Mirilix.Apple.Resources;
using static MacUIControls.ButtonStripView;

namespace Mac.Common
{
    /// <summary>
    ///     Dialog for enumerating overlaid pages
    /// </summary>
    public class OverlayPagesDialog : BBPanel
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pViewModel">The view model associated with this view</param>
        public OverlayPagesDialog(OverlayViewModel pViewModel) : base(pViewModel.Title)
        {
            // The view model is stored before the handlers are attached and the view is built,
            // because every handler and InitView read it.
            _viewModel = pViewModel;
            _viewModel.PropertyChanged += PropertyChangedHandler;
            _viewModel.CloseForAlignPoints += _viewModel_CloseForAlignPoints;
            _viewModel.ReOpenAfterAlignPoints += _viewModel_ReOpenAfterAlignPoints;

            // The controls are built before the optional add-layer request, so a property change
            // raised during that request finds the buttons already created; most cases of the
            // handler use them without null checks.
            InitView();
            if (_viewModel.ShouldPresentAddDialogOnOpen)
            {
                _viewModel.InvokePresentAddLayer();
            }
        }

        /// <summary>
        /// The align button's title doubles as the alignment state: AlignPointsPressed compares it
        /// against StrClearAlignment to decide whether to clear or to start aligning.
        /// </summary>
        private void _viewModel_ReOpenAfterAlignPoints(object sender, OverlayViewModel.ReopenOverlayEventArgs e)
        {
            if (e.Selected == OverlayViewModel.ReopenOverlayEventArgs.ReopenOverlayOptions.Successful)
            {
				//Successfully aligned
                _alignPointsButton.Title = Resources.StrClearAlignment;
			}
            else
            {
				//Failed or canceled
                _alignPointsButton.Title = Resources.StrAlignPoints;
			}
            
            // The panel was closed by the CloseForAlignPoints handler, so it is shown modally
            // again here once alignment finishes, whatever the outcome.
            RunModal();
		}

		private void _viewModel_CloseForAlignPoints(object sender, EventArgs e)
		{
			Close();
		}

		#endregion

		#region Actions

		[Export("OkPressed")]
		public override async void OkPressed()
		{
            // The overlay is processed before the panel closes.
            _viewModel.ProcessOverlay();
            Close();
        }

        [Export("CancelPressed")]
        public override async void CancelPressed()
        {
	        // The view model is told to close before the panel itself closes, mirroring the OK
	        // path.
	        _viewModel.Close();
	        Close();
        }

		[Export("AddOpenPressed")]
		public async void AddOpenPressed()
		{
            // Each table button action only forwards to the view model; any change to the layers
            // comes back through PropertyChangedHandler.
            _viewModel.InvokeAddOpenFiles();
        }

        [Export("AddPressed")]
        public async void AddPressed()
        {
	        _viewModel.InvokePresentAddLayer();
        }

        [Export("ModifyPressed")]
        public async void ModifyPressed()
        {
	        _viewModel.InvokePresentEditLayer();
        }

        [Export("DeletePressed")]
        public async void DeletePressed()
        {
	        _viewModel.DeleteLayer();
        }

        [Export("AlignPointsPressed")]
        public async void AlignPointsPressed()
        {
	        // Clearing resets the title right away, while a successful AlignPoints run changes the
	        // title only later, in the ReOpenAfterAlignPoints handler.
	        if (_alignPointsButton.Title == Resources.StrClearAlignment)
	        {
	            _viewModel.ClearAlignment();
	            _alignPointsButton.Title = Resources.StrAlignPoints;
			}
            else
            {
	            _viewModel.AlignPoints();
            }
        }
        
        [Export("DoubleAction")]
        public async void TableDoubleClicked()
        {
			// Nothing happens on a double click with no selected row; otherwise the row index is
			// cast from nint to int and made current before the edit dialog is requested, so the
			// edit targets that row.
			if(_documentsTable.TableView.SelectedRowCount > 0)
            {
                _viewModel.ChangeSelection((int)_documentsTable.TableView.SelectedRow);
                _viewModel.InvokePresentEditLayer();
            }
		}

		#endregion
        
		#region Overrides
        
		/// <summary>
		/// Height of 300 is the total the layers box constraints in InitView are sized against: 20
		/// top, 175 box, 105 bottom.
		/// </summary>
		protected override int Height { get { return 300; } }
        protected override bool HasCancelButton { get { return true; } }
        
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                // Unsubscribing keeps the view model from holding references to this panel and
                // from calling its handlers after disposal.
                _viewModel.PropertyChanged -= PropertyChangedHandler;
                _viewModel.CloseForAlignPoints -= _viewModel_CloseForAlignPoints;
                _viewModel.ReOpenAfterAlignPoints -= _viewModel_ReOpenAfterAlignPoints;
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes the view
        /// </summary>
        private void InitView()
        {
            // Container for the table and the button strip; its own constraints place it in the
            // content view, and the inner views are laid out relative to it.
            _layersBox = new NSView();
            _layersBox.TranslatesAutoresizingMaskIntoConstraints = false;

            _alignPointsButton = CreateButton(Resources.StrAlignPoints,
                new Selector(ALIGN_POINTS_PRESSED));
            _alignPointsButton.TranslatesAutoresizingMaskIntoConstraints = false;
            _alignPointsButton.BezelStyle = NSBezelStyle.Rounded;
            // Initial enabled state only; the "Layers" case of PropertyChangedHandler keeps it
            // current.
            _alignPointsButton.Enabled = _viewModel.AlignPointsEnabled;

            ContentView.AddSubview(_layersBox);
            ContentView.AddSubview(_alignPointsButton);

            NSLayoutConstraint layerBoxHor = NSLayoutConstraint.Create(_layersBox, 
                NSLayoutAttribute.Left, NSLayoutRelation.Equal, ContentView, 
                NSLayoutAttribute.Left, 1, 0);
            NSLayoutConstraint layerBoxRight = NSLayoutConstraint.Create(_layersBox,
                NSLayoutAttribute.Right, NSLayoutRelation.Equal, ContentView,
                NSLayoutAttribute.Right, 1, 0);
            // The 105-point bottom inset leaves room for the align button below the box and for
            // the OK and Cancel buttons, which sit outside this auto layout.
            NSLayoutConstraint layerBoxBot = NSLayoutConstraint.Create(_layersBox,
                NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, ContentView,
                NSLayoutAttribute.Bottom, 1, -105);
            NSLayoutConstraint layerBoxTop = NSLayoutConstraint.Create(_layersBox,
                NSLayoutAttribute.Top, NSLayoutRelation.Equal, ContentView,
                NSLayoutAttribute.Top, 1, 20);
            // The 175-point height, together with the 20-point top and the 105-point bottom, fits
            // the 300-point panel height given by Height.
            NSLayoutConstraint layerBoxHei = NSLayoutConstraint.Create(_layersBox,
                NSLayoutAttribute.Height, NSLayoutRelation.Equal, null,
                NSLayoutAttribute.NoAttribute, 1, 175);

            ContentView.AddConstraints(new []{layerBoxHor, layerBoxRight, layerBoxBot, layerBoxTop, layerBoxHei});

            // The keys here are the names used in the visual format strings below and must match
            // them exactly.
            NSDictionary dictionary = NSDictionary.FromObjectsAndKeys(
                new NSObject[]
                {
                    _layersBox,
                    _alignPointsButton
                },
                new []
                {
                    new NSString("layerBox"),
                    new NSString("alignPoints")
                });
            
            //The dialog is a little wonky because the cancel buttons are not part of the window's
            //textfield auto layout. So we need to manually place it
            ContentView.AddConstraints(
                NSLayoutConstraint.FromVisualFormat(
                    @"H:[alignPoints]-|",
                    0,
                    null,
                    dictionary));

            // Vertical alignment places the align button directly below the layers box, inside the
            // gap left above the OK and Cancel buttons.
            ContentView.AddConstraints(
                NSLayoutConstraint.FromVisualFormat(
                    @"V:[layerBox]-[alignPoints]", 
                    0, 
                    null, 
                    dictionary));

            // The table and button strip are created and added to the layers box here, before the
            // visual format constraints below refer to them.
            InitTableView();
            InitTableButtons();
            
            // A second dictionary because these constraints go on the layers box, whose subviews
            // are the table and strip.
            NSDictionary views = NSDictionary.FromObjectsAndKeys(
                new NSObject[]
                {
                    _documentsTable,
                    _buttonStrip
                },
                new []
                {
                    new NSString("table"),
                    new NSString("buttonStrip")
                });
            
            // Pins the table to both sides of the box; the strip gets its width from the AlignAll
            // options of the vertical format.
            _layersBox.AddConstraints(
                NSLayoutConstraint.FromVisualFormat(
                    @"H:|[table]|",
                    0,
                    null,
                    views));
            
            // The table takes the full width and all the height left over by the button strip,
            // with 5 points between them; the strip is as wide as the table.
            _layersBox.AddConstraints(
                NSLayoutConstraint.FromVisualFormat(
                    @"V:|[table]-5-[buttonStrip]|",
                    NSLayoutFormatOptions.AlignAllLeading | NSLayoutFormatOptions.AlignAllTrailing,
                    null,
                    views));
        }

        private void InitTableView()
        {
            _documentsTable = new TableControl();
            // The four column widths add to 500 points: 200 document, 50 color, 150 layer, 100
            // pages.
            var column = new NSTableColumn("DOCUMENT");
            column.Width = 200;
			column.HeaderCell.StringValue = Resources.StrDocument;
			// The selector name matches the Export name on TableDoubleClicked.
			_documentsTable.TableView.DoubleAction = new Selector(DOUBLE_ACTION);
			_documentsTable.TableView.AddColumn(column);

			var columnColor = new NSTableColumn("COLOR");
			columnColor.Width = 50;
			columnColor.MinWidth = 50;
			columnColor.HeaderCell.StringValue = Resources.StrColor;
			_documentsTable.TableView.AddColumn(columnColor);

			var columnLayer = new NSTableColumn("LAYER");
			columnLayer.Width = 150;
			columnLayer.HeaderCell.StringValue = Resources.StrLayer;
			_documentsTable.TableView.AddColumn(columnLayer);

			var columnPages = new NSTableColumn("PAGES");
			columnPages.Width = 100;
			columnPages.HeaderCell.StringValue = Resources.StrPages;
			_documentsTable.TableView.AddColumn(columnPages);
            
            // Row data and cell views both come from the view model; the delegate also receives
            // the table view it serves.
            _documentsTable.TableView.Source = new OverlayTableDataSource(_viewModel);
            _documentsTable.TableView.Delegate = new OverlayTableDelegate(_viewModel, _documentsTable.TableView);
            _documentsTable.TranslatesAutoresizingMaskIntoConstraints = false;
            _layersBox.AddSubview(_documentsTable);
        }
        
        private void InitTableButtons()
        {
            // The strip lays out its buttons aligned to the right.
            _buttonStrip = new ButtonStripView(ButtonLayoutTypeEnum.Right);

            // The order in which buttons are added to this list is the order passed to the strip:
            // add open files, add, modify, delete.
            List<NSButton> defaultButtons = new List<NSButton>();
            _addOpenFilesButton = CreateButton(Resources.StrAddOpenFiles,
                new Selector(ADD_OPEN_PRESSED));
            _addOpenFilesButton.TranslatesAutoresizingMaskIntoConstraints = false;
            _addOpenFilesButton.BezelStyle = NSBezelStyle.Rounded;
            // Enabled states start from the view model and are kept current by
            // PropertyChangedHandler; the plain Add button is never disabled.
            _addOpenFilesButton.Enabled = _viewModel.AddOpenDocsEnabled;
            defaultButtons.Add(_addOpenFilesButton);
            
            _addFileButton = CreateButton(Resources.Add,
                new Selector(ADD_PRESSED));
            _addFileButton.TranslatesAutoresizingMaskIntoConstraints = false;
            _addFileButton.BezelStyle = NSBezelStyle.Rounded;
            defaultButtons.Add(_addFileButton);
            
            _modifyLayerButton = CreateButton(Resources.StrModify,
                new Selector(MODIFY_PRESSED));
            _modifyLayerButton.TranslatesAutoresizingMaskIntoConstraints = false;
            _modifyLayerButton.BezelStyle = NSBezelStyle.Rounded;
            _modifyLayerButton.Enabled = _viewModel.ModifyDeleteEnabled;
            defaultButtons.Add(_modifyLayerButton);
            
            _deleteLayerButton = CreateButton(Resources.StrDelete,
                new Selector(DELETE_PRESSED));
            _deleteLayerButton.TranslatesAutoresizingMaskIntoConstraints = false;
            _deleteLayerButton.BezelStyle = NSBezelStyle.Rounded;
            // Modify and Delete share one view model flag, so they are always enabled or disabled
            // together.
            _deleteLayerButton.Enabled = _viewModel.ModifyDeleteEnabled;
            defaultButtons.Add(_deleteLayerButton);
            
            _buttonStrip.SetButtons(defaultButtons);
            _layersBox.AddSubview(_buttonStrip);
        }

        #endregion

        #region Methods

        private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            // Property names are matched as plain strings; any other name is ignored.
            switch (e.PropertyName)
            {
                case "Layers":
                    // Null-conditional access tolerates a change raised before the table exists,
                    // and the align button is refreshed too since its availability depends on the
                    // layers.
                    _documentsTable?.TableView?.ReloadData();
                    _alignPointsButton.Enabled = _viewModel.AlignPointsEnabled;
                    break;
                case "ModifyDeleteEnabled":
                    _modifyLayerButton.Enabled = _viewModel.ModifyDeleteEnabled;
                    _deleteLayerButton.Enabled = _viewModel.ModifyDeleteEnabled;
                    break;
                case "AddOpenDocsEnabled":
                    _addOpenFilesButton.Enabled = _viewModel.AddOpenDocsEnabled;
                    break;
            }
        }
        
        #endregion

        #region Fields

        /// <summary>
        /// Each selector string must equal the Export name of its action method, or the button will
        /// not reach it.
        /// </summary>
        private const string ADD_OPEN_PRESSED = "AddOpenPressed";
        private const string ADD_PRESSED = "AddPressed";
        private const string MODIFY_PRESSED = "ModifyPressed";
        private const string DELETE_PRESSED = "DeletePressed";
        private const string ALIGN_POINTS_PRESSED = "AlignPointsPressed";
        private const string DOUBLE_ACTION = "DoubleAction";
        
		/// <summary>
		/// Read-only and shared by every handler; the remaining fields are set once in InitView and
		/// its helpers.
		/// </summary>
		private readonly OverlayViewModel _viewModel;
		private NSView _layersBox;
		private TableControl _documentsTable;
		private NSButton _addOpenFilesButton;
		private NSButton _addFileButton;
		private NSButton _modifyLayerButton;
		private NSButton _deleteLayerButton;
		private NSButton _alignPointsButton;
		private ButtonStripView _buttonStrip;

        #endregion
    }
}
