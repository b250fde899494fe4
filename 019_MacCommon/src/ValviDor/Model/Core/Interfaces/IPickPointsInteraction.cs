using System.Threading.Tasks;

namespace ValviDor.Model.Core.Interfaces
{
	/// <summary>
	/// Lets the user pick a number of points on a page; the task gives them, or null when the
	/// picking was cancelled or did not give that many points.
	/// </summary>
	public interface IPickPointsInteraction
	{
		int PointCount { get; set; }

		bool IsDocumentSwitchingAllowed { get; set; }

		Task<PickPointsEventArgs> BeginInteraction();
	}
}
