/*
 * Supplies the fixed list of count marker shapes for the dropdown and converts between a shape
 * enum value and its list item. The items are built in the constructor, each with an icon from the
 * static per-shape icon cache. The converter works in both directions: Convert finds the item for
 * a style, and ConvertBack reads the style off an item.
 */
using Mirilix.MacCommon.Properties;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Types.Core.Enums;
using PlatformCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Count
{
    public class CountTypeDropdownDataSource : IValueConverter
    {
        public CountTypeDropdownDataSource ()
        {
            Items = new List<CountTypeDropdownListItem>();

            // The list is filled eagerly, so Items is complete as soon as construction ends.
            LoadCountTypes();
        }

        private void LoadCountTypes()
        {
            LoadDefaultCountTypes();
        }

        private void LoadDefaultCountTypes()
        {
            // Insertion order is the menu order: checkmark, triangle, square, circle, diamond.
            Items.Add(new CountTypeDropdownListItem(MeasureCountStyleEnum.Checkmark, ConvertIconToImage(MeasureCountStyleEnum.Checkmark)));
            Items.Add(new CountTypeDropdownListItem(MeasureCountStyleEnum.Triangle, ConvertIconToImage(MeasureCountStyleEnum.Triangle)));
            Items.Add(new CountTypeDropdownListItem(MeasureCountStyleEnum.Square, ConvertIconToImage(MeasureCountStyleEnum.Square)));
            Items.Add(new CountTypeDropdownListItem(MeasureCountStyleEnum.Circle, ConvertIconToImage(MeasureCountStyleEnum.Circle)));
            Items.Add(new CountTypeDropdownListItem(MeasureCountStyleEnum.Diamond, ConvertIconToImage(MeasureCountStyleEnum.Diamond)));
        }

        /// <summary>
        /// The setter is private, but the list itself stays mutable to anyone holding it.
        /// </summary>
        public List<CountTypeDropdownListItem> Items { get; private set; }

        public object Convert (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null style selects nothing instead of throwing on the cast below.
            if(value == null) {
                return null;
            }

            // The value must be a boxed MeasureCountStyleEnum; another boxed type throws.
            MeasureCountStyleEnum countStyle = (MeasureCountStyleEnum)value;

            // Returns the first item whose style matches, or null for a style that is not in the
            // list.
            return Items
                    .FirstOrDefault(listItem => (listItem.Style == countStyle));
        }

        /// <summary>
        /// The cache is static, so every data source instance shares one ThemedIcon per shape. Each
        /// entry is created on first request.
        /// </summary>
        private static readonly Dictionary<MeasureCountStyleEnum, ThemedIcon> _imageCache = new Dictionary<MeasureCountStyleEnum, ThemedIcon>();

        /// <summary>
        /// Each case checks the cache, builds the dark and light icon pair on a miss, and stores
        /// it, so later calls return the same object.
        /// </summary>
        public static ThemedIcon ConvertIconToImage (MeasureCountStyleEnum pShape)
        {
            switch(pShape)
            {
                case MeasureCountStyleEnum.Circle:
                    {
                        // Without this check, Add would throw on a repeat request for the same
                        // shape.
                        if(_imageCache.ContainsKey(MeasureCountStyleEnum.Circle)) {
                            return _imageCache[MeasureCountStyleEnum.Circle];
                        }

                        ThemedIcon icon = new ThemedIcon(ResourcesMac.IconCountCircle_Dark, ResourcesMac.IconCountCircle_Light);
                        _imageCache.Add(MeasureCountStyleEnum.Circle, icon);

                        return icon;
                    }
                case MeasureCountStyleEnum.Square:
                    {
                        if(_imageCache.ContainsKey(MeasureCountStyleEnum.Square)) {
                            return _imageCache[MeasureCountStyleEnum.Square];
                        }

                        ThemedIcon icon = new ThemedIcon(ResourcesMac.IconCountSquare_Dark, ResourcesMac.IconCountSquare_Light);
                        _imageCache.Add(MeasureCountStyleEnum.Square, icon);

                        return icon;
                    }
                case MeasureCountStyleEnum.Triangle:
                    {
                        if(_imageCache.ContainsKey(MeasureCountStyleEnum.Triangle)) {
                            return _imageCache[MeasureCountStyleEnum.Triangle];
                        }

                        ThemedIcon icon = new ThemedIcon(ResourcesMac.IconCountTriangle_Dark, ResourcesMac.IconCountTriangle_Light);
                        _imageCache.Add(MeasureCountStyleEnum.Triangle, icon);

                        return icon;
                    }
                case MeasureCountStyleEnum.Checkmark:
                    {
                        if(_imageCache.ContainsKey(MeasureCountStyleEnum.Checkmark)) {
                            return _imageCache[MeasureCountStyleEnum.Checkmark];
                        }

                        ThemedIcon icon = new ThemedIcon(ResourcesMac.IconCountCheckmark_Dark, ResourcesMac.IconCountCheckmark_Light);
                        _imageCache.Add(MeasureCountStyleEnum.Checkmark, icon);

                        return icon;
                    }
                case MeasureCountStyleEnum.Diamond:
                    {
                        if(_imageCache.ContainsKey(MeasureCountStyleEnum.Diamond)) {
                            return _imageCache[MeasureCountStyleEnum.Diamond];
                        }

                        ThemedIcon icon = new ThemedIcon(ResourcesMac.IconCountDiamond_Dark, ResourcesMac.IconCountDiamond_Light);
                        _imageCache.Add(MeasureCountStyleEnum.Diamond, icon);

                        return icon;
                    }
                // A shape with no case gets no icon and is not cached; the button then falls back
                // to the delete image.
                default:
                    return null;
            }
        }

        public object ConvertBack (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns a nullable style, and null when the value is not a list item.
            return (value as CountTypeDropdownListItem)?.Style;
        }
    }

    /// <summary>
    /// An immutable pairing of a count style with its display icon; both are set only by the
    /// constructor.
    /// </summary>
    public class CountTypeDropdownListItem
    {
        public CountTypeDropdownListItem (MeasureCountStyleEnum pCountStyle, ThemedIcon pIcon)
        {
            Style = pCountStyle;
            Icon = pIcon;
        }

        public MeasureCountStyleEnum Style { get; private set; }

        public ThemedIcon Icon { get; private set; }
    }
}
