/*
 * Extends the two-label cell with an image view placed before the labels. The constructor loads
 * the icon's image, falling back to an empty path when no icon is given. The SetConstraints
 * override replaces the base layout with one that puts the image at a fixed 20-point width on the
 * left, using the same remove-then-add pattern as the base class.
 */
using AppKit;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.MacCommon.Properties;
using Mirilix.Studio.Client.SDK.Sessions;
using Foundation;
using Mac.Common.ToolStrip;

namespace Mac.Common
{
	public class ImageDoubleLabelCell : DoubleLabelCell
	{
		public const int IMAGE_WIDTH = 20;
		
		public NSImageView ImageView { get; }
		private ThemedIcon _icon;
		
		#region constructor

		public ImageDoubleLabelCell () : this (null, string.Empty, string.Empty)
		{
		}

		public ImageDoubleLabelCell (ThemedIcon pThemedIcon, string pFirstLabel, string pSecondLabel) : base (pFirstLabel, pSecondLabel)
		{
			_icon = pThemedIcon;
			ImageView = new NSImageView ();
			// A null icon yields the empty path, which is passed to the image loader.
			ImageView.Image = ImageUtilities.GetImage(pThemedIcon?.GetImagePath () ?? "");
			ImageView.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview (ImageView);
		}
		#endregion
		
		public override void SetConstraints()
		{
			if (_widthConstraints != null)
			{
				RemoveConstraints (_widthConstraints);
			}

			if (_heightConstraint != null)
			{
				RemoveConstraint (_heightConstraint);
			}

			var nsDict = NSMutableDictionary.FromObjectsAndKeys (new NSObject[] { ImageView, LeftView, RightView }, 
				new NSString[] { new NSString ("ImageView"), new NSString ("LeftView"), new NSString ("RightView") });

			// With the inherited default strings the format is
			// "|[ImageView(==20)]-4-[LeftView(>=50)]-8-[RightView(<=100)]-4-|", with the image
			// flush against the left edge.
			_widthConstraints = NSLayoutConstraint.FromVisualFormat (string.Format ("|[ImageView(=={0})]{1}[LeftView{2}]-8-[RightView{3}]{4}|", 
				IMAGE_WIDTH, PaddingLeft, LeftWidth, RightWidth, PaddingRight), (NSLayoutFormatOptions)0, null, nsDict);
			AddConstraints (_widthConstraints);

			// The image, not the left label, now takes the cell's full height, so neither label
			// gets a height constraint from this method.
			_heightConstraint = NSLayoutConstraint.Create (ImageView, NSLayoutAttribute.Height, 
				NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, 1, 0);

			AddConstraint(_heightConstraint);
		}
	}
}
