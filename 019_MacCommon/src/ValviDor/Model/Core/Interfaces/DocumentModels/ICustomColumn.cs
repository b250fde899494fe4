namespace ValviDor.Model.Core.Interfaces.DocumentModels
{
	/// <summary>
	/// A custom column of the markups list. Its full name is the pasteboard type under which the
	/// custom-columns table drags its rows to reorder them.
	/// </summary>
	public interface ICustomColumn
	{
	}
}
