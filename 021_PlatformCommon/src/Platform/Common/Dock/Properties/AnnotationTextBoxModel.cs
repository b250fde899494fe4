namespace Platform.Common.Dock.Properties
{
	/// <summary>
	/// Defines the model source for a text box properties panel; the cloud-plus callout model
	/// builds on it.
	/// </summary>
	public class AnnotationTextBoxModel : AppearancePropertiesModel
	{
		#region Constructors

		/// <summary>
		/// Instantiates a new instance of the <see cref="AnnotationTextBoxModel"/>class.
		/// </summary>
		public AnnotationTextBoxModel()
			: base()
		{
		}
		#endregion
	}
}
