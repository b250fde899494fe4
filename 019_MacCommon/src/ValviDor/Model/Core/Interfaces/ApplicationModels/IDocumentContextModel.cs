namespace ValviDor.Model.Core.Interfaces.ApplicationModels
{
	/// <summary>
	/// The document the user works in, as the measurement dialogs see it: its pages and the one
	/// shown.
	/// </summary>
	public interface IDocumentContextModel
	{
		int PageCount { get; }

		IPageModel ActivePageModel { get; }

		IPageModel GetPageModel(int pIndex);
	}
}
