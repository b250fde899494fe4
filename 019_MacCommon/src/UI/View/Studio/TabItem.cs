/*
 * One cell of the dashboard's tab strip. It is a layer-backed view with a centered icon whose
 * image and tooltip are bound to the ITabItemViewModel set as the cell's DataContext. The
 * background switches to the theme's selection color while the cell is selected.
 */
using Xamarin.Forms.Mac;
using Xamarin.Forms;
using AppKit;
using CoreGraphics;
using Foundation;
using System.Drawing;
using System;
using Mirilix.Core.Application.Rendering;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Studio.Interfaces;

namespace Mac.Common.UI.View.Studio
{
    public class TabItem : BindableCollectionViewItem
    {
        /// <summary>
        /// These converters are static, so every cell shares one instance of each instead of
        /// building its own.
        /// </summary>
        private static readonly IValueConverter _imageConverter = new ImageConverter(null);
        private static readonly IValueConverter _nullValueConverter = new NullValueConverter(string.Empty);

        private NSImageView _image;

        public TabItem(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public TabItem(NSCoder coder) : base(coder) { }

        public TabItem() : base() { }

        public NSImageView Image => _image ?? (_image = CreateImage());

        public override void LoadView()
        {
            View = new NSView{ WantsLayer = true };
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // The icon is only centered and has no size constraints, so it keeps its own size
            // inside the 35×35 cell. Its image scaling is None.
            View.AddSubview(Image);
            Image.TranslatesAutoresizingMaskIntoConstraints = false;
            View.AddConstraint(NSLayoutConstraint.Create(Image, NSLayoutAttribute.CenterX, NSLayoutRelation.Equal, View, NSLayoutAttribute.CenterX, 1, 0));
            View.AddConstraint(NSLayoutConstraint.Create(Image, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, View, NSLayoutAttribute.CenterY, 1, 0));
            SetBinding(View, nameof(NSView.ToolTip), nameof(ITabItemViewModel.ToolTip), mode: BindingMode.OneWay, converter: _nullValueConverter);
        }

        protected NSImageView CreateImage()
        {
            var imageView = new NSImageView
            {
                ImageScaling = NSImageScale.None
            };
            // The path is "Icon.Result". The view model's Icon result passes through
            // _imageConverter before it reaches the image view.
            var converterBindingPath = string.Join(".", "Icon", nameof(ScreenImageLoader.Result));

            SetBinding(imageView, nameof(imageView.Image), converterBindingPath, mode: BindingMode.OneWay, converter: _imageConverter);
            return imageView;
        }

        protected override void OnSelectedChanged()
        {
            base.OnSelectedChanged();
            // A selected cell takes the theme's selection color. Setting the layer color to null
            // when the cell is deselected lets the strip's clear background and the dashboard's
            // canvas color show through.
            View.Layer.BackgroundColor = Selected ? DefaultColors.Singleton.DefaultSelection.CGColor : null;
        }
    }
}
