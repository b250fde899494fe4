/*
 * A drop-down editor for list box form fields, with table rows matching the field's options one to
 * one. GetSelectionIndexes copies the table's proposed selection into SelectedIndices.
 * SetValuesInteractively writes that list to the field after each click and closes the popover for
 * single-select lists. Reset writes the list again when Close is called. Multiple selection in the
 * table follows the field's MultiSelect flag.
 */
using Mirilix.PDF;
using Mirilix.PDF.Forms;
using CoreGraphics;
using PlatformCommon;
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using Mirilix.PDF.JavaScript;
using ObjCRuntime;

namespace Mac.Common
{
	public class EditListBoxPolicyMac : AEditDropDownPolicyMac
	{
		public EditListBoxPolicyMac(EditDropdownBase pListBoxInteraction)
			: base(pListBoxInteraction)
		{
			SelectedIndices = new List<int>();
		}

        public AcroFormFieldChoiceListBox ListBox
        {
            get { return Interaction.AnnotationWidget.FormField as AcroFormFieldChoiceListBox; }
        }

		/// <summary>
		/// Option indices to write to the field; they equal table rows because there is no extra
		/// edit row.
		/// </summary>
		public List<int> SelectedIndices { get; set; }

		public override void Init()
		{
			base.Init();

			TableView.AllowsMultipleSelection = ListBox.MultiSelect;

			if(ListBox.MultiSelect)
			{
				// Only multi-select lists start from the field's current selection; otherwise the
				// list stays empty until the table proposes a selection.
				SelectedIndices = new List<int>(ListBox.SelectedIndices);
			}

			foreach (int iSelectedIndex in ListBox.SelectedIndices)
			{
				// extend is true, so each preselected index adds to the selection instead of
				// replacing it.
				TableView.SelectRow(iSelectedIndex, true);
			}
		}

		public override void Reset()
		{
			ListBox.SetSelectedIndices(SelectedIndices);
		}

		public void MultiSelect(int pRow)
		{
			// Toggles membership: with [1, 3], row 3 gives [1] and row 2 gives [1, 3, 2].
			if (SelectedIndices.Contains(pRow))
				SelectedIndices.Remove(pRow);
			else
				SelectedIndices.Add(pRow);
		}

		public override NSTableViewSource GetTableSource()
		{
			return new ListBoxTableSource(this);
		}

	    public override void SetValuesInteractively()
	    {
		    ListBox.SetSelectedIndices(SelectedIndices);

			if(!ListBox.MultiSelect)
			{
				m_oPopover.Close();
			}
		}

		class ListBoxTableSource : NSTableViewSource
		{
			private EditListBoxPolicyMac m_oPolicy;

			public ListBoxTableSource(EditListBoxPolicyMac pPolicy)
			{
				m_oPolicy = pPolicy;
			}

			public override nint GetRowCount(NSTableView tableView)
			{
				return m_oPolicy.ListBox.Options.Count;
			}

			public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
			    AcroFormFieldChoiceListBox oListBox = m_oPolicy.ListBox;

			    // Reuses a view the table can supply for the column identifier; a new plain text
			    // field is built only when none comes back.
			    NSTextField oTextField = tableView.MakeView(tableColumn.Identifier.ToString(), this) as NSTextField;

			    if (oTextField == null)
			    {
			        oTextField = new NSTextField(CGRect.Empty);
			        oTextField.Alignment = NSTextAlignment.Justified;
			        oTextField.Bordered = false;
			        oTextField.BackgroundColor = NSColor.Clear;
			    }

                oTextField.StringValue = oListBox.Options[(int)row].Option;
			    
				return oTextField;
			}

			public override void SelectionDidChange(Foundation.NSNotification notification)
			{
			}

			public override NSIndexSet GetSelectionIndexes(NSTableView pView, NSIndexSet pSet)
			{
				// An empty proposal clears the selection list.
				if (pSet.Count == 0)
				{
					m_oPolicy.SelectedIndices.Clear();
					return pSet;
				}

				nuint[] selectedIndices = pSet.ToArray();
				AcroFormFieldChoiceListBox oListBox = m_oPolicy.ListBox;

				// The list is rebuilt from the proposed set each time, so it mirrors the table's
				// selection.
				m_oPolicy.SelectedIndices.Clear();

				foreach (UInt32 uiRowIndex in selectedIndices)
				{
					m_oPolicy.SelectedIndices.Add((int)uiRowIndex);
				}

				return pSet;
			}
		}
	}
}
