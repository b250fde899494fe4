using PlatformCommon.Input.Measurement;

namespace ValviDor.Model.Core.Interfaces.ApplicationModels
{
	/// <summary>
	/// A page as the measurement dialogs see it: its index and the scale saved in it (null when
	/// none is).
	/// </summary>
	public interface IPageModel
	{
		int Index { get; }

		Scale XScale { get; set; }
	}
}
