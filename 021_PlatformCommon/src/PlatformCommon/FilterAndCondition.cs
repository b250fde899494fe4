/*
 * One AND-level term of a markup filter, made of alternatives joined by OR. It matches when at
 * least one FilterCondition matches, and an empty list never matches. The value-taking constructor
 * seeds a single alternative.
 */
using System.Collections.Generic;

namespace PlatformCommon
{
	/// <summary>
	/// Summary description for FilterAndCondition.
	/// </summary>
	public class FilterAndCondition
	{
		//
		// Members
		//
		List<FilterCondition> m_oOrConditions;

		//
		// Construct/Destruct
		//
		public FilterAndCondition(MarkupFilterTestEnum pTest, object pValue)
		{
			Init();

			var oForCondition = new FilterCondition(pTest, pValue);

			m_oOrConditions.Add(oForCondition);
		}

		public FilterAndCondition()
		{
			Init();
		}

		private void Init()
		{
			m_oOrConditions = new List<FilterCondition>();
		}

		//
		// Accessors
		//

		public List<FilterCondition> OrConditions
		{
			get
			{
				return m_oOrConditions;
			}
		}

		//
		// Methods
		//
		public void AddCondition(FilterCondition pCondition)
		{
			m_oOrConditions.Add(pCondition);
		}

		/// <summary>
		/// Returns at the first matching alternative, so later conditions are not evaluated.
		/// </summary>
		public bool MatchCondition(object pObject)
		{
			if (m_oOrConditions.Count == 0)
				return false;

			foreach (var oCondition in m_oOrConditions)
			{
				if (oCondition.MatchCondition(pObject))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Basic means exactly one alternative using the Equals test. Two alternatives, or one with
		/// Contains, are not basic.
		/// </summary>
		public bool IsBasic
		{
			get
			{
				if (m_oOrConditions.Count == 1)
				{
					return m_oOrConditions[0].Test == MarkupFilterTestEnum.Equals;
				}

				return false;
			}
		}
	}
}
