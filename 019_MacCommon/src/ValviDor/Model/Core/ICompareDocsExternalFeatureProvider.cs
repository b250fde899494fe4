namespace ValviDor.Model.Core
{
	/// <summary>
	/// The view features comparing documents turns on for showing the result: synchronized
	/// views, the active document split, one full page, and the dimmer.
	/// </summary>
	public interface ICompareDocsExternalFeatureProvider
	{
		void EnableSync();

		void SplitActiveDocument();

		void ViewOneFullPage();

		void EnableDimmer();
	}
}
