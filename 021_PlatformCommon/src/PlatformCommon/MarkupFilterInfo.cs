/*
 * Filter state for the markup list. It keeps a MarkupFilter per column, a per-column filtered
 * flag, a global enabled flag, and a filter-all toggle. ToggleMarkups switches filter-all and
 * caches the enabled flag so turning it off restores the earlier setting. It also updates the
 * shared markup dim preferences.
 */
using System;
using System.Collections.Generic;
using Mirilix.PDF;
using Mirilix.PDF.Columns;

namespace PlatformCommon
{
	/// <summary>
	/// Summary description for MarkupFilterInfo.
	/// </summary>
	public class MarkupFilterInfo : ICloneable
	{
		//
		// Members
		//
		Dictionary<AMarkupColumn, Boolean> m_oColumnsFiltered;
		Dictionary<AMarkupColumn, MarkupFilter> m_oFilterDict;

		//
		// Flags
		//
		bool m_bFilteringEnabled;
		bool m_bFilterAll;
		bool m_bCachedFilteringEnabled;

		//
		// Construct/Destruct
		//
		public MarkupFilterInfo(int pColumnCount)
		{
			m_oColumnsFiltered = new Dictionary<AMarkupColumn, Boolean>();
			m_oFilterDict = new Dictionary<AMarkupColumn, MarkupFilter>();
			m_bFilteringEnabled = false;
			m_bFilterAll = false;
		}

		public void Clear()
		{
			m_oColumnsFiltered.Clear();
			m_oFilterDict.Clear();
			m_bFilterAll = false;
		}

		/// <summary>
		/// Columns with no entry report false.
		/// </summary>
		public bool IsColumnFiltered(AMarkupColumn pColumn)
		{
			bool bValue;

			if (m_oColumnsFiltered.TryGetValue(pColumn, out bValue))
				return bValue;

			return false;
		}

		public Dictionary<AMarkupColumn, Boolean> ColumnsFiltered
		{
			get
			{
				return m_oColumnsFiltered;
			}
		}

		public bool FilteringEnabled
		{
			get
			{
				return m_bFilteringEnabled;
			}
			set
			{
				m_bFilteringEnabled = value;
			}
		}

		public bool FilterAll
		{
			get
			{
				return m_bFilterAll;
			}
		}

		/// <summary>
		/// Turning filter-all on sets the dim fraction to 0, saves the enabled flag and disables
		/// filtering. Turning it off sets the fraction to MarkupDimPercent / 100 (for example 40
		/// gives 0.4) and restores the saved flag.
		/// </summary>
		public void ToggleMarkups()
		{
			m_bFilterAll = !m_bFilterAll;
			if (m_bFilterAll)
			{
				APreferences.Keg.MarkupDimFraction = 0;
				m_bCachedFilteringEnabled = m_bFilteringEnabled;
				m_bFilteringEnabled = false;;
			}
			else
			{
				APreferences.Keg.MarkupDimFraction = APreferences.Keg.MarkupDimPercent / 100f;
				m_bFilteringEnabled = m_bCachedFilteringEnabled;
			}
		}

		public MarkupFilter GetFilter(AMarkupColumn pColumn)
		{
			MarkupFilter oValue = null;

			if (m_oFilterDict.TryGetValue(pColumn, out oValue))
				return oValue;

			return null;
		}

		/// <summary>
		/// A null removes an existing entry. A null for a column without an entry is stored, and
		/// GetFilter still reports it as null. Every call resets FilterAll to false.
		/// </summary>
		public void SetFilter(AMarkupColumn pColumn, MarkupFilter pValue)
		{
			if (pValue == null && m_oFilterDict.ContainsKey(pColumn))
			{
				m_oFilterDict.Remove(pColumn);
			}
			else
			{
				m_oFilterDict[pColumn] = pValue;
			}

			m_bFilterAll = false;
		}

		internal void Remove(AMarkupColumn pColumn)
		{
			if (m_oFilterDict.ContainsKey(pColumn))
			{
				m_oFilterDict.Remove(pColumn);
			}

			if (m_oColumnsFiltered.ContainsKey(pColumn))
			{
				m_oColumnsFiltered.Remove(pColumn);
			}
		}

		/// <summary>
		/// The dictionaries are copied, so adding or removing columns in the clone leaves the
		/// original unchanged. The MarkupFilter objects themselves are shared between both
		/// instances.
		/// </summary>
		public object Clone()
		{
			var oClone = new MarkupFilterInfo(m_oColumnsFiltered.Count);
			oClone.m_bFilteringEnabled = m_bFilteringEnabled;
			oClone.m_oColumnsFiltered = new Dictionary<AMarkupColumn, bool>(m_oColumnsFiltered);
			oClone.m_oFilterDict = new Dictionary<AMarkupColumn, MarkupFilter>(m_oFilterDict);
			oClone.m_bFilterAll = m_bFilterAll;
			oClone.m_bCachedFilteringEnabled = m_bCachedFilteringEnabled;
			return oClone;
		}
	}
}
