/*
 * Exposes four toolbar commands, each tagged with an image and display text; the setters stay
 * public because the view model assigns every command after construction.
 */
namespace Platform.Common.Dock.Properties
{
	using System.Windows.Input;

	using Mirilix.Tabs.Properties;
	using Mirilix.View.Panels;

	public class FileAttachmentsToolStrip : IFileAttachmentsToolStrip
	{
		public FileAttachmentsToolStrip()
		{
		}

		/// <summary>
		/// Returns this instance, so code holding the interface reaches the same commands.
		/// </summary>
		public IFileAttachmentsToolStrip ToolStrip
		{
			get
			{
				return this;
			}
		}

		[SelleTro.Attributes.Command(ImagePath = "pan.png", DisplayText = "Open")]
		public ICommand Open
		{
			get;
			set;
		}

		[SelleTro.Attributes.Command(ImagePath = "pan.png", DisplayText = "Save")]
		public ICommand Save
		{
			get;
			set;
		}

		[SelleTro.Attributes.Command(ImagePath = "pan.png", DisplayText = "Add")]
		public ICommand Add
		{
			get;
			set;
		}

		[SelleTro.Attributes.Command(ImagePath = "zoom.png", DisplayText = "Delete")]
		public ICommand Delete
		{
			get;
			set;
		}
	}
}
