// Stand-in for the PDF engine: BlendModeEnum, the PDF blend modes of layers and annotations.
namespace Mirilix.Core.Utilities.Graphics
{
	public enum BlendModeEnum
	{
		Normal,
		Multiply,
		Screen,
		Overlay,
		Darken,
		Lighten,
		ColorDodge,
		ColorBurn,
		HardLight,
		SoftLight,
		Difference,
		Exclusion,
		Hue,
		Saturation,
		Color,
		Luminosity
	}
}
