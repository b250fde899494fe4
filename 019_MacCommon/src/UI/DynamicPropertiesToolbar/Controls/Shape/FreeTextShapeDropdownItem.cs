using Mirilix.Types.Core.Enums;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Shape
{
	/// <summary>
	/// Backing for the dynamic properties toolbar dropdown.
	/// </summary>
	public class FreeTextShapeDropdownItem
	{
		/// <summary>
		/// Create a new dropdown item backed by the specified free text shape type enum and icon.
		/// </summary>
		/// <param name="pShapeEnu"> The backing free text shape type.</param>
		/// <param name="pIcon"> The icon shape.</param>
		public FreeTextShapeDropdownItem(FreeTextShapeEnu pShapeEnu, ThemedIcon pIcon)
		{
			// Both values are fixed at construction; the icon may be null.
			TextShape = pShapeEnu;
			Icon = pIcon;

		}

		/// <summary>
		/// Gets the free text shape this dropdown item represents.
		/// </summary>
		public FreeTextShapeEnu TextShape { get; }

		/// <summary>
		/// Gets the icon that backs the data source shape type
		/// </summary>
		public ThemedIcon Icon { get; }
	}
}
