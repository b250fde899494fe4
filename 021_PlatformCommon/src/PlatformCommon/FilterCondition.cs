/*
 * A single filter test holding a comparison kind and a target value. MatchCondition checks whether
 * an object matches that target. The test is chosen by the runtime type of the stored value, and
 * the compared object must have the same type, otherwise the result is false. Nulls on either side
 * are replaced by an empty string first, so they take part in string tests.
 */
using System;
using Mirilix.Apple.Resources;
using CoreGraphics;

namespace PlatformCommon
{
	/// <summary>
	/// Summary description for FilterCondition.
	/// </summary>
	public class FilterCondition
	{
		//
		// Members
		//
		protected MarkupFilterTestEnum m_eTest;
		protected object m_oValue;

		//
		// Construct/Destruct
		//
		public FilterCondition(MarkupFilterTestEnum pTest, object pValue)
		{
			m_eTest = pTest;
			m_oValue = pValue;
		}

		//
		// Accessors
		//
		public MarkupFilterTestEnum Test
		{
			get
			{
				return m_eTest;
			}
		}

		public object Value
		{
			get
			{
				return m_oValue;
			}
		}

		//
		// Methods
		//
		public bool MatchCondition(object pObject)
		{
			// Replacing null with an empty string means a null filter value with Equals matches a
			// null or empty object. An empty value with Contains or BeginsWith matches every
			// string.
			var oMyValue = m_oValue ?? string.Empty;
			var oCompareValue = pObject ?? string.Empty;

			if (oMyValue is String)
			{
				if (oCompareValue is String)
				{
					var strMyValue = oMyValue as String;
					var strCompareValue = oCompareValue as String;

					var bFilter = false;

					switch (m_eTest)
					{
						case MarkupFilterTestEnum.Equals:
						default:
							// Enum values outside the listed tests fall back to Equals.
							// Comparisons are case-sensitive, so "Ab" does not equal "ab".
							bFilter = strCompareValue.Equals(strMyValue);
							break;
						case MarkupFilterTestEnum.NotEquals:
							bFilter = !(strCompareValue.Equals(strMyValue));
							break;
						case MarkupFilterTestEnum.Contains:
							bFilter = strCompareValue.Contains(strMyValue);
							break;
						case MarkupFilterTestEnum.NotContains:
							bFilter = !(strCompareValue.Contains(strMyValue));
							break;
						case MarkupFilterTestEnum.BeginsWith:
							// For example, a value of "ab" with BeginsWith matches "abc" but not
							// "xab".
							bFilter = strCompareValue.StartsWith(strMyValue);
							break;
						case MarkupFilterTestEnum.NotBeginsWith:
							bFilter = !(strCompareValue.StartsWith(strMyValue));
							break;
						case MarkupFilterTestEnum.EndsWith:
							bFilter = strCompareValue.EndsWith(strMyValue);
							break;
						case MarkupFilterTestEnum.NotEndsWith:
							bFilter = !(strCompareValue.EndsWith(strMyValue));
							break;
					}

					return bFilter;
				}
			}
			else if (oMyValue is Boolean)
			{
				if (oCompareValue is Boolean)
				{
					var bMyValue = (Boolean)oMyValue;
					var bCompareValue = (Boolean)oCompareValue;

					var bFilter = false;

					// Boolean, DateTime, CGColor and Decimal values support only Equals and
					// NotEquals. Any other test leaves bFilter false.
					switch (m_eTest)
					{
						case MarkupFilterTestEnum.Equals:
							bFilter = bMyValue == bCompareValue;
							break;
						case MarkupFilterTestEnum.NotEquals:
							bFilter = !(bMyValue == bCompareValue);
							break;
					}

					return bFilter;
				}
			}
			else if (oMyValue is DateTime)
			{
				if (oCompareValue is DateTime)
				{
					var dMyValue = (DateTime)oMyValue;
					var dCompareValue = (DateTime)oCompareValue;

					var bFilter = false;

					switch (m_eTest)
					{
						case MarkupFilterTestEnum.Equals:
							// Dates are compared by their short date strings, so the time of day
							// is ignored. For example, 9:00 and 17:00 on the same day are equal.
							bFilter = dMyValue.ToShortDateString().Equals(dCompareValue.ToShortDateString());
							break;
						case MarkupFilterTestEnum.NotEquals:
							bFilter = !(dMyValue.ToShortDateString().Equals(dCompareValue.ToShortDateString()));
							break;
					}

					return bFilter;
				}
			}
			else if (oMyValue is CGColor)
			{
				if (oCompareValue is CGColor)
				{
					var cMyValue = (CGColor)oMyValue;
					var cCompareValue = (CGColor)oCompareValue;

					var bFilter = false;

					switch (m_eTest)
					{
						case MarkupFilterTestEnum.Equals:
							bFilter = cMyValue == cCompareValue;
							break;
						case MarkupFilterTestEnum.NotEquals:
							bFilter = cMyValue != cCompareValue;
							break;
					}

					return bFilter;
				}
			}
			else if (oMyValue is Decimal)
			{
				if (oCompareValue is Decimal)
				{
					decimal dMyValue = (Decimal)oMyValue;
					decimal dCompareValue = (Decimal)oCompareValue;

					var bFilter = false;

					switch (m_eTest)
					{
						case MarkupFilterTestEnum.Equals:
							// Decimal equality ignores trailing zeros, so 1.0 equals 1.00.
							bFilter = dMyValue == dCompareValue;
							break;
						case MarkupFilterTestEnum.NotEquals:
							bFilter = dMyValue != dCompareValue;
							break;
					}

					return bFilter;
				}
			}

			return false;
		}
	}
}
