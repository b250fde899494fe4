using System.Threading.Tasks;

namespace ValviDor.Model.Core.Interfaces
{
	/// <summary>
	/// Lets the user pick a rectangle (a window) on a page.
	/// </summary>
	public interface ISelectWindowInteraction
	{
		/// <summary>
		/// Completes with the picked page and rectangle, or null when nothing was picked.
		/// </summary>
		Task<SelectWindowEventArgs> BeginInteraction();
	}
}
