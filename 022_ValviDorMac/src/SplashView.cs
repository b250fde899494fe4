/*
 * Layer-backed view of 680 by 300 points that shows the splash icon in an image view stretched
 * over the whole view.
 */
using CoreGraphics;
using AppKit;
using MacUIControls;
using Mac.Common;
using Mirilix.MacCommon.Properties;

namespace ValviDor.Mac
{
    public class SplashView : BBViewLayerBacked
    {
        NSImageView _imageView;
        public SplashView() : base(new CGRect(0, 0, 680, 300))
        {
            _imageView = new NSImageView();
            // Autoresizing masks are turned off so the fill constraints added below set the image
            // view's frame.
            _imageView.TranslatesAutoresizingMaskIntoConstraints = false;
            _imageView.Image = ImageUtilities.GetImage(ResourcesMac.SplashIcon);
            AddSubview(_imageView);
            ConstraintUtilities.ApplyFillConstraint(this, _imageView, this);
        }
    }
}
