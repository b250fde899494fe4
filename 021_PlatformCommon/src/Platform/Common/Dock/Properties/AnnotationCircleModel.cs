using Mirilix.Tabs.Properties;

namespace Platform.Common.Dock.Properties
{
	/// <summary>
	/// Defines the model source for a Circle properties panel.
	/// </summary>
	public class AnnotationCircleModel : AppearancePropertiesModel, IAnnotationCircleModel
	{
        #region Constructors

		/// <summary>
		/// Instantiates a new instance of the <see cref="AnnotationCircleModel"/>class.
		/// </summary>
		public AnnotationCircleModel()
            : base()
		{
		}
		#endregion
	}
}
