/*
 * Runs the formula editor for a custom markup column: an expression text field, an autocomplete
 * table of formula terms, and a content view that hosts the numeric settings controller. The
 * field's text is bound two-way to the dropdown view model, and the table and content view are
 * shown alternately, swapped by IsPopupOpen. Keys typed in the field go through ForwardCommand,
 * which moves the table selection, inserts the selected term or closes the list. A double-click on
 * a row reaches Autocomplete through the exported selector. SaveCursorIndex keeps the caret
 * position from the last edit, so a term can still be inserted there after the field has lost
 * focus.
 */
using System;

using AppKit;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.MarkupColumns;
using ValviDor.ViewModel.Core.MarkupColumns.CustomColumns;
using Foundation;
using ObjCRuntime;
using Xamarin.Forms.Mac;
namespace Mac.Common.UI.Common.Dialogs.MarkupColumns
{
    /// <summary>
    /// Registered under this name so the XIB's custom view class resolves to this type; it adds no
    /// behaviour beyond NSView.
    /// </summary>
    [Register("CustomColumnFormulaView")]
    public class CustomColumnFormulaView : NSView
    {
        #region Constructors

        // Called when created from unmanaged code
        public CustomColumnFormulaView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public CustomColumnFormulaView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Shared initialization code
        private void Initialize()
        {
        }

        #endregion Constructors
    }

    [Register("CustomColumnFormulaViewController")]
    public class CustomColumnFormulaViewController : NSViewController
    {
        #region Members

        private CreateCustomColumnFormulaViewModel _vm;
		/// <summary>
		/// Caret location saved when editing of the expression field ends; Autocomplete hands it to
		/// the view model when the field has no active editor.
		/// </summary>
		private int _cursorIndex = 0;

		/// <summary>
		/// Used both by the Export on Autocomplete and by the table's DoubleAction, so the two
		/// always name the same selector.
		/// </summary>
		private const string CC_FORMULA_EXPRESSION_AUTOCOMPLETE = "cc_formula_expression_autocomplete";

		#endregion Members


		#region Property Definitions

		[Outlet]
		ContentView ContentView { get; set; }

		[Outlet]
		BBStyledTextField ExpressionField { get; set; }

		[Outlet]
		BBStyledTextLabel ExpressionLabel { get; set; }

		[Outlet]
		BBStyledTableView TableView { get; set; }

		#endregion Properties


		#region Constructors

		// Called when created from unmanaged code
		public CustomColumnFormulaViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public CustomColumnFormulaViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public CustomColumnFormulaViewController() : base("CustomColumnFormulaView", NSBundle.MainBundle)
        {
            Initialize();
        }

        // Shared initialization code
        private void Initialize()
        {
        }

        #endregion Constructors

        #region Properties

        // Strongly typed view accessor
        public new CustomColumnFormulaView View
        {
            get
            {
                // The cast throws InvalidCastException if the loaded root view is not a
                // CustomColumnFormulaView.
                return (CustomColumnFormulaView)base.View;
            }
        }

        #endregion //Properties


        #region Privates Methods

        /// <summary>
        /// Disposes each outlet that is set and then clears the property, so a repeated call finds
        /// nothing left to dispose.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (ContentView != null)
            {
                ContentView.Dispose();
                ContentView = null;
            }

            if (ExpressionField != null)
            {
                ExpressionField.Dispose();
                ExpressionField = null;
            }

            if (ExpressionLabel != null)
            {
                ExpressionLabel.Dispose();
                ExpressionLabel = null;
            }

            if (TableView != null)
            {
                TableView.Dispose();
                TableView = null;
            }
        }

        #endregion Private Methods


        #region Public Methods

        public CustomColumnFormulaViewController(ICustomColumnViewModel pViewModel) : base("CustomColumnFormulaView", NSBundle.MainBundle)
        {
            // The as cast gives null for any other view model type, and ViewDidLoad dereferences
            // _vm, so callers must pass a CreateCustomColumnFormulaViewModel.
            _vm = pViewModel as CreateCustomColumnFormulaViewModel;
            Initialize();
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            ExpressionLabel.StringValue = Mirilix.Core.Localization.Properties.Resources.StrExpressionColon;

            // The field pushes its text to ExpressionDropdownVM.StringValue on each Changed event
            // and shows the view model's value back.
            ExpressionField.SetTwoWayBinding<CreateCustomColumnFormulaViewModel>("StringValue",
                source => source.ExpressionDropdownVM.StringValue,
                _vm,
                "Changed"
            );

            // Lets ForwardCommand see the field's arrow, return and cancel commands before the
            // field acts on them.
            ExpressionField.DoCommandBySelector = ForwardCommand;

            ExpressionField.EditingEnded += SaveCursorIndex;

            var viewControllerMapper = new ViewControllerMapper();
            viewControllerMapper.Add(typeof(NumericPropertiesViewModel), component => new CustomColumnNumericViewController(component as NumericPropertiesViewModel));

            ContentView.Mapper = viewControllerMapper;
            ContentView.Content = _vm.NumericViewModel;

            // The numeric settings are hidden while the popup is open, and the negated binding
            // below hides the term list while it is closed, so exactly one of them is visible at a
            // time.
            ContentView.SetOneWayBinding<CreateCustomColumnFormulaViewModel>("Hidden",
                source => source.IsPopupOpen,
                _vm
                );

            // Binding the scroll view rather than the table hides the list together with its
            // scroll frame.
            TableView.EnclosingScrollView.SetOneWayBinding<CreateCustomColumnFormulaViewModel>("Hidden",
                source => source.IsPopupOpen,
                _vm,
                new BoolNegationConverter()
            );

            var autocompleteTableSource = new AutoCompleteDropdownTableSource<ColumnFormulaTermData>(TableView);

            autocompleteTableSource.BindCollection("DropdownCollection", _vm.ExpressionDropdownVM);

            // Keeps the highlighted row and ExpressionDropdownVM.SelectedItem in step, so
            // arrow-key moves made in the view model show in the table and a clicked row becomes
            // the item Autocomplete inserts.
            autocompleteTableSource.SetTwoWayBinding<CreateCustomColumnFormulaViewModel>(
                nameof(autocompleteTableSource.SelectedObject),
                source => source.ExpressionDropdownVM.SelectedItem,
                _vm,
                "PropertyChanged"
            );

            TableView.Source = autocompleteTableSource;

            TableView.DoubleAction = new Selector(CC_FORMULA_EXPRESSION_AUTOCOMPLETE);

            // Turns off rubber-band bouncing when the list is scrolled past its ends.
            TableView.EnclosingScrollView.VerticalScrollElasticity = NSScrollElasticity.None;
        }

		private void SaveCursorIndex(object sender, EventArgs e)
		{
			// Location is the start of the current selection, which for a plain caret is its
			// position; the cast narrows the platform integer to int.
			_cursorIndex = (int)ExpressionField.CurrentEditor.SelectedRange.Location;
		}

		[Export(CC_FORMULA_EXPRESSION_AUTOCOMPLETE)]
        private void Autocomplete()
        {
            // With nothing selected only the final hide command runs, so the dropdown still
            // closes.
            if ( _vm.ExpressionDropdownVM.SelectedItem != null)
            {
                // A null CurrentEditor means the field is not being edited, so the view model is
                // given the position saved by SaveCursorIndex instead.
                if ( ExpressionField.CurrentEditor == null)
                {
                    _vm.ExpressionDropdownVM.CursorIndex = _cursorIndex;
                }
                
                _vm.ExpressionDropdownVM.AddTermToExpressionCommand.Execute(null);

                // Focus returns to the field first because the next lines set the caret through
                // its CurrentEditor.
                ExpressionField.BecomeFirstResponder();

                var location = _vm.ExpressionDropdownVM.EndOfRecentlyAddedTermIndex;
                // A zero-length range puts the caret at the end of the new term with nothing
                // selected; an index of 7 gives the range (7, 0).
                ExpressionField.CurrentEditor.SelectedRange = new NSRange(location, 0);
            }
            _vm.HideAutoCompleteDropdownCommand.Execute(null);
        }

        private bool ForwardCommand(NSControl pControl, NSTextView pTextView, Selector pSelector)
        {
            // Returning true tells AppKit the command was consumed and skips the field's own
            // handling; false lets the field handle it as usual.
            bool handled = true;

            switch (pSelector.Name)
            {
                case "moveDown:":
                    _vm.ExpressionDropdownVM.MoveSelectedToNextItemCommand.Execute(null);
                    break;
                case "moveUp:":
                    _vm.ExpressionDropdownVM.MoveSelectedToPreviousItemCommand.Execute(null);
                    break;
                // Return inserts the selected term, and since it is marked handled the field's
                // default action for it does not run.
                case "insertNewline:":
                    Autocomplete();
                    break;
                case "cancelOperation:":
                case "cancel:":
                    _vm.HideAutoCompleteDropdownCommand.Execute(null);
                    break;
                // Left and right still move the caret because handled is false, but they close the
                // dropdown first.
                case "moveLeft:":
                case "moveRight:":
                    handled = false;
                    _vm.HideAutoCompleteDropdownCommand.Execute(null);
                    break;
                default:
                    handled = false;
                    break;
            }

            return handled;
        }

        #endregion Public Methods
    }
}
