using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mirilix.MacCommon.Properties;
using Mirilix.Types.Core.Enums;
using Xamarin.Forms;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Shape
{
	/// <summary>
	/// The data source for the free text shape dropdown.
	/// </summary>
	public class FreeTextShapeDropdownDataSource : IValueConverter
	{
		/// <summary>
		/// Shared by all instances, so each shape's icon is created at most once per process and
		/// reused by every dropdown.
		/// </summary>
		private static readonly Dictionary<FreeTextShapeEnu, ThemedIcon> _imageCache = new Dictionary<FreeTextShapeEnu, ThemedIcon>();

		/// <summary>
		/// Create a new free text shape dropdown data source, with the given shape types.
		/// This data source is itself a converter, so it can be used to convert to and from the shape type to the menu item.
		/// </summary>
		/// <param name="pFreeTextShapes">The shape types to use as the dropdown contents.</param>
		public FreeTextShapeDropdownDataSource(IEnumerable<FreeTextShapeEnu> pFreeTextShapes)
		{
			// Items is filled once here; later changes to the source sequence are not reflected.
			Items = new List<FreeTextShapeDropdownItem>();
			LoadItems(pFreeTextShapes);
		}

		/// <summary>
		/// Gets the dropdown items to show.
		/// </summary>
		public List<FreeTextShapeDropdownItem> Items { get; private set; }

		private void LoadItems(IEnumerable<FreeTextShapeEnu> pFreeTextShapes)
		{
			foreach (var freeTextShape in pFreeTextShapes)
			{
				// A shape with no icon in GetIconForShape gets a null icon; the dropdown button
				// draws a fallback image for it.
				Items.Add(new FreeTextShapeDropdownItem(freeTextShape, GetIconForShape(freeTextShape)));
			}
		}

		/// <summary>
		/// Convert the given free text shape into a known item.
		/// </summary>
		/// <param name="value">The original value being bound.</param>
		/// <param name="targetType">The type of that value.</param>
		/// <param name="parameter">The user-provided binding contextual parameter.</param>
		/// <param name="culture">The culture info whatever that is.</param>
		/// <returns>The item mapped to the free text shape.</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Returns null when the shape is not among the loaded items. A null value throws on
			// the cast to the enum.
			return Items.FirstOrDefault(shapeDropdownItem => shapeDropdownItem.TextShape == (FreeTextShapeEnu)value);
		}

		/// <summary>
		/// Checks the static cache before creating an icon and adds to it only on a miss, so Add
		/// never meets a duplicate key on the same thread.
		/// </summary>
		private static ThemedIcon GetIconForShape(FreeTextShapeEnu pFreeTextShape)
		{
			switch (pFreeTextShape)
			{
				// The cloud shape reuses the count-circle images.
				case FreeTextShapeEnu.FTS_CLOUD:
					if (_imageCache.ContainsKey(FreeTextShapeEnu.FTS_CLOUD))
					{
						return _imageCache[FreeTextShapeEnu.FTS_CLOUD];
					}
					var circleImage = new ThemedIcon(ResourcesMac.IconCountCircle_Dark, ResourcesMac.IconCountCircle_Light);
					_imageCache.Add(FreeTextShapeEnu.FTS_CLOUD, circleImage);
					return circleImage;
				case FreeTextShapeEnu.FTS_RECTANGLE:
					if (_imageCache.ContainsKey(FreeTextShapeEnu.FTS_RECTANGLE))
					{
						return _imageCache[FreeTextShapeEnu.FTS_RECTANGLE];
					}
					var rectangleImage = new ThemedIcon(ResourcesMac.IconRectangle_Dark, ResourcesMac.IconRectangle_Light);
					_imageCache.Add(FreeTextShapeEnu.FTS_RECTANGLE, rectangleImage);
					return rectangleImage;
				case FreeTextShapeEnu.FTS_TRIANGLE:
					if (_imageCache.ContainsKey(FreeTextShapeEnu.FTS_TRIANGLE))
					{
						return _imageCache[FreeTextShapeEnu.FTS_TRIANGLE];
					}
					var triangleImage = new ThemedIcon(ResourcesMac.IconCountTriangle_Dark, ResourcesMac.IconCountTriangle_Light);
					_imageCache.Add(FreeTextShapeEnu.FTS_TRIANGLE, triangleImage);
					return triangleImage;
				// Shapes other than cloud, rectangle and triangle have no icon and are not cached.
				default:
					return null;
			}
		}

		/// <summary>
		/// Convert the given menu item back into a free text shape.
		/// </summary>
		/// <param name="value">The value being sent backwards.</param>
		/// <param name="targetType">The type the value should be.</param>
		/// <param name="parameter">The user-provided binding contextual parameter.</param>
		/// <param name="culture">The culture info whatever that is.</param>
		/// <returns>The free text shape based on what was just selected.</returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Anything other than a FreeTextShapeDropdownItem, including null, converts back to
			// null.
			return (value as FreeTextShapeDropdownItem)?.TextShape;
		}
	}
}
