using System;

using Mirilix.PDF.Fonts.TextData.SearchResult;

namespace PlatformCommon.Support.Search
{
	/// <summary>
	/// Wraps an APDFSearchResult so we can have user selection.
	/// </summary>
	public class SearchResultModel
	{
		/// <summary>
		/// Each wrapper starts unselected.
		/// </summary>
		public SearchResultModel(APDFSearchResult pResult)
		{
			m_oSearchResult = pResult;
			IsSelected = false;
		}

		/// <summary>
		/// Gets/sets the select check box state.
		/// </summary>
		public Boolean IsSelected { get; set; }

		/// <summary>
		/// The search result.
		/// </summary>
		public APDFSearchResult SearchResult { get { return m_oSearchResult; } }

		private APDFSearchResult m_oSearchResult;
	}
}
