/*
 * Builds a one-row font editor for header and footer text: a font popup, a size popup, a color
 * swatch, and bold, italic and underline toggles, all tied both ways to a FontChooserViewModel.
 * User actions write into the view model, and its PropertyChanged events drive the controls back.
 * Each font change re-checks which styles the current family offers and clears bold or italic when
 * the family lacks them. Colors come either from a popover opened by the swatch or from the shared
 * color panel through a notification observer, which is removed when the hosting window closes.
 */
using System;
using AppKit;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using ElriLio.PDF.Adapter;
using ElriLio.UIControls;
using Mirilix.PDF.Fonts.Cache.FontItem;
using CoreGraphics;
using Foundation;
using Mac.Common.Controls;
using MacUIControls;
using ConstraintUtilities = MacUIControls.ConstraintUtilities;
using PlatformCommon.HeaderFooter;

namespace Mac.Common.Dialogs.HeadersFooters
{
    public class FontChooserPanel : NSView
    {
        /// <summary>
        /// These are the sizes in points of the panel and its controls. The row built in
        /// SetLayoutConstraints takes 470 of the 520-point panel width.
        /// </summary>
        public const int PANEL_HEIGHT = 30;
        public const int PANEL_WIDTH = 520;
        public const int FONT_POPUP_WIDTH = 240;
        public const int FONT_POPUP_HEIGHT = 20;
        public const int FONT_SIZE_POPUP_WIDTH = 50;
        public const int FONT_SIZE_POPUP_HEIGHT = 20;
        public const int COLOR_BUTTON_WIDTH = 20;
        public const int COLOR_BUTTON_HEIGHT = 20;
        public const int BUTTON_WIDTH = 20;
        public const int BUTTON_HEIGHT = 20;

        private FontChooserViewModel _viewModel;
        /// <summary>
        /// Holds the token returned by the notification center for the color panel observer.
        /// RemoveColorChangedObserver uses it to unregister exactly this observer, then sets it to
        /// null so removal happens only once.
        /// </summary>
        private NSObject _colorChangedObserver;

        public FontChooserPanel (FontChooserViewModel pViewModel)
        {
            _viewModel = pViewModel;
            TranslatesAutoresizingMaskIntoConstraints = false;
            // Height must be set before SetLayoutConstraints runs, because
            // ComponentDistanceFromTop derives every control's vertical offset from it.
            this.Height = FontChooserPanel.PANEL_HEIGHT;
            this.Width = FontChooserPanel.PANEL_WIDTH;
            // Controls are created before constraints are added, because the constraint helpers
            // and the visual format refer to them.
            CreateComponents ();
            SetLayoutConstraints ();

            // The handler is subscribed before UpdateBoldAndItalicEnabledState runs at the end, so
            // any flag that call clears can reach the style buttons through the handler.
            _viewModel.PropertyChanged += ViewModel_PropertyChanged;

            ColorButton.BackgroundColor = GetColorFromViewModel ();
            // Items must exist before SelectItem, which picks by index. The popups are driven by
            // the view model's indexes, so item order must match the view model's lists.
            FontSizePopup.AddItems (_viewModel.FontSizes);
            FontSizePopup.SelectItem (_viewModel.CurrentFontSizeIndex);

            FontPopup.Activated += FontPopup_Activated;
            FontSizePopup.Activated += FontSizePopup_Activated;

            // The font menu is built by hand so each entry can carry its preview image. Items are
            // added in FontList.Items order, which keeps CurrentFontIndex and the popup index in
            // step.
            NSMenu fontPopupMenu = new NSMenu ();
            FontPopup.Menu = fontPopupMenu;
            foreach (var item in _viewModel.FontList.Items)
            {
                var menuItem = new NSMenuItem ();
                menuItem.Image = item.Image != null ? (item.Image as BBImageMac).ToNSImage( ) : null;
                menuItem.Title = item.Title;
                fontPopupMenu.AddItem (menuItem);
            }
            FontPopup.SelectItem (_viewModel.CurrentFontIndex);

            BoldButton.Toggled = _viewModel.IsBold;
            ItalicButton.Toggled = _viewModel.IsItalic;
            UnderlineButton.Toggled = _viewModel.IsUnderline;

            NSColorPanel.SharedColorPanel.SetFrameTopLeftPoint (new CGPoint (0, 0));
            // The observer listens only to the shared color panel, so color notifications from
            // other panels do not reach this view model.
            _colorChangedObserver = NSNotificationCenter.DefaultCenter.AddObserver (NSColorPanel.ColorChangedNotification, ColorChanged, NSColorPanel.SharedColorPanel);

            UpdateBoldAndItalicEnabledState ();
        }

        private void ColorChanged (NSNotification pNotification)
        {
            var colorPanel = pNotification.Object as NSColorPanel;
            CGColor nativeColor = colorPanel.Color.CGColor;
            // Only the first three components are read, as red, green and blue. A color with fewer
            // components, such as gray plus alpha, is ignored. Each value from 0 to 1 is scaled
            // and truncated, so 0.5 becomes 127.
            if (nativeColor != null && nativeColor.NumberOfComponents >= 3)
            {
                _viewModel.Color = BBColor.FromArgb( (int)(nativeColor.Components [0] * 255), (int)(nativeColor.Components [1] * 255), (int)(nativeColor.Components [2] * 255));
            }
        }

        /// <summary>
        /// The dialog holding the panel is made anew each time it opens, so the observer is removed
        /// once its window closes.
        /// </summary>
        public override void ViewDidMoveToWindow ()
        {
            base.ViewDidMoveToWindow ();
            // Window is null when the view leaves a window, so the close handler is attached only
            // when the view enters one. RemoveColorChangedObserver checks for null first, so
            // several attached handlers do no harm.
            if (Window != null)
                Window.WillClose += (sender, e) => RemoveColorChangedObserver ();
        }

        private void RemoveColorChangedObserver ()
        {
            if (_colorChangedObserver != null)
            {
                NSNotificationCenter.DefaultCenter.RemoveObserver (_colorChangedObserver);
                _colorChangedObserver = null;
            }
        }

        void FontPopup_Activated (object sender, EventArgs e)
        {
            // The selected popup position becomes the view model's font index, cast from nint to
            // int.
            _viewModel.CurrentFontIndex = (int)FontPopup.IndexOfSelectedItem;
        }

        void FontSizePopup_Activated (object sender, EventArgs e)
        {
            _viewModel.CurrentFontSizeIndex = (int)FontSizePopup.IndexOfSelectedItem;
        }

        public int Height
        {
            get;
            set;
        }

        public int Width
        {
            get;
            set;
        }

        /// <summary>
        /// This centers the 20-point controls vertically: with Height 30 the offset is (30 - 20) /
        /// 2 = 5. Integer division rounds down when the difference is odd.
        /// </summary>
        public int ComponentDistanceFromTop
        {
            get
            {
                return (this.Height - FontChooserPanel.COLOR_BUTTON_HEIGHT) / 2;
            }
        }

        public NSPopUpButton FontPopup
        {
            get;
            private set;
        }

        public NSPopUpButton FontSizePopup
        {
            get;
            private set;
        }

        public ColorPickerButton ColorButton
        {
            get;
            private set;
        }

        public BBColorPopover ColorPopover
        {
            get;
            private set;
        }

        public FontStyleButton BoldButton
        {
            get;
            private set;
        }

        public FontStyleButton ItalicButton
        {
            get;
            private set;
        }

        public FontStyleButton UnderlineButton
        {
            get;
            private set;
        }

        /// <summary>
        /// Each control opts out of autoresizing-mask constraints and is added as a subview so
        /// SetLayoutConstraints can place it. The style buttons take their first toggled state from
        /// the view model here.
        /// </summary>
        private void CreateComponents ()
        {
            FontPopup = new NSPopUpButton ();
            FontPopup.TranslatesAutoresizingMaskIntoConstraints = false;
            AddSubview (FontPopup);

            FontSizePopup = new NSPopUpButton ();
            FontSizePopup.TranslatesAutoresizingMaskIntoConstraints = false;
            AddSubview (FontSizePopup);

            ColorButton = new ColorPickerButton ();
            ColorButton.TranslatesAutoresizingMaskIntoConstraints = false;
            // The swatch has an empty title and no border, so its custom drawing is its whole
            // look.
            ColorButton.SetButtonType (NSButtonType.MomentaryPushIn);
            ColorButton.Title = string.Empty;
            ColorButton.Activated += ColorButton_Clicked;
            ColorButton.Bordered = false;
            AddSubview (ColorButton);

            BoldButton = AddStyleButton (Mirilix.Apple.Resources.Resources.ImageBold);
            ItalicButton = AddStyleButton (Mirilix.Apple.Resources.Resources.ImageItalic);
            UnderlineButton = AddStyleButton (Mirilix.MacCommon.Properties.ResourcesMac.Underline);

            BoldButton.Toggled = _viewModel.IsBold;
            ItalicButton.Toggled = _viewModel.IsItalic;
            UnderlineButton.Toggled = _viewModel.IsUnderline;

            BoldButton.Activated += BoldButton_Clicked;
            ItalicButton.Activated += ItalicButton_Clicked;
            UnderlineButton.Activated += UnderlineButton_Clicked;
        }

        /// <summary>
        /// Creates a borderless toggle-type button with an image loaded through ImageUtilities from
        /// the given resource, and adds it as a subview. Its placement comes from
        /// SetButtonConstraint and the visual format.
        /// </summary>
        private FontStyleButton AddStyleButton (string pImageFile)
        {
            FontStyleButton button = new FontStyleButton ();
            button.Bordered = false;
            button.TranslatesAutoresizingMaskIntoConstraints = false;
            button.SetButtonType (NSButtonType.Toggle);
            button.Image = ImageUtilities.GetImage (pImageFile);

            AddSubview (button);

            return button;
        }

        private void PopupEventHandler (object sender, EventArgs e)
        {
        }

        private void SetLayoutConstraints ()
        {
            ConstraintUtilities.SetComponentWidth (this, FontPopup, FontChooserPanel.FONT_POPUP_WIDTH);
            ConstraintUtilities.SetComponentHeight (this, FontPopup, FontChooserPanel.FONT_POPUP_HEIGHT);

            ConstraintUtilities.SetComponentWidth (this, FontSizePopup, FontChooserPanel.FONT_SIZE_POPUP_WIDTH);
            ConstraintUtilities.SetComponentHeight (this, FontSizePopup, FontChooserPanel.FONT_SIZE_POPUP_HEIGHT);

            ConstraintUtilities.SetPositionFromTop (this, FontPopup, ComponentDistanceFromTop);
            ConstraintUtilities.SetPositionFromTop (this, FontSizePopup, ComponentDistanceFromTop);

            SetButtonConstraint (ColorButton);
            SetButtonConstraint (BoldButton);
            SetButtonConstraint (ItalicButton);
            SetButtonConstraint (UnderlineButton);

            var viewsDictionary = NSMutableDictionary.FromObjectsAndKeys (
                new NSObject[] { FontPopup, FontSizePopup, ColorButton, BoldButton, ItalicButton, UnderlineButton },
                new NSObject[] { new NSString ("FontPopup"), new NSString ("FontSizePopup"), new NSString ("ColorButton"), new NSString ("BoldButton"), new NSString ("ItalicButton"), new NSString ("UnderlineButton") });
            // Places the controls left to right from the leading edge: font popup, an 80-point
            // gap, size popup, then the swatch and the three style buttons 5 points apart. With
            // the fixed widths the row spans 240 + 80 + 50 + 4 × 5 + 4 × 20 = 470 points.
            var constraints = NSLayoutConstraint.FromVisualFormat ("H:|[FontPopup]-80-[FontSizePopup]-5-[ColorButton]-5-[BoldButton]-5-[ItalicButton]-5-[UnderlineButton]",NSLayoutFormatOptions.DirectionLeadingToTrailing, null, viewsDictionary);
            AddConstraints (constraints);
        }

        /// <summary>
        /// Gives a button its fixed 20 by 20 size and the shared top offset. Its horizontal
        /// position comes from the visual format.
        /// </summary>
        private void SetButtonConstraint (NSButton pButton)
        {
            ConstraintUtilities.SetComponentWidth (this, pButton, FontChooserPanel.BUTTON_WIDTH);
            ConstraintUtilities.SetComponentHeight (this, pButton, FontChooserPanel.BUTTON_HEIGHT);
            ConstraintUtilities.SetPositionFromTop (this, pButton, ComponentDistanceFromTop);
        }

        /// <summary>
        /// Every click creates a new popover, which replaces the one in ColorPopover. Transient
        /// behavior closes it when the user clicks outside it. The color handler is attached after
        /// the popover is shown.
        /// </summary>
        private void ColorButton_Clicked (object sender, EventArgs e)
        {
            ColorPopover = new BBColorPopover ();
            // With "no color" turned off, a selection always gives a real color that can be
            // converted to RGB.
            ColorPopover.ColorController.ColorView.SupportsNoColor = false;
            ColorPopover.Behavior = NSPopoverBehavior.Transient;
            ColorPopover.Show (ColorButton.Bounds, ColorButton, NSRectEdge.MaxYEdge);
            ColorPopover.ColorController.ColorView.OnColorSelected += SelectColor;
        }

        private void BoldButton_Clicked (object sender, EventArgs e)
        {
            // Each click flips the flag. The button's Toggled look is then set from the view model
            // in ViewModel_PropertyChanged, not here.
            _viewModel.IsBold = !_viewModel.IsBold;
        }

        private void ItalicButton_Clicked (object sender, EventArgs e)
        {
            _viewModel.IsItalic = !_viewModel.IsItalic;
        }

        private void UnderlineButton_Clicked (object sender, EventArgs e)
        {
            _viewModel.IsUnderline = !_viewModel.IsUnderline;
        }

        private void SelectColor (NSColor pColor)
        {
            // Uses the same truncation to 0–255 as ColorChanged, and alpha is not copied. The
            // popover closes after a single selection.
            this._viewModel.Color = BBColor.FromArgb ((int)(pColor.RedComponent * 255), (int)(pColor.GreenComponent * 255), (int)(pColor.BlueComponent * 255));
            ColorPopover.Close ();
        }

        /// <summary>
        /// Copies view model changes into the controls by property name. Any name not listed only
        /// causes a redraw.
        /// </summary>
        private void ViewModel_PropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CurrentFontIndex":
                    // A new font may offer different styles, so the enabled state of bold and
                    // italic is checked again.
                    FontPopup.SelectItem (_viewModel.CurrentFontIndex);
                    UpdateBoldAndItalicEnabledState ();
                    break;
                case "CurrentFontSizeIndex":
                    FontSizePopup.SelectItem (_viewModel.CurrentFontSizeIndex);
                    break;
                case "IsBold":
                    BoldButton.Toggled = _viewModel.IsBold;

                    // If the family has no bold italic face, turning bold on turns italic off, so
                    // the two styles become exclusive for that family. The IsItalic case does the
                    // reverse.
                    if (BoldButton.Toggled && !SupportsBoldAndItalic())
                        _viewModel.IsItalic = false;
                    break;
                case "IsItalic":
                    ItalicButton.Toggled = _viewModel.IsItalic;
                    if (ItalicButton.Toggled && !SupportsBoldAndItalic ())
                        _viewModel.IsBold = false;
                    break;
                case "IsUnderline":
                    UnderlineButton.Toggled = _viewModel.IsUnderline;
                    break;
                case "Color":
                    ColorButton.BackgroundColor = GetColorFromViewModel ();
                    break;
            }
            this.NeedsDisplay = true;
        }

        /// <summary>
        /// Asks the font manager for the current family with both bold and italic requested. The
        /// family-name check means an item from another family counts as no support. SupportsBold
        /// and SupportsItalic below follow the same pattern with one style each.
        /// </summary>
        private bool SupportsBoldAndItalic()
        {
            AFontItem fontItem = _viewModel.Manager.LookupFontItem ( _viewModel.CurrentFamily, true, true);
            return fontItem.Bold && fontItem.Italic && fontItem.FamilyName == _viewModel.CurrentFamily;
        }

        private bool SupportsBold ()
        {
            AFontItem fontItem = _viewModel.Manager.LookupFontItem (_viewModel.CurrentFamily, true, false);
            return fontItem.Bold && fontItem.FamilyName == _viewModel.CurrentFamily;
        }

        private bool SupportsItalic ()
        {
            AFontItem fontItem = _viewModel.Manager.LookupFontItem (_viewModel.CurrentFamily, false, true);
            return fontItem.Italic && fontItem.FamilyName == _viewModel.CurrentFamily;
        }

        /// <summary>
        /// Disables each style button the family cannot provide and clears its flag. It then clears
        /// italic if bold and italic are both on but the family has no combined face. It runs at
        /// construction and on every font index change.
        /// </summary>
        private void UpdateBoldAndItalicEnabledState ()
        {
            bool supportsBold = SupportsBold ();
            bool supportsItalic = SupportsItalic ();
            bool supportsBoldAndItalic = SupportsBoldAndItalic ();

            BoldButton.Enabled = supportsBold;
            if (!BoldButton.Enabled)
                _viewModel.IsBold = false;
            ItalicButton.Enabled = supportsItalic;
            if (!ItalicButton.Enabled)
                _viewModel.IsItalic = false;
            if (!supportsBoldAndItalic && _viewModel.IsBold && _viewModel.IsItalic)
                _viewModel.IsItalic = false;
        }

        private NSColor GetColorFromViewModel ()
        {
            // Converts the view model's 0–255 components to 0–1 device RGB at full opacity, so 255
            // gives 1.0 and 128 gives about 0.502. The view model's alpha is not used.
            return NSColor.FromDeviceRgba ((nfloat)(_viewModel.Color.R / 255.0f), (nfloat)(_viewModel.Color.G / 255.0f), (nfloat)(_viewModel.Color.B / 255.0f), 1f);
        }
    }
}
