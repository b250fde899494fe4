namespace Platform.Common.Dock.Properties
{
	using System;
	using Mirilix.PDF;
	using Mirilix.PDF.Annotations;
	using VeldaTix;
	using Mirilix.Tabs.Properties;

	using static PlatformCommon.AApplicationBase;

	/// <summary>
	/// View model for the file attachments table; it reads attachments from the active document
	/// into its model and exposes rows by index and column name.
	/// </summary>
	public class FileAttachmentsViewModel : PanelViewModel, IFileAttachmentsViewModel, IPanelTableViewModel
	{
		internal IFileAttachmentsModel ThisModel
		{
			get
			{
				return this.Model as IFileAttachmentsModel;
			}
		}
		/// <summary>
		/// The table must exist before Load or any row call, since those read FileAttachments.Data
		/// without a null check.
		/// </summary>
		public FileAttachmentsViewModel()
		{
			//Create a model
			this.Model = new FileAttachmentsModel();

			//Set ToolStrip
			this.ThisModel.FileAttachmentsToolStrip = new FileAttachmentsToolStrip();

			//Get a handle on the ToolStrip
			var toolStrip = this.ThisModel.FileAttachmentsToolStrip as FileAttachmentsToolStrip;

			//Set Properties Table
			this.ThisModel.FileAttachments = new FileAttachmentsTable();

			//Init the commands
			toolStrip.Add = ReactorCommand.Create((o) => { return true; }, this.Add);
			// Every command can always execute; the handlers only write to the console.
			toolStrip.Open = ReactorCommand.Create((o) => { return true; }, this.Open);
			toolStrip.Save = ReactorCommand.Create((o) => { return true; }, this.Save);
			toolStrip.Delete = ReactorCommand.Create((o) => { return true; }, this.Delete);
		}

		private static Document GetActiveDocument()
		{
			return Core.ActiveDocumentContext?.Document;
		}

		/// <summary>
		/// Retrieve the number of rows in the Properties Table
		/// </summary>
		/// <returns></returns>
		public int GetRowCount()
		{
			return this.ThisModel.FileAttachments.Data.Items.Count;
		}
		/// <summary>
		/// Retrieve the Cell Value for a cell in the Properties Table
		/// </summary>
		/// <param name="pColumnIdentifier"></param>
		/// <param name="pIndex"></param>
		/// <returns></returns>
		public string GetCellValue(string pColumnIdentifier, int pIndex)
		{
			// Only the upper bound is checked, so a negative index still reaches the list indexer.
			if (pIndex < this.ThisModel.FileAttachments.Data.Items.Count)
			{
				var item = this.GetItem(pIndex);
				switch (pColumnIdentifier)
				{
					// Column identifiers must match the names in the Table attribute on the model;
					// any other identifier yields an empty string.
					case "Name":
						return item.Name;
					case "Location":
						return item.Location;
				}
			}
			return string.Empty;
		}
		/// <summary>
		/// Update the Cell Value for the Cell in the Properties Table
		/// </summary>
		/// <param name="pColumnIdentifier"></param>
		/// <param name="pIndex"></param>
		/// <param name="pValue"></param>
		public void SetCellValue(string pColumnIdentifier, int pIndex, string pValue)
		{
			// Edits change only the in-memory row; nothing is written back to the document.
			if (pIndex < this.ThisModel.FileAttachments.Data.Items.Count)
			{
				var item = this.GetItem(pIndex);
				switch (pColumnIdentifier)
				{
					case "Name":
						item.Name = pValue;
						break;
					case "Location":
						item.Location = pValue;
						break;
				}
			}
		}

		/// <summary>
		/// Update the View Model
		/// </summary>
		public override void Update()
		{
		}

		/// <summary>
		/// Event Handler: Open
		/// </summary>
		/// <param name="pParameter"></param>
		public void Open(object pParameter)
		{
			System.Console.WriteLine("File Attachments Open...");
		}

		/// <summary>
		/// Event Handler: Save
		/// </summary>
		/// <param name="pParameter"></param>
		public void Save(object pParameter)
		{
			System.Console.WriteLine("File Attachments Save...");
		}

		/// <summary>
		/// Event Handler: Add
		/// </summary>
		/// <param name="pParameter"></param>
		public void Add(object pParameter)
		{
			System.Console.WriteLine("File Attachments Add...");
		}

		/// <summary>
		/// Event Handler: Delete
		/// </summary>
		/// <param name="pParameter"></param>
		public void Delete(object pParameter)
		{
			System.Console.WriteLine("File Attachments Delete...");
		}

		/// <summary>
		/// Loads the Model with Attachments for the current document.
		/// </summary>
		public override void Load()
		{
			// With no active document the existing rows are left unchanged.
			var activeDocument = GetActiveDocument();
			if (activeDocument == null)
			{
				return;
			}

			// Existing rows are cleared first, so a second Load on the same model does not
			// list any attachment twice.
			this.ThisModel.FileAttachments.Data.Items.Clear();
			var attachments = activeDocument.DocCatalog.FileAttachments;

			if (attachments != null)
			{
				foreach (var attachment in attachments)
				{
					this.ThisModel.FileAttachments.Data.Items.Add(
					new FileAttachmentsItem()
					{
						Name = attachment.Name,
						Location = attachment.AnnotationFileAttactment.Page.PageLabel(false)
					}
					);
				}
			}

			// Annotation attachments are listed after the catalog attachments, so row indexes
			// follow that order.
			var annotattachments = Mirilix.Framework.Redline.Core.AnnotationManager.GetFileAttachments(activeDocument);
			if (annotattachments != null)
			{
				foreach (var attachment in annotattachments)
				{
					this.ThisModel.FileAttachments.Data.Items.Add(
						new FileAttachmentsItem()
						{
							Name = attachment.FileAttachment.FileName,
							Location = attachment.Page.PageLabel()
						}
					);
				}
			}
		}

		private IFileAttachmentsItem GetItem(int pIndex)
		{
			// Returns null if the stored item does not implement IFileAttachmentsItem.
			return this.ThisModel.FileAttachments.Data.Items[pIndex] as IFileAttachmentsItem;
		}
	}
}
