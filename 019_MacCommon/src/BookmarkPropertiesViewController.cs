/*
 * Sets up the bookmark properties panel. Each constructor calls Initialize, which loads the
 * BookmarkPropertiesView nib with this controller as owner, localizes the labels, fills the color
 * picker and binds the controls to a BookmarkPropertiesViewModel. Only the view-model constructor
 * supplies that model, so the handle and coder paths get the title and color bindings but no
 * style, default or command wiring.
 */
using System;
using System.Linq;
using AppKit;
using Mirilix.Apple.Resources;
using Resources = Mirilix.Apple.Resources.Resources;
using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.Interfaces;
using ElriLio.UIControls;
using Foundation;
using Xamarin.Forms.Mac;

namespace Mac.Common
{
    [Register("BookmarkPropertiesViewController")]
    public class BookmarkPropertiesViewController : NSViewController
    {
        #region Constructors

        /// <summary>
        /// Set only by the IViewModel constructor, before Initialize runs. It is null there too
        /// when the argument is not a BookmarkPropertiesViewModel, because the as cast yields null
        /// rather than throwing.
        /// </summary>
        private BookmarkPropertiesViewModel _vm;

        // Called when created from unmanaged code
        public BookmarkPropertiesViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }
		
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public BookmarkPropertiesViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
		public BookmarkPropertiesViewController (IViewModel pViewModel) : base ("BookmarkPropertiesView", NSBundle.MainBundle)
		{
			_vm = pViewModel as BookmarkPropertiesViewModel;
		    Initialize ();
		}
		
        // Shared initialization code
        private void Initialize ()
        {
            // Loading the nib with this as owner is what connects the [Outlet] properties, and
            // every outlet access below would hit null without it.
            NSBundle.MainBundle.LoadNibNamed ("BookmarkPropertiesView", this, out NSArray _);

            _titleLabel.StringValue = Resources.StrTitle;
            _styleLabel.StringValue = Resources.StrStyle;
            _colorLabel.StringValue = Resources.StrColor;
            _okButton.Title = Resources.StrOk;
            _cancelButton.Title = Resources.StrCancel;
            _defaultButton.StringValue = Resources.StrSetAsDefault;

            _colorField.ItemsSource = new BBStyledColorPickerColors(false);

            // Alter the style buttons
            _styleButtons.SetLabel(string.Empty, 0);
            // Segment 0 is bold and segment 1 is italic, and the Activated handler below reads
            // those same indices back.
            _styleButtons.SetLabel(string.Empty, 1);
            _styleButtons.SetImage(ImageUtilities.GetImage(Resources.ImageBold), 0);
            _styleButtons.SetImage(ImageUtilities.GetImage(Resources.ImageItalic), 1);

            // Color converter for the color picker
            var converter = new Converters.ColorConverter();

            // Setup bindings
            _titleField.SetTwoWayBinding("StringValue", "BookmarkTitle", _vm, "Changed");
            // ColorConverter translates between the model's BBColor and the picker's NSColor, and
            // the picker writes its value back on ColorSelected.
            _colorField.SetTwoWayBinding("SelectedColor", "Color", _vm, "ColorSelected", converter);
            // Controllers created from a nib or handle have no view model to bind to.
            if (_vm == null)
                return;
            _defaultButton.BindToCommand(_vm, nameof(_vm.SetAsDefaultCommand));
            // CanSetAsDefault is read once here, so a later change to it does not show or hide the
            // button.
            _defaultButton.Hidden = !_vm.CanSetAsDefault;

            if (_vm.IsBold)
                _styleButtons.SelectSegment(0);

            if (_vm.IsItalic)
                _styleButtons.SelectSegment(1);

            // Each activation writes both flags, so clicking either segment also resyncs the other
            // flag from the control state.
            _styleButtons.Activated += (sender, e) =>
            {
                _vm.IsBold = _styleButtons.IsSelectedForSegment(0);
                _vm.IsItalic = _styleButtons.IsSelectedForSegment(1);
            };

            _okButton.BindToCommand(_vm, nameof(_vm.OkCommand));
            _cancelButton.BindToCommand(_vm, nameof(_vm.CancelCommand));
            
        }

        #endregion

        #region Properties

        /// <summary>
        /// Typed accessor over NSViewController.View. The cast throws InvalidCastException if the
        /// loaded view is not a BookmarkPropertiesView.
        /// </summary>
        public new BookmarkPropertiesView View => (BookmarkPropertiesView)base.View;

        #endregion

        #region Outlets

        /// <summary>
        /// The nib loader fills these private outlet properties, and they stay null until
        /// LoadNibNamed in Initialize has run.
        /// </summary>
        [Outlet]
        private NSButton _cancelButton { get; set; }

        [Outlet]
        private BBStyledColorPickerButton _colorField { get; set; }

        [Outlet]
        private BBStyledTextLabel _colorLabel { get; set; }

        [Outlet]
        private NSButton _defaultButton { get; set; }

        [Outlet]
        private NSButton _okButton { get; set; }

        [Outlet]
        private NSSegmentedControl _styleButtons { get; set; }

        [Outlet]
        private BBStyledTextLabel _styleLabel { get; set; }

        [Outlet]
        private BBStyledTextField _titleField { get; set; }

        [Outlet]
        private BBStyledTextLabel _titleLabel { get; set; }

        /// <summary>
        /// Each outlet is disposed and set to null after a null check, so a second call, or an
        /// outlet that was never connected, is skipped without error.
        /// </summary>
        private void ReleaseDesignerOutlets ()
        {
            if (_okButton != null) {
                _okButton.Dispose ();
                _okButton = null;
            }

            if (_cancelButton != null) {
                _cancelButton.Dispose ();
                _cancelButton = null;
            }

            if (_defaultButton != null) {
                _defaultButton.Dispose ();
                _defaultButton = null;
            }

            if (_colorField != null) {
                _colorField.Dispose ();
                _colorField = null;
            }

            if (_colorLabel != null) {
                _colorLabel.Dispose ();
                _colorLabel = null;
            }

            if (_styleButtons != null) {
                _styleButtons.Dispose ();
                _styleButtons = null;
            }

            if (_styleLabel != null) {
                _styleLabel.Dispose ();
                _styleLabel = null;
            }

            if (_titleField != null) {
                _titleField.Dispose ();
                _titleField = null;
            }

            if (_titleLabel != null) {
                _titleLabel.Dispose ();
                _titleLabel = null;
            }
        }

        #endregion
    }
}
