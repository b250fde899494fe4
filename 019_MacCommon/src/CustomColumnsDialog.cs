/*
 * Shows the user-defined columns of the application's markup list in a two-column table of name
 * and type, inside a managed-table dialog. The table source reads the list directly on each row
 * request. Selection changes call back into RefreshButtons, which enables buttons from the list
 * count, the selected row and whether the document is remote. Import asks for an XML file, hands
 * its path to the markup list, and then reloads the table.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.PDF;
using SelleTro.Framework;
using CoreGraphics;
using Foundation;
using Mac.Common.Application;
using MacUIControls;
using ObjCRuntime;
using PlatformCommon;

namespace Mac.Common
{
	public class CustomColumnsDialog :ManageTableDialog
	{
		private NSButton m_oImportButton;
		private NSButton m_oExportButton;
		private NSButton m_oAddButton;
		private NSButton m_oModifyButton;
		private NSButton m_oDeleteButton;
		private const string TYPE_COLUMN_ID = "TYPE";
		private Document _document;

		#region Constructor-Dispose

		public CustomColumnsDialog (Document pDocument) : base(Resources.StrCustomColumns)
		{
			_document = pDocument;
			SetUpTable ();
			AddButtons ();
		}

		#endregion 

		private void SetUpTable()
		{
			// Setup columns
			NSTableColumn lNameColumn = new NSTableColumn ("Name");
			lNameColumn.HeaderCell.StringValue = Resources.StrName;
			lNameColumn.Width = 400;

			// The type column carries a fixed identifier so GetViewForItem can tell it apart;
			// every other column shows the name.
			NSTableColumn lTypeColumn = new NSTableColumn (TYPE_COLUMN_ID);
			lTypeColumn.HeaderCell.StringValue = Resources.StrType;

			Table.TableView.AddColumn (lNameColumn);
			Table.TableView.AddColumn (lTypeColumn);

			Table.TableView.Source = new ManageToolSetTableSource (this);
		}

		private void AddButtons()
		{
			List<NSButton> lButtons = new List<NSButton> ();

			// Each selector string matches the Export attribute on the handler of the same name
			// below.
			m_oImportButton = CreateButton (Resources.StrImport, new Selector("Import"));
			m_oExportButton = CreateButton (Resources.StrExport, new Selector("Export"));
			m_oAddButton = CreateButton (Resources.StrAdd, new Selector("Add"));
			m_oModifyButton = CreateButton (Resources.StrModify, new Selector("Modify"));
			m_oDeleteButton = CreateButton (Resources.StrDelete, new Selector("Delete"));

			lButtons.Add (m_oImportButton);

			SetButtons (lButtons);

			RefreshButtons ();
		}

		public void RefreshButtons()
		{
			var lHighlightExists = Table.TableView.SelectedRow >= 0;

			m_oExportButton.Enabled = AApplicationMac.Core.MarkupList.UserDefinedColumns.Count > 0;

			m_oModifyButton.Enabled = lHighlightExists;
			m_oDeleteButton.Enabled = lHighlightExists;

			m_oImportButton.Enabled = !_document.IsRemote;
		}

		[Export("Import")]
		public void Import()
		{
			var lOpenPanel = BBOpenPanel.OpenPanel;
			lOpenPanel.AllowedFileTypes = new string[]{"xml"};
			lOpenPanel.RunModal ();

			if(lOpenPanel.Url != null)
			{
				AApplicationMac.Core.MarkupList.ImportCustomColumnFile (lOpenPanel.Url.Path);
			}

			// Reload and refresh run even when the panel closes without a file; in that case the
			// table comes back unchanged.
			Table.TableView.ReloadData ();
			RefreshButtons ();
		}

		[Export("Export")]
		public void Export()
		{
			
		}

		[Export("Add")]
		public void Add()
		{
			
		}

		[Export("Modify")]
		public void Modify()
		{
			
		}

		[Export("Delete")]
		public void Delete()
		{
			
		}

		#region Private Classes

		private class ManageToolSetTableSource : NSTableViewSource
		{
			/// <summary>
			/// Held through a WeakReference, so this source alone does not keep the dialog from
			/// being collected.
			/// </summary>
			private WeakReference<CustomColumnsDialog> m_oDialog;

			public ManageToolSetTableSource(CustomColumnsDialog pDialog)
			{
				m_oDialog = new WeakReference<CustomColumnsDialog> (pDialog);
			}

			private CustomColumnsDialog Dialog{ get{ return m_oDialog.GetTarget (); }}

			public override nint GetRowCount (NSTableView tableView)
			{
				return AApplicationMac.Core.MarkupList.UserDefinedColumns.Count;
			}

			public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				// Row indexes map one-to-one onto UserDefinedColumns, and a new label is built for
				// every cell request.
				var lColumn = AApplicationMac.Core.MarkupList.UserDefinedColumns [(int)row];

				if (tableColumn.Identifier.Equals (TYPE_COLUMN_ID)) 
				{
					return new BBLabel ((lColumn as CustomColumn).Type);
				}

				return new BBLabel (lColumn.Name);
			}

			public override void SelectionDidChange (NSNotification notification)
			{
				Dialog.RefreshButtons ();
			}
		}

		#endregion
	}
}
