namespace Platform.Common.Dock.Properties
{
	/// <summary>
	/// Defines the model source for a Polygon properties panel.
	/// </summary>
	public class AnnotationPolygonModel : AppearancePropertiesModel
	{
		#region Constructors

		/// <summary>
		/// Instantiates a new instance of the <see cref="AnnotationPolygonModel"/>class.
		/// </summary>
		public AnnotationPolygonModel()
			: base()
		{
		}
		#endregion
	}
}
