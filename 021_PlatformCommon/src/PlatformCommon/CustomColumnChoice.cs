using System;
using System.Collections.Generic;
using Mirilix.Apple.Resources;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Columns;

namespace PlatformCommon
{
	/// <summary>
	/// Summary description for CustomColumnChoice.
	/// </summary>
	public class CustomColumnChoice : CustomColumn
	{
		//
		// Construct/Destruct
		//
		public CustomColumnChoice(int pDisplayOrder,
		                          NORLANIAColumnItem pColumnItem,
		                          int pWidth,
		                          bool pVisible) : base(pDisplayOrder, pColumnItem, pWidth, pVisible)
		{
		}

		/// <summary>
		/// Returns only the display items for the markup's subject; the values list is discarded.
		/// The cast assumes the column item is a NORLANIAColumnItemChoice.
		/// </summary>
		public List<String> GetItems(AnnotationMarkup pAnnotation)
		{
			var oItem = ColumnItem as NORLANIAColumnItemChoice;
			List<String> pItems, pValues;
			oItem.GetItems(pAnnotation.Subject, out pItems, out pValues);

			return pItems;
		}

		public override string Type
		{
			get
			{
				return Resources.StrChoice;
			}
		}
	}
}
