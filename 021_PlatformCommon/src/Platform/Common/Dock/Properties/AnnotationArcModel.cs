namespace Platform.Common.Dock.Properties
{
	/// <summary>
	/// Defines the model source for a Arc properties panel.
	/// </summary>
	public class AnnotationArcModel : AppearancePropertiesModel
	{
		#region Constructors

		/// <summary>
		/// Instantiates a new instance of the <see cref="AnnotationArcModel"/>class.
		/// </summary>
		public AnnotationArcModel()
			: base()
		{
		}
		#endregion
	}
}
