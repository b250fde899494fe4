/*
 * Builds the attachments table: its constructor installs a row container, whose own constructor
 * starts an empty List, so rows can be added at once.
 */
namespace Platform.Common.Dock.Properties
{
	using System.Collections.Generic;

	using Mirilix.Tabs.Properties;



	public class FileAttachmentsTable : PropertiesTable<IPropertiesTableItems<IPropertiesTableItem>>
	{
		public FileAttachmentsTable() : base()
		{
			this.Data = new FileAttachmentsItems<IPropertiesTableItem>();
		}
	}
	/// <summary>
	/// One row; the view model fills Location with a page label.
	/// </summary>
	public class FileAttachmentsItem : IFileAttachmentsItem
	{
		public FileAttachmentsItem()
		{
		}

		/// <summary>
		/// This is the Label
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Location is the value
		/// </summary>
		public string Location { get; set; }
	}

	public class FileAttachmentsItems<T> : PropertiesTableItems<T> where T : IPropertiesTableItem
	{
		public FileAttachmentsItems() 
		{
			this.Items = new List<T>();
		}
	}
}
