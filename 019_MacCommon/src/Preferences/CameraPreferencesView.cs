/*
 * Preferences panel with a camera section (photo and video resolution) and an image-from-file
 * section (image resolution), split by a separator. Each drop-down is built from an option box on
 * the view model's model, starting from the view model's current value. Choosing an item writes
 * its index straight back to the view model. The constructor creates every control before laying
 * them out, because the constraint calls refer to the fields that SetupControls fills.
 */
using System;
using AppKit;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using Mirilix.Types.Core.Enums;
using CoreGraphics;
using MacUIControls;
using ConstraintUtilities = MacUIControls.ConstraintUtilities;
using ElriLio.UIControls;
using PlatformCommon;

namespace Mac.Common.Preferences
{
    public class CameraPreferencesView : NSView
    {
        private CameraPreferencesViewModel _viewModel;

        private BBStyledTextLabel _cameraLabel;

        private BBStyledTextLabel _photoLabel;
        private BBStyledDropdownButtonDefault _photoDropdown;

        private BBStyledTextLabel _videoLabel;
        private BBStyledDropdownButtonDefault _videoDropdown;

        private BBStyledSeparator _separator;

        private BBStyledTextLabel _imageFromFileLabel;

        private BBStyledTextLabel _imageLabel;
        private BBStyledDropdownButtonDefault _imageDropdown;

        public CameraPreferencesView(CameraPreferencesViewModel pViewModel)
        {
            // Lets the host place this view with Auto Layout constraints instead of an
            // autoresizing mask.
            TranslatesAutoresizingMaskIntoConstraints = false;

            _viewModel = pViewModel;
            SetupControls();
            SetupConstraints();
        }

        private void SetupControls()
        {
            _cameraLabel = new BBStyledTextLabel(Resources.StrCamera);
            _cameraLabel.Font = Fonts.DefaultBoldBBFont;
            AddSubview(_cameraLabel);

            _photoLabel = new BBStyledTextLabel(Resources.StrPhotoResolutionColon);
            AddSubview(_photoLabel);
            // The helper is given this view, the option box and the current value, and returns the
            // drop-down that the layout code then positions.
            _photoDropdown = PreferencesUtility.AddDropdown(this, _viewModel.ThisModel.CameraBox.PhotoResolution, _viewModel.PhotoResolution);
            _photoDropdown.Activated += (object sender, EventArgs e) =>
            {
                // IndexOfSelectedItem is a native integer, so it is cast to int. The stored value
                // is the chosen item's position in the list, not its text.
                _viewModel.PhotoResolution = (int)_photoDropdown.IndexOfSelectedItem;
            };

            _videoLabel = new BBStyledTextLabel(Resources.StrVideoResolutionColon);
            AddSubview(_videoLabel);
            _videoDropdown = PreferencesUtility.AddDropdown(this, _viewModel.ThisModel.CameraBox.VideoResolution, _viewModel.VideoResolution);
            _videoDropdown.Activated += (object sender, EventArgs e) =>
            {
                _viewModel.VideoResolution = (int)_videoDropdown.IndexOfSelectedItem;
            };

            // A horizontal rule that separates the camera settings from the image-from-file
            // settings.
            _separator = new BBStyledSeparator(Orientation.Horizontal); 
            AddSubview(_separator);

            _imageFromFileLabel = new BBStyledTextLabel(Resources.StrImageFromFile);
            _imageFromFileLabel.Font = Fonts.DefaultBoldBBFont;
            AddSubview(_imageFromFileLabel);

            _imageLabel = new BBStyledTextLabel(Resources.StrImageResolutionColon);
            AddSubview(_imageLabel);
            _imageDropdown = PreferencesUtility.AddDropdown(this, _viewModel.ThisModel.ImageFromFileBox.ImageResolution, _viewModel.ImageResolution);
            _imageDropdown.Activated += (object sender, EventArgs e) =>
            {
                _viewModel.ImageResolution = (int)_imageDropdown.IndexOfSelectedItem;
            };
        }

        private void SetupConstraints()
        {
            // Anchors the top of the stack, and every later vertical position follows from this
            // label.
            ConstraintUtilities.SetPositionFromTop(this, _cameraLabel, 1);

            // Only section headers, drop-downs and the separator are stacked. The labels take
            // their vertical position from the pairing below. Gaps are 10 points within a section
            // and 20 points around the separator.
            ConstraintUtilities.ArrangeControlsVertically(this, 10, _cameraLabel, _photoDropdown, _videoDropdown);
            ConstraintUtilities.ArrangeControlsVertically(this, 20, _videoDropdown, _separator, _imageFromFileLabel);
            ConstraintUtilities.ArrangeControlsVertically(this, 10, _imageFromFileLabel, _imageDropdown);

            // Each label is vertically centred on its own drop-down, so moving a drop-down also
            // moves its label.
            ConstraintUtilities.CenterAlignControlsInPairs(this, _photoLabel, _photoDropdown, _videoLabel, _videoDropdown, _imageLabel, _imageDropdown);

            // Pins the last drop-down to the bottom, which gives the view a height set by its
            // content.
            ConstraintUtilities.SetPositionFromBottom(this, _imageDropdown, -10);

            // Section headers sit at a fixed left inset. The row labels are right-aligned at the
            // edge of the widest label, so their colons line up.
            ConstraintUtilities.LeftAlignControls(this, 17, _cameraLabel, _imageFromFileLabel);
            ConstraintUtilities.RightAlignControlsToWidestView(this, 37, _photoLabel, _videoLabel, _imageLabel);
            ConstraintUtilities.LeftAlignControls(this, _photoDropdown, _videoDropdown, _imageDropdown);
            // Only the photo row is tied horizontally to its label. The other drop-downs follow it
            // through the left alignment just above.
            ConstraintUtilities.SetPositionToRightOfReference(this, _photoLabel, _photoDropdown, -5);

            ConstraintUtilities.SetComponentWidth(this, _photoDropdown, 200);
            ConstraintUtilities.SetComponentWidth(this, _videoDropdown, 200);
			ConstraintUtilities.SetComponentWidth(this, _imageDropdown, 200);

			// The separator gets 20-point padding on both sides and stretches across the view.
			ConstraintUtilities.ApplyHorizontalPaddingConstraint(this, _separator, 20f, 1000f);

            // Keeps at least 20 points between the drop-downs and the right edge, which gives the
            // view a minimum width.
            ConstraintUtilities.SetMinimumDistanceToParentsRight(this, -20, _photoDropdown, _videoDropdown, _imageDropdown);
        }
    }
}
