/*
 * Markup-list column for dates stored as encoded strings in each annotation's column data. Values
 * are decoded with NORLANIAColumnItemDate.DecodeDate. A result of DateTime.MinValue means no date
 * and displays as an empty string. Display uses the column item's Format when one is set. Sorting
 * strings, comparison and filtering use the decoded DateTime instead.
 */
using System;
using System.Linq;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Columns;

namespace PlatformCommon
{
	/// <summary>
	/// Summary description for CustomColumnDate.
	/// </summary>
	public class CustomColumnDate : CustomColumn
	{
		//
		// Construct/Destruct
		//
		public CustomColumnDate(int pDisplayOrder,
		                        NORLANIAColumnItem pColumnItem,
		                        int pWidth,
		                        bool pVisible) : base(pDisplayOrder, pColumnItem, pWidth, pVisible)
		{
		}

        public override object FilterObject(string pData)
        {
            return NORLANIAColumnItemDate.DecodeDate(pData);
        }

        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            // Checks each link and the index bounds before reading, so missing data gives an empty
            // string instead of an exception.
            if (pAnnotation != null &&
                pAnnotation.Annotation != null &&
                pAnnotation.Annotation.NORLANIAColumnData != null &&
                DisplayOrder < pAnnotation.Annotation.NORLANIAColumnData.Count())
            {
                return GetDateString(pAnnotation.Annotation.NORLANIAColumnData[DisplayOrder]);
            }

            return string.Empty;
        }

        private string GetDateString(string pDate)
        {
            var oDate = NORLANIAColumnItemDate.DecodeDate(pDate);
            var oNORLANIADate = ColumnItem as NORLANIAColumnItemDate;
            var strReturn = string.Empty;

            // Only a real date is formatted. When Format is empty the short date pattern is used,
            // for example Format "yyyy-MM-dd" gives "2020-03-05" and no format gives the culture's
            // short date.
            if (oDate != DateTime.MinValue)
            {
                if (string.IsNullOrEmpty(oNORLANIADate.Format))
                {
                    strReturn = oDate.ToShortDateString();
                }
                else
                {
                    strReturn = oDate.ToString(oNORLANIADate.Format);
                }
            }

            return strReturn;
        }

        public override string GetStringValueForSorting(IAnnotationNode pAnnotation)
        {
            if (pAnnotation != null &&
                pAnnotation.Annotation != null &&
                pAnnotation.Annotation.NORLANIAColumnData != null &&
                DisplayOrder < pAnnotation.Annotation.NORLANIAColumnData.Count())
            {
                // Always uses the short date pattern, ignoring Format, and empty for
                // DateTime.MinValue.
                var oDate = NORLANIAColumnItemDate.DecodeDate(pAnnotation.Annotation.NORLANIAColumnData[DisplayOrder]);

                if (oDate != DateTime.MinValue)
                {
                    return oDate.ToShortDateString();
                }
            }

            return string.Empty;
        }

		public string Format
		{
			get
			{
				var oItem = ColumnItem as NORLANIAColumnItemDate;

				return oItem.Format;
			}
		}

		public DateTime GetDateTime(AnnotationMarkup pAnnotation)
		{
			// The annotation itself is not null-checked here. Missing data or an index past the
			// end yields DateTime.MinValue.
			if (pAnnotation.NORLANIAColumnData != null && DisplayOrder < pAnnotation.NORLANIAColumnData.Count())
				return NORLANIAColumnItemDate.DecodeDate(pAnnotation.NORLANIAColumnData[DisplayOrder]);

			return DateTime.MinValue;
		}

		public override int Compare(IAnnotationNode pAnn1, IAnnotationNode pAnn2)
		{
			// Annotations without a date compare as DateTime.MinValue, so they order before every
			// dated annotation.
			return DateTime.Compare(GetDateTime(pAnn1.Annotation), GetDateTime(pAnn2.Annotation));
		}

		/// <summary>
		/// Date columns always ask for section sorting.
		/// </summary>
		public override bool NeedsSectionSorting()
		{
			return true;
		}

		public override string Type
		{
			get
			{
				return Resources.StrDate;
			}
		}
	}
}
