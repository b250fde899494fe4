using Mirilix.Core.Graphics;
using Mirilix.Types.Core.Interfaces;

namespace ValviDor.Model.Core.Interfaces.DocumentModels.Annotations.Definitions
{
	/// <summary>
	/// A named hatch pattern as the hatch dropdown lists it, drawn in one colour; two are the same
	/// pattern when their names match.
	/// </summary>
	public interface IHatchPatternModel
	{
		string Name { get; }
		string Description { get; }
		IHatchPattern Data { get; }
		BBColor Color { get; }
	}
}
