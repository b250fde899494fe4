/*
 * Search option checkmarks bound to the search tab's SearchManager: form fields, comments, case
 * sensitivity and whole words. Each toggle flips the matching manager flag and reruns the tab's
 * search at once. Layout comes from AddOptions with zero left spacing, which adds no left
 * constraint, and the frame comes out 100 wide and 4 × (15 + 5) = 80 tall.
 */
using AppKit;
using Foundation;

namespace Mac.Common
{
	public class SearchOptionsView : OptionsView
	{
		#region Private Variables

		private SearchTab m_oTabView;

		#endregion

		#region Constructors

		public SearchOptionsView(SearchTab tabView)
		{
			m_oTabView = tabView;
			TranslatesAutoresizingMaskIntoConstraints = false;
				
			// Each option's initial state is read from the manager at construction. The handler
			// inverts the manager's flag and only then calls Search, so the search runs with the
			// new value.
			SearchFormFields = AddOption(Mirilix.Apple.Resources.Resources.StrSearchFormFields, m_oTabView.SearchManager.SearchFormFields, (sender, e) =>
			{
				m_oTabView.SearchManager.SearchFormFields = !m_oTabView.SearchManager.SearchFormFields;
				m_oTabView.Search();
			});

			// The markups checkmark is tied to the SearchComments flag.
			SearchMarkups = AddOption(Mirilix.Apple.Resources.Resources.StrSearchMarkups, m_oTabView.SearchManager.SearchComments, (sender, e) =>
			{
				m_oTabView.SearchManager.SearchComments = !m_oTabView.SearchManager.SearchComments;
				m_oTabView.Search();
			});

			CaseSensitive = AddOption(Mirilix.Apple.Resources.Resources.StrCaseSensitive, m_oTabView.SearchManager.CaseSensitive, (sender, e) =>
			{
				m_oTabView.SearchManager.CaseSensitive = !m_oTabView.SearchManager.CaseSensitive;
				m_oTabView.Search();
			});
				
			WholeWordsOnly = AddOption(Mirilix.Apple.Resources.Resources.StrWholeWordsOnly, m_oTabView.SearchManager.WholeWordsOnly, (sender, e) =>
			{
				m_oTabView.SearchManager.WholeWordsOnly = !m_oTabView.SearchManager.WholeWordsOnly;
				m_oTabView.Search();
			});

			//add the options to this view, starting at 0 and with a height of 15 and a spacing of 5
			AddOptions(0);
		}

		#endregion

		#region Public Properties

		public CheckmarkLabelView SearchFormFields
		{
			get;
			private set;
		}

		public CheckmarkLabelView SearchMarkups
		{
			get;
			private set;
		}

		public CheckmarkLabelView CaseSensitive
		{
			get;
			private set;
		}

		public CheckmarkLabelView WholeWordsOnly
		{
			get;
			private set;
		}

		#endregion
	}
}
