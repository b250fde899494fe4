/*
 * Builds the line style list once from the appearance utility's styles and, for binding, converts
 * a line style model to the matching list entry. Converting back passes the selected entry through
 * unchanged, since each entry is itself a line style model.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mac.Common.Dock.Properties;
using ValviDor.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Tabs.Properties;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Core.Utilities.Eventing.Weak;
using Xamarin.Forms;

namespace Mac.Common
{
	public class LineStyleDropdownDataSource : WeakPropertyChangedNotifier, IValueConverter
	{
		private IAppearanceUtility _appearanceUtility;
		public List<LineStyleDropdownItem> LineStyles { get; private set; }

		public LineStyleDropdownDataSource(IAppearanceUtility pAppearanceUtility)
		{
			_appearanceUtility = pAppearanceUtility;
			LoadLineStyles();
		}

		private void LoadLineStyles()
		{
			LineStyles = new List<LineStyleDropdownItem>();
			// Every style item must be a LineStyleDropdownListItem, because Cast throws on any
			// other type.
			foreach (LineStyleDropdownListItem listItem in _appearanceUtility.GetStyles().Items.Cast<LineStyleDropdownListItem>())
			{
				LineStyles.Add(new LineStyleDropdownItem(listItem.Title, listItem.ButtonDisplayTitle, listItem.DarkLightImage, listItem.LineStyle));	
			}
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			ILineStyleModel pValue = value as ILineStyleModel;
			if (pValue == null) return null;
			// Matches on name only, case-sensitive, and returns the first hit or null.
			return LineStyles.FirstOrDefault(item => item.Name.Equals(pValue.Name));
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value;
		}

	}
}
