/*
 * Builds a table cell that shows an image and a white text label side by side. The constructor
 * adds both subviews and then lays them out with Auto Layout. The BackgroundStyle override passes
 * the row's style on to the label.
 */
using Mirilix.Core.Utilities;
using AppKit;
using Foundation;
using MacUIControls;

namespace Mac.Common
{
    public class ImageTableCellView: NSTableCellView
    {
        /// <summary>
        /// Fixed width, in points, of the image in the horizontal visual format; the label takes
        /// what remains after a 4-point gap.
        /// </summary>
        public const int IMAGE_WIDTH = 20;

        public ImageTableCellView(string pImagePath, string pLabel)
        {
            this.ImageView = new NSImageView();
            this.ImageView.Image = ImageUtilities.GetImage(pImagePath);
            this.ImageView.TranslatesAutoresizingMaskIntoConstraints= false;
            this.AddSubview(ImageView);

            this.TextField = new BBLabel(pLabel);
            this.TextField.TranslatesAutoresizingMaskIntoConstraints = false;
            this.TextField.TextColor = NSColor.White;
            this.AddSubview(this.TextField);
            SetConstraints();
        }

        void SetConstraints()
        {
            // The keys "Image" and "Name" are the names used in the visual format string below, so
            // the two must match.
            var keyValues = NSMutableDictionary.FromObjectsAndKeys(new NSView[] { ImageView, TextField },
                new NSString[] { new NSString("Image"), new NSString("Name") });
            // With no "V:" prefix the format is horizontal: the image is pinned to the leading
            // edge and the label to the trailing edge.
            var constraints = NSLayoutConstraint.FromVisualFormat($"|[Image(=={IMAGE_WIDTH})]-4-[Name]|", NSLayoutFormatOptions.None, null, keyValues);
            this.AddConstraints(constraints);

            // The image takes the cell's full height (multiplier 1, constant 0).
            var heightConstraint = NSLayoutConstraint.Create(ImageView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, 1, 0);
            this.AddConstraint(heightConstraint);
        }
        public override NSBackgroundStyle BackgroundStyle
        {
            get
            {
                return base.BackgroundStyle;
            }
            set
            {
                
                base.BackgroundStyle = value;
                // Giving the label's cell the row's style lets its text drawing follow the row,
                // for example when the row is selected.
                this.TextField.Cell.BackgroundStyle = value;
            }
        }
    }
}
