/*
 * Provides the attachment-icon style picker, which is made of three parts. A dropdown button shows
 * only images, a data source lists the five icon styles, and a list item type takes its image from
 * a themed vector icon. The data source also acts as a binding value converter that maps a
 * FileAttachmentIconEnum to its list item and back. When the button's color changes, its menu
 * items are rebuilt so that each item reads a new image from its themed icon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Mirilix.Apple.PDF;
using ElriLio.PDF;
using ElriLio.PDF.Adapter;
using ElriLio.UIControls;
using Mirilix.Types.Core.Enums;
using CoreGraphics;
using Foundation;
using Mac.Common.Dock.Properties;
using PlatformCommon;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.AttachmentIcon
{
    public class AttachmentIconStyleDropdownButton : ABBStyledDropdownButton<AttachmentIconStyleDropdownListItem>
    {
        public AttachmentIconStyleDropdownButton()
            : base(new BBStyledDropdownCell())
        {
            // Every style item has an empty title, so only the image is shown on the button.
            ImagePosition = NSCellImagePosition.ImageOnly;
        }

        protected override void HandleColorChanged(object sender, EventArgs e)
        {
            base.HandleColorChanged(sender, e);

            // Without an items source there are no menu items to rebuild.
            if (ItemsSource != null)
            {
                //The images are rebuilt every time so the dropdown list reflects the color change
                ReloadItems(true);
            }
        }

        protected override NSMenuItem CreateMenuItem(AttachmentIconStyleDropdownListItem pItem)
        {
            //Create the formatted image
            NSImage iconStyle = (pItem.Image as BBImageMac)?.ToNSImage();

            return new NSMenuItem
            {
                Title = pItem.Title,
                Image = iconStyle != null ? iconStyle : null
            };
        }

        public override CGSize IntrinsicContentSize
        {
            get
            {
                // An empty menu keeps the base size.
                if (Items().Length == 0)
                {
                    return base.IntrinsicContentSize;
                }

                // The width is the base height plus 20. For example, a base height of 24 gives a
                // 44 by 24 size.
                return new CGSize(base.IntrinsicContentSize.Height + 20, base.IntrinsicContentSize.Height);
            }
        }
    }

    public class AttachmentIconStyleDropdownDataSource : Mirilix.Core.Utilities.Eventing.Weak.WeakPropertyChangedNotifier, Xamarin.Forms.IValueConverter
    {
        public List<AttachmentIconStyleDropdownListItem> AttachmentIconStyles { get; private set; }

        public AttachmentIconStyleDropdownDataSource()
        {
            LoadAttachmentIconStyles();
        }



        private void LoadAttachmentIconStyles()
        {
            // The list order is also the order of the dropdown entries. Titles are empty, so the
            // items show images only.
            AttachmentIconStyles = new List<AttachmentIconStyleDropdownListItem>();

            AttachmentIconStyles.Add(new AttachmentIconStyleDropdownListItem(new VectorThemedIcon("Resources/Misc/file<theme>.svg")) { Style = FileAttachmentIconEnum.File, Title = String.Empty });
            AttachmentIconStyles.Add(new AttachmentIconStyleDropdownListItem(new VectorThemedIcon("Resources/Misc/graph<theme>.svg")) { Style = FileAttachmentIconEnum.Graph, Title = String.Empty });
            AttachmentIconStyles.Add(new AttachmentIconStyleDropdownListItem(new VectorThemedIcon("Resources/Misc/paperclip<theme>.svg")) { Style = FileAttachmentIconEnum.Paperclip, Title = String.Empty });
            AttachmentIconStyles.Add(new AttachmentIconStyleDropdownListItem(new VectorThemedIcon("Resources/Misc/pin<theme>.svg")) { Style = FileAttachmentIconEnum.PushPin, Title = String.Empty });
            AttachmentIconStyles.Add(new AttachmentIconStyleDropdownListItem(new VectorThemedIcon("Resources/Misc/tag<theme>.svg")) { Style = FileAttachmentIconEnum.Tag, Title = String.Empty });
        }

        #region Binding Value Converter Implementation

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // Unboxes the bound value; a value that is not this enum throws. A style that is not
            // in the list gives null through FirstOrDefault.
            FileAttachmentIconEnum lineStyle = (FileAttachmentIconEnum)value;
            return this.AttachmentIconStyles.FirstOrDefault(dropdownListItem => dropdownListItem.Style == lineStyle);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // Only list items from this dropdown can be converted back; any other non-null type
            // throws on the cast.
            return ((AttachmentIconStyleDropdownListItem)value).Style;
        }

        #endregion
    }

    public class AttachmentIconStyleDropdownListItem : DropDownListItem
    {
        private readonly IThemedIcon _themedIcon;

        internal AttachmentIconStyleDropdownListItem(IThemedIcon pThemedIcon)
        {
            _themedIcon = pThemedIcon;
        }

        public override IBBImage Image
        {
            // Every read calls GetBBImage again, which is how a color change picks up a new image
            // on ReloadItems. The setter throws, so the image can only come from the themed icon.
            get => _themedIcon.GetBBImage();
            set => throw new NotSupportedException();
        }

        public FileAttachmentIconEnum Style { get; set; }
    }
}
