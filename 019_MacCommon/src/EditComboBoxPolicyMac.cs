/*
 * A drop-down editor for combo box form fields. The table rows are the field's options, and when
 * EditFlag is set an editable text row is placed first, so table row = option index + 1.
 * GetSelectionIndexes maps the table's selection back to an option index in SelectedIndex, with -1
 * for the edit row. SetValuesInteractively commits either the custom text or the chosen option.
 * Clicking or releasing a key on a row's text field sets the index and commits it at once.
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
    public class EditComboBoxPolicyMac : AEditDropDownPolicyMac
    {
		public EditComboBoxPolicyMac(EditDropdownBase pInteraction)
			: base(pInteraction)
		{
		}
	    
		/// <summary>
		/// Holds an option index, not a table row: -1 means the custom text row. It stays 0 until a
		/// selection or a text field sets it.
		/// </summary>
		public int SelectedIndex { get; set; }

		public AcroFormFieldChoiceComboBox ComboBox
		{
			get
			{
				// Without a widget there is no field, so the result is null. It is also null when
				// the field is not a combo box.
				if (Interaction.AnnotationWidget == null)
					return null;
				
				return Interaction.AnnotationWidget.FormField as AcroFormFieldChoiceComboBox;
			}
		}

		public override void Init()
		{
			base.Init();

			// The base Init has already shown the popover; for a non-combo field, default
			// interaction is restored and no row is preselected.
			if(ComboBox == null)
			{
				AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
				return;
			}

            int iSelectedIndex = ComboBox.SelectedIndex;

            if (ComboBox.EditFlag)
            {
                // Shifts past the edit row: field index 2 becomes table row 3 when EditFlag is
                // set.
                iSelectedIndex++;
            }

            TableView.SelectRow(iSelectedIndex, false);
		}

        public override void Reset()
		{
			// Commits the current value before closing; Close calls this and then closes the
			// popover again.
			SetValuesInteractively();

			m_oPopover.Close();
        }

        public override void SetValuesInteractively()
        {
	        // -1 means the edit row, so the typed text becomes the field's custom text.
	        if(SelectedIndex == -1)
	        {
	            if (ComboBox == null)
	                return;
	            // Row 0 may have no live row view. GetRowView with makeIfNecessary false
	            // gives no view for a row that is not displayed.
	            ComboBoxTextField oTextField = TableView.GetRowView(0, false)?.ViewAtColumn(0) as ComboBoxTextField;
	            if (oTextField == null)
	                ComboBox.SetCustomText(CommitKeyEnu.CommitKeyEnter, string.Empty);
	            else
	            {
	                // Row 0 is the edit row whenever SelectedIndex can be -1, so its text field
	                // holds the custom text.
	                ComboBox.SetCustomText(CommitKeyEnu.CommitKeyEnter, oTextField.StringValue);
	            }
	        }
	        else
	        {
		        // An option was chosen; the interaction receives the option index rather than the
		        // table row.
		        Interaction.RowSelected(SelectedIndex);
				m_oPopover.Close();
	        }
        }

        public override NSTableViewSource GetTableSource()
        {
            return new ComboBoxTableSource(this);
        }

		class ComboBoxTextField : NSTextField
		{
			private EditComboBoxPolicyMac m_oPolicy;
			private int m_iTableIndex;

			public ComboBoxTextField(EditComboBoxPolicyMac pPolicy, int pIndex)
			{
				m_oPolicy = pPolicy;
				m_iTableIndex = pIndex;
			}

			private void PerformSelectAction()
			{
				// Setting the index before committing lets one click or key release both choose
				// and commit. On the edit row the index is -1, so each key release writes the
				// typed text as custom text.
				m_oPolicy.SelectedIndex = m_iTableIndex;
                m_oPolicy.SetValuesInteractively();
			}

            public override void MouseDown(NSEvent pEvent)
            {
	            // The base MouseDown is not called, so the click goes only to the selection
	            // action.
	            PerformSelectAction();
            }

            public override void KeyUp(NSEvent pEvent)
            {
	            PerformSelectAction();
            }
        }

		class ComboBoxTableSource : NSTableViewSource
		{
			private EditComboBoxPolicyMac m_oPolicy;
            /// <summary>
            /// Keyed by table row, so each row keeps a single text field and the edit row's typed
            /// text survives redraws.
            /// </summary>
            private Dictionary<int, ComboBoxTextField> m_oTextFields;
            
            public ComboBoxTableSource(EditComboBoxPolicyMac pPolicy)
			{
				m_oPolicy = pPolicy;
                m_oTextFields = new Dictionary<int, ComboBoxTextField>();
			}

            public override nint GetRowCount(NSTableView tableView)
            {
                AcroFormFieldChoiceComboBox oComboBox = m_oPolicy.ComboBox;

                if (oComboBox.EditFlag)
                {
                    // For example, 3 options with EditFlag give 4 rows, and row 0 is the edit row.
                    return oComboBox.Options.Count + 1;
                }
                return oComboBox.Options.Count;
            }

            public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint pRow)
            {
                AcroFormFieldChoiceComboBox oComboBox = m_oPolicy.ComboBox;

                int i_RowIndex = (int)pRow;

                if (!m_oTextFields.ContainsKey(i_RowIndex))
                {
                    int iTextIndex = i_RowIndex;

                    if(oComboBox.EditFlag)
                    {
                        // Row 0 maps to -1 and row 3 maps to option 2.
                        iTextIndex = i_RowIndex - 1;
                    }

                    m_oTextFields[i_RowIndex] = new ComboBoxTextField(m_oPolicy, iTextIndex);

                    m_oTextFields[i_RowIndex].Alignment = NSTextAlignment.Justified;

                    if (iTextIndex == -1)
                    {
                        m_oTextFields[i_RowIndex].Editable = true;
                        m_oTextFields[i_RowIndex].Bordered = true;

						// The edit row starts out showing any existing custom text, or nothing.
						if (m_oPolicy.ComboBox.CustomText != null)
						{
							m_oTextFields[i_RowIndex].StringValue = m_oPolicy.ComboBox.CustomText;
						}
						else
						{
							m_oTextFields[i_RowIndex].StringValue = string.Empty;
						}
                    }
                    else
                    {
	                    m_oTextFields[i_RowIndex].Editable = false;
	                    m_oTextFields[i_RowIndex].Bordered = false;
	                    m_oTextFields[i_RowIndex].BackgroundColor = NSColor.Clear;
                        // Option rows are read-only and borderless with a clear background, so
                        // they look like plain list entries.
                        m_oTextFields[i_RowIndex].StringValue = oComboBox.Options[iTextIndex].Option;
                    }
                }
                return m_oTextFields[i_RowIndex];
            }

            public override NSIndexSet GetSelectionIndexes(NSTableView pView, NSIndexSet pSet)
			{
			   // Only the first proposed row counts and is converted to an option index. The
			   // proposed set is returned unchanged, so the table accepts it.
			   if(pSet.Count > 0)
			   {
                    nuint[] arParams = pSet.ToArray();
                    int iIndex = (int)arParams[0];

                    AcroFormFieldChoiceComboBox oComboBox = m_oPolicy.ComboBox;

                    if (oComboBox != null && oComboBox.EditFlag)
                    {
                        iIndex--;
                    }

                    m_oPolicy.SelectedIndex = iIndex;
                }
                return pSet;	
            }
		}
    }
}
