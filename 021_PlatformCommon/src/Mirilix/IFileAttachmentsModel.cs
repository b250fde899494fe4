/*
 * Attachments properties model pairing a panel tool strip with a properties table whose rows are
 * the generic IPropertiesTableItem type.
 */
using PDF = Mirilix.PDF;
using View = Mirilix.View;
using Mirilix.View.Panels;

namespace Mirilix
{
    namespace Tabs
	{
        namespace Properties
        {
            public interface IFileAttachmentsModel: IPropertiesModel
            {
                IPanelToolStrip FileAttachmentsToolStrip { get; set; }
				IPropertiesTable< IPropertiesTableItems<IPropertiesTableItem> > FileAttachments { get; set; }
            }
        }
	}
}
