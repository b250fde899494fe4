/*
 * One row of the drawing details list: a 20-point badge image on the left and a single-line
 * drawing number label beside it. Both are kept current through one-way bindings to the drawing
 * view model.
 */
using AppKit;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using CoreGraphics;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.View.Studio.Drawings
{
	public class DrawingDetailItemView : NSView
	{
		/// <summary>
		/// The converters are static, so every row shares one instance of each.
		/// </summary>
		private static readonly IValueConverter _imageConverter = new ImageConverter();
		private static readonly IValueConverter _nullValueConverter = new NullValueConverter(string.Empty);

		private readonly IDrawingItemViewModel _drawing;
		private NSImageView _badgeIcon;
		private BBStyledTextLabel _label;

		public DrawingDetailItemView(IDrawingItemViewModel drawing)
		{
			_drawing = drawing;
			Init();
		}

		private void Init()
		{
			_badgeIcon = CreateBadgeIcon();
			_label = CreateLabel();

			if (_badgeIcon != null)
			{
				AddSubview(_badgeIcon);
			}

			AddSubview(_label);

			// The badge sits 5 points from the left edge, top-aligned, at a fixed 20 x 20 size.
			var badgeSize = new CGSize(20, 20);
			var padding = 5f;

			if (_badgeIcon != null)
			{
				AddConstraint(NSLayoutConstraint.Create(_badgeIcon, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1, padding));
				AddConstraint(NSLayoutConstraint.Create(_badgeIcon, NSLayoutAttribute.Top, NSLayoutRelation.Equal, this, NSLayoutAttribute.Top, 1, 0));
				AddConstraint(NSLayoutConstraint.Create(_badgeIcon, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1, badgeSize.Height));
				AddConstraint(NSLayoutConstraint.Create(_badgeIcon, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 1, badgeSize.Width));
			}

			// The label starts at 3 × 5 + 20 = 35 points, which leaves 10 points between badge and
			// text. Only its left and top are fixed.
			AddConstraint(NSLayoutConstraint.Create(_label, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1, 3 * padding + badgeSize.Width));
			AddConstraint(NSLayoutConstraint.Create(_label, NSLayoutAttribute.Top, NSLayoutRelation.Equal, this, NSLayoutAttribute.Top, 1, 0));
		}

		private BBStyledTextLabel CreateLabel()
		{
			// The initial text comes from Info.DrawingNumber, or is empty when Info is null. The
			// binding below then follows the view model's DrawingNumber property.
			var label = new BBStyledTextLabel(_drawing.Info?.DrawingNumber ?? string.Empty)
			{
				MaximumNumberOfLines = 1,
				Alignment = NSTextAlignment.Left,
				LineBreakMode = NSLineBreakMode.TruncatingTail
			};
			label.SetOneWayBinding(nameof(label.StringValue), nameof(_drawing.DrawingNumber), _drawing);
			label.TranslatesAutoresizingMaskIntoConstraints = false;

			return label;
		}

		private NSImageView CreateBadgeIcon()
		{
			// With no scaling, the icon is drawn at its own size inside the 20-point frame.
			var imageView = new NSImageView()
			{
				ImageScaling = NSImageScale.None
			};
			imageView.SetOneWayBinding(nameof(imageView.Image), nameof(_drawing.BadgeIcon), _drawing, _imageConverter);
			imageView.SetOneWayBinding(nameof(imageView.ToolTip), nameof(_drawing.BadgeToolTip), _drawing, _nullValueConverter);
			imageView.TranslatesAutoresizingMaskIntoConstraints = false;

			return imageView;
		}
	}
}
