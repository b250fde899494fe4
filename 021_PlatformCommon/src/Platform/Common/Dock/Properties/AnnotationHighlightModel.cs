namespace Platform.Common.Dock.Properties
{
	/// <summary>
	/// Defines the model source for a Highlight properties panel.
	/// </summary>
	public class AnnotationHighlightModel : AppearancePropertiesModel
	{
		#region Constructors

		/// <summary>
		/// Instantiates a new instance of the <see cref="AnnotationHighlightModel"/>class.
		/// </summary>
		public AnnotationHighlightModel()
			: base()
		{
		}
		#endregion
	}
}
