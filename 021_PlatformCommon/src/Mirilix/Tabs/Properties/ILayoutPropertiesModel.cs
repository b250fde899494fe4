/*
 * Properties model for layout, where the coordinate, width, height and length values are all
 * strings and only Rotation is a float.
 */
using Mirilix.View.Panels;

namespace Mirilix.Tabs.Properties
{
	public interface ILayoutPropertiesModel : IPropertiesModel
	{
		string X      { get; set; }
		string Y      { get; set; }
		string X2     { get; set; }
		string Y2     { get; set; }
		string X1     { get; set; }
		string Y1     { get; set; }
		string Width  { get; set; }
		string Height { get; set; }
		string Length { get; set; }
		float Rotation { get; set; }
	}
}
