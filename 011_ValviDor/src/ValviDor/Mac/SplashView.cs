/*
 * A 680 by 300 layer-backed view that shows the splash image, with the image view constrained to
 * fill it so the image resizes with the view.
 */
using ElriLio.UIControls;
using Mirilix.MacCommon.Properties;
using CoreGraphics;
using Mac.Common;

namespace ValviDor.Mac
{
    public class SplashView : BBViewLayerBacked
    {
        private AppKit.NSImageView _imageView;

        public SplashView() : base(new CGRect(0, 0, 680, 300))
        {
            _imageView = new AppKit.NSImageView();
            _imageView.TranslatesAutoresizingMaskIntoConstraints = false;

            _imageView.Image = ImageUtilities.GetImage(ResourcesMac.SplashIcon);
            AddSubview(_imageView);

            MacUIControls.ConstraintUtilities.ApplyFillConstraint(this, _imageView, this);
        }
    }
}
