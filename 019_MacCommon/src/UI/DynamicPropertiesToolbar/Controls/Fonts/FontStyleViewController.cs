/*
 * Controller for a toolbar panel that toggles bold, italic, underline and strikethrough on a
 * component's source object. Construction loads the nib, which connects the outlets, and then
 * themes the four buttons. Each time the view appears, four two-way bindings link each button's
 * State to a path on the component. Disappearing or disposing tears them down again. Bindings
 * therefore exist only while the view is shown, and the shared list must be emptied before the
 * next appearance adds more.
 */
using System;
using System.Collections.Generic;

using AppKit;

using Mirilix.Core.Localization;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;

using Foundation;

using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Converters;

using Xamarin.Forms;
using Xamarin.Forms.Mac;

using Mirilix.MacCommon.Properties;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Fonts
{
    [Register("FontStyleViewController")]
    public class FontStyleViewController : NSViewController
    {
        /// <summary>
        /// Holds the bindings created by the latest BindToComponent so they can be disposed
        /// together; it is created in Initialize, so it is never null after construction.
        /// </summary>
        private List<Binding> _bindings;
        private readonly SimpleFontStyleDynamicPropertiesToolbarComponent _component;

        public FontStyleViewController (IntPtr handle) 
            : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public FontStyleViewController(NSCoder coder)
            : base(coder)
        {
            Initialize();
        }

        public FontStyleViewController(SimpleFontStyleDynamicPropertiesToolbarComponent pComponent)
            : base("FontStyleView", NSBundle.MainBundle)
        {
            // Initialize runs before the component is stored, which is fine because it only
            // touches outlets; the component is first read in ViewWillAppear.
            Initialize();
            _component = pComponent;
        }

        [Outlet]
        private InvertibleIconButton _boldButton { get; set; }

        [Outlet]
        private BBStyledTextLabel _fontStyleLabel { get; set; }

        [Outlet]
        private InvertibleIconButton _italicButton { get; set; }

        [Outlet]
        private InvertibleIconButton _strikethroughButton { get; set; }

        [Outlet]
        private InvertibleIconButton _underlineButton { get; set; }

        private void Initialize()
        {
            // Loading the nib with this controller as owner connects the [Outlet] properties;
            // SetupControls below relies on them being set, so this must come first.
            NSBundle.MainBundle.LoadNibNamed("FontStyleView", this, out _);
            _bindings = new List<Binding>();
            SetupControls();
        }

        /// <summary>
        /// Explicit cast, so it throws if the nib's root view is not a FontStyleView.
        /// </summary>
        public new FontStyleView View => (FontStyleView) base.View;

        protected override void Dispose(bool disposing)
        {
            // Bindings are disposed before the base releases the native object, so no binding
            // outlives the controls it updates.
            UnbindFromComponent();
            base.Dispose(disposing);
        }

        private void SetupControls()
        {
            // Each ThemedIcon pairs a dark and a light image so the icon follows the current
            // appearance.
            _boldButton.Icon = new ThemedIcon(ResourcesMac.IconEditBold_Dark, ResourcesMac.IconEditBold_Light);
            _italicButton.Icon = new ThemedIcon(ResourcesMac.IconEditItalic_Dark, ResourcesMac.IconEditItalic_Light);
            _underlineButton.Icon = new ThemedIcon(ResourcesMac.IconEditUnderline_Dark, ResourcesMac.IconEditUnderline_Light);
            _strikethroughButton.Icon = new ThemedIcon(ResourcesMac.IconEditStrikeout_Dark, ResourcesMac.IconEditStrikeout_Light);

            // With selection shown, a button's on/off State, which the bindings drive, is visible
            // to the user.
            _boldButton.ShowsSelection = true;
            _italicButton.ShowsSelection = true;
            _underlineButton.ShowsSelection = true;
            _strikethroughButton.ShowsSelection = true;
        }

        private void BindToComponent(SimpleFontStyleDynamicPropertiesToolbarComponent pComponent)
        {
            _fontStyleLabel.StringValue = CoreLocBind.Strings.StrFontStyleColon;

            // One converter instance is shared by all four bindings; it translates between the
            // component's nullable booleans and NSButton cell states.
            NullableBoolCellStateConverter converter = new NullableBoolCellStateConverter();

            // Binds the button's "State" to the component path on SourceObject, pushing changes
            // back when the button's Activated event fires.
            _bindings.Add(_boldButton.SetTwoWayBinding("State", pComponent.IsBoldPath, pComponent.SourceObject, nameof(NSButton.Activated), converter));
            _bindings.Add(_italicButton.SetTwoWayBinding("State", pComponent.IsItalicPath, pComponent.SourceObject, nameof(NSButton.Activated), converter));
            _bindings.Add(_underlineButton.SetTwoWayBinding("State", pComponent.IsUnderlinedPath, pComponent.SourceObject, nameof(NSButton.Activated), converter));
            _bindings.Add(_strikethroughButton.SetTwoWayBinding("State", pComponent.IsStrikeThroughPath, pComponent.SourceObject, nameof(NSButton.Activated), converter));
        }

        public override void ViewWillAppear()
        {
            // Binding happens on every appearance and adds four entries, which relies on
            // ViewDidDisappear having cleared the list beforehand.
            BindToComponent(_component);
            base.ViewWillAppear();
        }

        public override void ViewDidDisappear()
        {
            UnbindFromComponent();
            base.ViewDidDisappear();
        }

        private void UnbindFromComponent()
        {
            // Clearing after disposal means a repeated call, such as from Dispose after
            // ViewDidDisappear, finds an empty list and does nothing.
            _bindings.ForEach(binding => binding.Dispose());
            _bindings.Clear();
        }

        private void ReleaseDesignerOutlets()
        {
            // Each outlet is disposed and set to null, so a second call skips those already
            // released.
            if (_fontStyleLabel != null)
            {
                _fontStyleLabel.Dispose();
                _fontStyleLabel = null;
            }

            if (_boldButton != null)
            {
                _boldButton.Dispose();
                _boldButton = null;
            }

            if (_italicButton != null)
            {
                _italicButton.Dispose();
                _italicButton = null;
            }

            if (_underlineButton != null)
            {
                _underlineButton.Dispose();
                _underlineButton = null;
            }

            if (_strikethroughButton != null)
            {
                _strikethroughButton.Dispose();
                _strikethroughButton = null;
            }
        }
    }
}
