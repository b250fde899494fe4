/*
 * A markup filter made of AND groups, each a FilterAndCondition of OR alternatives. Filter reports
 * whether an object should be excluded. The class also maps each MarkupFilterTestEnum value to the
 * display phrase in its constants and back.
 */
using System;
using System.Collections.Generic;

namespace PlatformCommon
{
	/// <summary>
	/// Summary description for MarkupFilter.
	/// </summary>
	public class MarkupFilter
	{
		private const String EQUALS = "equals";
		private const String NOT_EQUALS = "does not equal";
		private const String CONTAINS = "contains";
		private const String NOT_CONTAINS = "does not contain";
		private const String BEGINS_WITH = "begins with";
		private const String NOT_BEGINS_WITH = "does not begin with";
		private const String ENDS_WITH = "ends with";
		private const String NOT_ENDS_WITH = "does not end with";

		//
		// Members
		//
		List<FilterAndCondition> m_oAndConditions;

		//
		// Construct/Destruct
		//
		public MarkupFilter(object pValue)
		{
			Init();

			var oAndCondition = new FilterAndCondition(MarkupFilterTestEnum.Equals, pValue);

			m_oAndConditions.Add(oAndCondition);
		}

		public MarkupFilter()
		{
			Init();
		}

		private void Init()
		{
			m_oAndConditions = new List<FilterAndCondition>();
		}

		//
		// Accessors
		//
		public List<FilterAndCondition> AndConditions
		{
			get
			{
				return m_oAndConditions;
			}
		}

		//
		// Methods
		//
		public void AddCondition(FilterAndCondition pAndCondition)
		{
			m_oAndConditions.Add(pAndCondition);
		}

		/// <summary>
		/// Returns true, meaning excluded, as soon as any AND group fails to match. It returns
		/// false when every group matches or when there are no groups. For example, with groups
		/// [Contains "a"] and [Equals "b" OR Equals "c"], the object "ab" fails the second group
		/// and is excluded.
		/// </summary>
		public bool Filter(object pObject)
		{
			if (m_oAndConditions.Count == 0)
				return false;

			foreach (var oAndCondition in m_oAndConditions)
			{
				if (!oAndCondition.MatchCondition(pObject))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Basic only when there is exactly one AND group and that group is itself a single Equals
		/// test.
		/// </summary>
		public bool IsBasic
		{
			get
			{
				if (m_oAndConditions.Count == 1)
				{
					return m_oAndConditions[0].IsBasic;
				}

				return false;
			}
		}

		/// <summary>
		/// Enum values without their own case map to "equals".
		/// </summary>
		public static String MarkupFilterTestToString(MarkupFilterTestEnum pTest)
		{
			switch (pTest)
			{
				case MarkupFilterTestEnum.Equals:
				default:
					return EQUALS;

				case MarkupFilterTestEnum.NotEquals:
					return NOT_EQUALS;

				case MarkupFilterTestEnum.Contains:
					return CONTAINS;

				case MarkupFilterTestEnum.NotContains:
					return NOT_CONTAINS;

				case MarkupFilterTestEnum.BeginsWith:
					return BEGINS_WITH;

				case MarkupFilterTestEnum.NotBeginsWith:
					return NOT_BEGINS_WITH;

				case MarkupFilterTestEnum.EndsWith:
					return ENDS_WITH;

				case MarkupFilterTestEnum.NotEndsWith:
					return NOT_ENDS_WITH;
			}
		}

		/// <summary>
		/// Matching is exact and case-sensitive. Null or any unknown phrase, such as "Equals", maps
		/// to Equals.
		/// </summary>
		public static MarkupFilterTestEnum MarkupFilterStringToTest(String pTest)
		{
			if (pTest == EQUALS)
				return MarkupFilterTestEnum.Equals;
			if (pTest == NOT_EQUALS)
				return MarkupFilterTestEnum.NotEquals;
			if (pTest == CONTAINS)
				return MarkupFilterTestEnum.Contains;
			if (pTest == NOT_CONTAINS)
				return MarkupFilterTestEnum.NotContains;
			if (pTest == BEGINS_WITH)
				return MarkupFilterTestEnum.BeginsWith;
			if (pTest == NOT_BEGINS_WITH)
				return MarkupFilterTestEnum.NotBeginsWith;
			if (pTest == ENDS_WITH)
				return MarkupFilterTestEnum.EndsWith;
			if (pTest == NOT_ENDS_WITH)
				return MarkupFilterTestEnum.NotEndsWith;

			return MarkupFilterTestEnum.Equals;
		}
	}
}
