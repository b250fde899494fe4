/*
 * Caret annotation model; all behavior comes from the appearance model.
 */
using Mirilix.Tabs.Properties;

namespace Platform.Common.Dock.Properties {

	public class AnnotationCaretModel : AppearancePropertiesModel,
	IAnnotationCaretModel {

	}
}
