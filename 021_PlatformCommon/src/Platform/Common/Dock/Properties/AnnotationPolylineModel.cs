namespace Platform.Common.Dock.Properties
{
	/// <summary>
	/// Defines the model source for a Polyline properties panel.
	/// </summary>
	public class AnnotationPolylineModel : AppearancePropertiesModel
	{
		#region Constructors

		/// <summary>
		/// Instantiates a new instance of the <see cref="AnnotationPolylineModel"/>class.
		/// </summary>
		public AnnotationPolylineModel()
			: base()
		{
		}
		#endregion
	}
}
