/*
 * Connects the document display preferences to the settings boxes, reading and writing each value
 * straight through APreferences.Keg and translating page layout between its stored value and a
 * three-entry index.
 */
using Mirilix.PDF;

namespace Mac.Common
{
	public class DocumentPreferencesViewModelMac : PlatformCommon.Preferences.DocumentPreferencesViewModel
    {
		public DocumentPreferencesViewModelMac() : base()
		{				
			// Seeds each box's selection from the stored preferences through the overridden
			// getters.
			ThisModel.Box.PageLayout.SelectedIndex = PageLayout;
			ThisModel.Box.SingleDisplay.SelectedIndex = SingleDisplay;
			ThisModel.Box.ContinuousDisplay.SelectedIndex = ContinuousDisplay;
		}		
		
		public override int PageLayout {
			get {
				return ConvertPreferenceValueToIndex(APreferences.Keg.DocumentPageLayout);
			}
			set {
				APreferences.Keg.DocumentPageLayout = ConvertIndexToPreferenceValue(value);
			}
		}
		public override int SingleDisplay {
			get {
				return APreferences.Keg.DocumentSingleDisplay;
			}
			set {
				APreferences.Keg.DocumentSingleDisplay = value;
			}
		}
		public override int ContinuousDisplay {
			get {
				return APreferences.Keg.DocumentContinuousDisplay;
			}
			set {
				APreferences.Keg.DocumentContinuousDisplay = value;
			}
		}

		/// <summary>
		/// Stored 0 and 1 keep their index; any other value, such as 5, shows as index 2.
		/// </summary>
		int ConvertPreferenceValueToIndex(int prefValue)
		{
			switch (prefValue)
			{
				case 0:
					return 0;
				case 1:
					return 1;
				default:
					return 2;
			}
		}

		/// <summary>
		/// Index 2, or any index besides 0 and 1, is stored as 5, so 5 round-trips to index 2.
		/// </summary>
		int ConvertIndexToPreferenceValue(int index)
		{
			switch (index)
			{
				case 0:
					return 0;
				case 1:
					return 1;
				default:
					return 5;
			}
		}
	}
}
