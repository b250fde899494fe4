namespace ValviDor.Model.Core.Interfaces.ApplicationModels
{
	/// <summary>
	/// What a document tab shows when it is not a document, such as a Studio project's dashboard.
	/// </summary>
	public interface IPresentationContextModel
	{
	}
}
