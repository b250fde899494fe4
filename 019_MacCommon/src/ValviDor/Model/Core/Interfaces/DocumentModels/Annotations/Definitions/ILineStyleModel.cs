using Mirilix.Types.Core.Interfaces;

namespace ValviDor.Model.Core.Interfaces.DocumentModels.Annotations.Definitions
{
	/// <summary>
	/// A named line style as the line style dropdown lists it; two are the same style when their
	/// names match.
	/// </summary>
	public interface ILineStyleModel
	{
		string Name { get; }
		string Description { get; }
		ILineStyle Data { get; }
	}
}
