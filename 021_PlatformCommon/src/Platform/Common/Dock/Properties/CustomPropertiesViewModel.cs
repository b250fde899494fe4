namespace Platform.Common.Dock.Properties
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;

	using Mirilix.PDF;
	using Mirilix.Tabs.Properties;

	using static PlatformCommon.AApplicationBase;

	/// <summary>
	/// View model for the user-defined document properties; edits are written straight to the
	/// active document.
	/// </summary>
	public class CustomPropertiesViewModel : PanelViewModel, ICustomPropertiesViewModel, IPanelTableViewModel
	{

		private List<string> FileProps {get;set;}

		internal ICustomPropertiesModel ThisModel
		{
			get
			{ 
				return this.Model as ICustomPropertiesModel;
			}
		}

		public CustomPropertiesViewModel()
		{
			//Set the model
			this.Model = new CustomPropertiesModel();

			// Keys that match a FilePropertiesModel property name are treated as file properties
			// and kept out of this table.
			FilePropertiesModel filePropertiesModel = new FilePropertiesModel();
			Type type = filePropertiesModel.GetType();

			PropertyInfo[] prop = type.GetProperties();

			FileProps = new List<string>();

			foreach (PropertyInfo info in prop)
			{
				FileProps.Add(info.Name);
			}

		}

		/// <summary>
		/// Return the number of row in this table
		/// </summary>
		/// <returns></returns>
		public int GetRowCount()
		{
			return this.ThisModel.Table.Data.Items.Count;
		}

		/// <summary>
		/// Return the value for the cell in the table (Based on column identifier and index)
		/// </summary>
		/// <param name="pColumnIdentifier"></param>
		/// <param name="pIndex"></param>
		/// <returns></returns>
		public string GetCellValue(string pColumnIdentifier, int pIndex)
		{
			if (pIndex < this.ThisModel.Table.Data.Items.Count)
			{
				var item = this.GetItem(pIndex);
				switch (pColumnIdentifier)
				{
					case "Name":
						return item.Name;
					case "Value":
						return item.Value;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Update the value of the cell in the stable (Based on column identifier and index)
		/// </summary>
		/// <param name="pColumnIdentifier"></param>
		/// <param name="pIndex"></param>
		/// <param name="pValue"></param>
		public void SetCellValue(string pColumnIdentifier, int pIndex, string pValue)
		{
			// The cell is updated first, then the whole name/value pair is written, so the
			// document receives the edited value.
			if (pIndex < this.ThisModel.Table.Data.Items.Count)
			{
				var item = this.GetItem(pIndex);
				switch (pColumnIdentifier)
				{
					case "Name":
						// The entry under the old name goes, so a renamed property is not kept twice.
						GetActiveDocument()?.DocumentInfo.RemoveCustomInfo(item.Name);
						item.Name = pValue;
						break;
					case "Value":
						item.Value = pValue;
						break;
				}

				Document doc = GetActiveDocument();
				if (doc != null)
				{
					// Renaming writes the pair under the new name, the old one taken out above.
					doc.DocumentInfo.SetCustomInfo(item.Name,item.Value);
				}
			}
		}

		/// <summary>
		/// Update the Model...May not be needed since all handled in function above
		/// </summary>
		public override void Update()
		{
		}

		private ICustomPropertiesItem GetItem(int pIndex)
		{
			return ThisModel.Table.Data.Items[pIndex] as ICustomPropertiesItem;
		}

		private static Document GetActiveDocument()
		{
			return Core.ActiveDocumentContext?.Document;
		}

		public override void Load()
		{
			var activeDocument = GetActiveDocument();

			if (activeDocument != null)
			{
				// Clearing before filling keeps repeated loads free of duplicate rows; with no
				// document, rows stay as they were.
				this.ThisModel.Table.Data.Items.Clear();

				Dictionary<string, string> customProps = activeDocument.DocumentInfo.GetCustomInfo();

				foreach (var info in customProps)
				{
					// List.Contains is a case-sensitive linear scan over the property names.
					if (!FileProps.Contains(info.Key))
					{
						this.ThisModel.Table.Data.Items.Add(
						new CustomPropertiesItem()
						{
							Name = info.Key,
							Value = info.Value
						}
						);
					}
				}
			}
		}
	}
}
