/*
 * A collection view item drawn as a rounded, layer-backed tile with a name label, whose selection
 * the user toggles by clicking. The label text is bound to Name. Selected is bound two-way to
 * IsSelected only while the item is visible: the binding is created in ViewWillAppear and disposed
 * in ViewWillDisappear. The background switches between the theme's foreground and selection
 * colours whenever selection changes or LoadTheme is called.
 */
using System;
using AppKit;
using ElriLio.UIControls;
using Foundation;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.View.Studio
{
    public class DisciplineItem : BindableCollectionViewItem
    {
        // Called when created from unmanaged code
        public DisciplineItem(IntPtr handle) : base(handle)
        {
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public DisciplineItem(NSCoder coder) : base(coder)
        {
        }

        public DisciplineItem() {}

        /// <summary>
        /// Both colours are read from the singleton on every access, so repainting after a theme
        /// change picks up the new values.
        /// </summary>
        public NSColor BackgroundColor => DefaultColors.Singleton.DefaultUIForeground;
        public NSColor SelectedBackgroundColor => DefaultColors.Singleton.DefaultSelection;

        /// <summary>
        /// Created lazily; the first access in ViewDidLoad builds the label and its Name binding.
        /// </summary>
        public BBStyledTextLabel Label
        {
            get
            {
                if (_label == null)
                    _label = CreateLabel();

                return _label;
            }
        }

        public override void LoadView()
        {
            var view = new NSView();
            view.WantsLayer = true;
            view.Layer.BackgroundColor = BackgroundColor.CGColor;
            View = view;
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            // A new binding is made on each appearance and kept in a field, so the matching
            // disappearance can dispose it.
            _selectedBinding = SetBinding(this, "Selected", "IsSelected", "PropertyChanged", BindingMode.TwoWay, null);
        }

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();

            _selectedBinding?.Dispose();
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // The label sits 8 points from the left and is centred vertically. It has no width or
            // right constraint, so it keeps its intrinsic size.
            View.AddSubview(Label);

            Label.TranslatesAutoresizingMaskIntoConstraints = false;
            View.AddConstraint(NSLayoutConstraint.Create(Label, NSLayoutAttribute.Left, NSLayoutRelation.Equal, View, NSLayoutAttribute.Left, 1.0f, 8));
            View.AddConstraint(NSLayoutConstraint.Create(Label, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, View, NSLayoutAttribute.CenterY, 1.0f, 0));
        }

        public override void ViewDidLayout()
        {
            base.ViewDidLayout();
            // The corner radius is reapplied after every layout pass.
            View.Layer.CornerRadius = 15;
        }

        public override void MouseDown(NSEvent theEvent)
        {
            // A click only flips Selected; the two-way binding carries the new value back to
            // IsSelected.
            Selected = !Selected;
        }

        protected BBStyledTextLabel CreateLabel()
        {
            var label = new BBStyledTextLabel();
            SetBinding(label, "StringValue", "Name", null, BindingMode.OneWay, null);
            return label;
        }

        protected override void OnSelectedChanged()
        {
            base.OnSelectedChanged();

            // This is the same expression as LoadTheme, so a selection change and a theme reload
            // paint the tile identically.
            View.Layer.BackgroundColor = Selected ? SelectedBackgroundColor.CGColor : BackgroundColor.CGColor;
        }

        /// <summary>
        /// Updates the background color of the item when the user selects a different color theme in the settings.
        /// </summary>
        public void LoadTheme()
        {
            View.Layer.BackgroundColor = Selected ? SelectedBackgroundColor.CGColor : BackgroundColor.CGColor;
        }

        private BBStyledTextLabel _label;
        private Binding _selectedBinding;
    }
}
