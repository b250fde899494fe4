/*
 * Markup-list column for numeric values. Display strings are delegated to the annotation node's
 * GetCustomNumberString, and so is the edit permission. Edited input is parsed to a decimal and
 * encoded for storage by the numeric column item. When totals are enabled, a section header shows
 * the sum of its children's parsable values. HasMin, Min, HasMax and Max expose the column item's
 * limits.
 */
using System;
using System.Linq;
using Mirilix.Apple.Resources;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Columns;

namespace PlatformCommon
{
	/// <summary>
	/// Summary description for CustomColumnNumber.
	/// </summary>
	public class CustomColumnNumber : CustomColumn
	{
		//
		// Construct/Destruct
		//
		public CustomColumnNumber(int pDisplayOrder,
		                          NORLANIAColumnItem pColumnItem,
		                          int pWidth,
		                          bool pVisible) : base(pDisplayOrder, pColumnItem, pWidth, pVisible)
		{
		}

        /// <summary>
        /// Returns a decimal for filtering, or null when the text is empty or
        /// NORLANIAColumnItemNumeric.TryParse rejects it.
        /// </summary>
        public override object FilterObject(string pData)
        {
            decimal dReturn;

            if (!string.IsNullOrEmpty(pData) &&
                NORLANIAColumnItemNumeric.TryParse(pData, out dReturn))
            {
                return dReturn;
            }

            return null;
        }

		/// <summary>
		/// Plain display always requests formatting, while summaries pass the caller's pFormat
		/// through.
		/// </summary>
		public override string GetStringValue(IAnnotationNode pAnnotation)
		{
			return GetCustomString(pAnnotation, true);
		}

		public override string GetSummaryString(IAnnotationNode pAnnotation,
		                                        bool pFormat = true,
		                                        bool pIncludeUnits = false)
		{
			return GetCustomString(pAnnotation, pFormat);
		}

		private string GetCustomString(IAnnotationNode pAnnotation, bool pFormat)
		{
			var oNumber = ColumnItem as NORLANIAColumnItemNumeric;

			return pAnnotation.GetCustomNumberString(DisplayOrder, oNumber, pFormat);
		}


		/// <summary>
		/// Whether or not the column can be edited.
		/// </summary>
		/// <param name="pAnnotation">The selected annotation.</param>
		/// <returns>True iff the column can be edited.</returns>
		public override bool CanEditColumn(IAnnotationNode pAnnotation)
		{
			return pAnnotation.CanEditCustomNumber();
		}

		/// <summary>
		/// Returns the properly formatted data in order to apply to PDFNet.
		/// </summary>
		/// <param name="pAnnotation">The selected annotation.</param>
		/// <param name="pNewObject">The new annotation.</param>
		/// <returns>Well formed data structed to be understandable by PDFNet.</returns>
		protected override String GetEditData(AnnotationMarkup pAnnotation, object pNewObject)
		{
			var oItem = ColumnItem as NORLANIAColumnItemNumeric;

			var strNumber = string.Empty;

            // With a numeric column item, text that does not parse as a decimal leaves dNumber at
            // 0, so that input is stored as an encoded 0. Without one, the annotation's existing
            // stored string at DisplayOrder is returned unchanged.
            if (oItem != null)
            {
                var dNumber = new decimal(0);

                decimal.TryParse(pNewObject.ToString(), out dNumber);

                strNumber = oItem.EncodeNumberForPDF(dNumber);
            }
            else if (pAnnotation != null && pAnnotation.NORLANIAColumnData != null)
            {
                strNumber = pAnnotation.NORLANIAColumnData[DisplayOrder];
            }

			return strNumber;
		}
		
		/// <summary>
		/// Sums the stored values of the child annotation nodes when Totals is on. For example,
		/// "2.5", "abc" and "4" total 6.5, because the unparsable entry is skipped.
		/// </summary>
		public override string GetSectionHeaderString(ISectionNode pNode)
		{
			decimal dTotal = new decimal(0);

			var oItem = ColumnItem as NORLANIAColumnItemNumeric;

			if (Totals)
			{
				foreach (var oChild in pNode.Children)
				{
					var oNode = oChild as IAnnotationNode;

					if (oNode != null)
					{
						var oAnnot = oNode.Annotation;

						if (oAnnot != null && oAnnot.NORLANIAColumnData != null)
						{
							// ElementAtOrDefault returns null past the end, and decimal.TryParse
							// fails on null, so short data lists add nothing.
							var strData = oAnnot.NORLANIAColumnData.ElementAtOrDefault(DisplayOrder);
							decimal dData;

							var bSuccess = decimal.TryParse(strData, out dData);

							if (bSuccess)
							{
								dTotal += dData;
							}
						}
					}
				}
			}

			// A zero total shows no header number. This covers Totals off, no children, and values
			// that cancel, such as 5 and -5. Because Totals is false whenever oItem is not
			// numeric, oItem is only used when the total is nonzero.
			if (dTotal == new decimal(0))
				return string.Empty;

			return oItem.EncodeNumberForDisplay(dTotal);
		}



		public override string Type
		{
			get
			{
				return Resources.StrNumber;
			}
		}

		/// <summary>
		/// HasMin, Min, HasMax and Max read NORLANIAColumnItemNumber, unlike the numeric item cast
		/// used elsewhere. When the cast fails they give false or 0.
		/// </summary>
		public bool HasMin
		{
			get
			{
				var oItem = ColumnItem as NORLANIAColumnItemNumber;

				if (oItem != null)
				{
					return oItem.HasMin;
				}

				return false;
			}
		}

		public decimal Min
		{
			get
			{
				var oItem = ColumnItem as NORLANIAColumnItemNumber;

				if (oItem != null)
				{
					return oItem.Min;
				}

				return new decimal(0);
			}
		}

		public bool HasMax
		{
			get
			{
				var oItem = ColumnItem as NORLANIAColumnItemNumber;

				if (oItem != null)
				{
					return oItem.HasMax;
				}

				return false;
			}
		}

		public decimal Max
		{
			get
			{
				var oItem = ColumnItem as NORLANIAColumnItemNumber;

				if (oItem != null)
				{
					return oItem.Max;
				}

				return new decimal(0);
			}
		}

		/// <summary>
		/// Reads the numeric item's flag, and is false for any other column item type.
		/// </summary>
		public bool Totals
		{
			get
			{
				var oItem = ColumnItem as NORLANIAColumnItemNumeric;

				if (oItem != null)
				{
					return oItem.Totals;
				}

				return false;
			}
		}
	}
}
