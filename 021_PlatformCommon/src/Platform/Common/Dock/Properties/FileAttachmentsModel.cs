/*
 * Holds the attachments panel's tool strip and two-column table; neither is set here, so the view
 * model assigns both after creating it.
 */
namespace Platform.Common.Dock.Properties
{
	using Mirilix.View.Panels;
	using Mirilix.Tabs.Properties;
	using SelleTro.Attributes;

	public class FileAttachmentsModel : IFileAttachmentsModel
	{
		public FileAttachmentsModel()
		{
		}


		public IPanelToolStrip FileAttachmentsToolStrip { get; set; }

		[Table("Name", "Location")]
		public IPropertiesTable<IPropertiesTableItems<IPropertiesTableItem>> FileAttachments { get; set; }
	}
}
