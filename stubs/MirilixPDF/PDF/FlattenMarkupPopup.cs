// Stand-in for the PDF engine: FlattenMarkupPopup, what a flattened markup's popup note shows (its properties, its layer option).
using System.Collections.Generic;

namespace Mirilix.PDF
{
	/// <summary>One markup property a flattened markup's popup can list.</summary>
	public class FlattenMarkupPopupPropertiyItem
	{
	}

	/// <summary>The popup settings handed to Page.FlattenMarkups; the stand-in keeps them as given.</summary>
	public class FlattenMarkupPopup
	{
		public FlattenMarkupPopup (bool pShowPropertiesInPopup, Dictionary<string, FlattenMarkupPopupPropertiyItem> pProperties, bool pIncludePopupLayerOption, object pLayer)
		{
			ShowPropertiesInPopup = pShowPropertiesInPopup;
			Properties = pProperties;
			IncludePopupLayerOption = pIncludePopupLayerOption;
			Layer = pLayer;
		}

		public bool ShowPropertiesInPopup { get; }
		public Dictionary<string, FlattenMarkupPopupPropertiyItem> Properties { get; }
		public bool IncludePopupLayerOption { get; }
		public object Layer { get; }
	}
}
