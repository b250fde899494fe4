/*
 * Lists documents with unsaved changes in a file-and-folder table and asks whether to save them,
 * with Yes, No and Cancel buttons. Result tells the caller whether to go on. Yes saves every
 * listed document through a PDFSaver and keeps SaveAll's outcome. No goes on without saving, and
 * Cancel returns false. The No button is created lazily, so whichever runs first, the constructor
 * or the Buttons getter, builds it and both share one instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.PDF;
using CoreGraphics;
using Foundation;
using MacUIControls;
using ObjCRuntime;

namespace Mac.Common
{
	public class SaveChangesDialog : ManageTableDialog
	{
		public SaveChangesDialog(List<Document> pDocuments): base(Resources.StrSaveChangesToFiles)
		{
			OKButton.Title = Resources.Yes;
            DefaultButtonCell = OKButton.Cell; 
			Documents = pDocuments;
			SetUpTable(pDocuments);

            CreateNoButton();
        }

        /// <summary>
        /// True means go on, whether the documents were saved or saving was declined. False means
        /// Cancel was pressed or SaveAll returned false.
        /// </summary>
        public bool Result { get; private set; }


		List<Document> Documents{ get; set; }

		protected override int Width => 450;

		protected override int Height => 300;

		protected override bool HasCancelButton => true;

		NSButton NoButton { get; set; }

        protected override List<NSButton> Buttons
        {
            get
            {
                // Ensures NoButton is not null before it is placed in the list.
                CreateNoButton();

                return new List<NSButton> {OKButton, NoButton, CancelButton};
            }
        }

        void CreateNoButton()
        {
            if (NoButton == null)
            {
                NoButton = new NSButton();
                NoButton.Title = Resources.No;
                NoButton.TranslatesAutoresizingMaskIntoConstraints = false;
                NoButton.BezelStyle = NSBezelStyle.Rounded;
                // This selector must match the Export name on NoPressed; renaming either one
                // unlinks the button.
                NoButton.Action = new Selector("NoPressed");
                NoButton.Target = this;
            }
        }

        void SetUpTable(List<Document> pDocuments)
		{
			// The column identifiers "File" and "Path" are matched by the table source. Only
			// "Path" is tested there, so any other column shows the file name.
			NSTableColumn fileColumn = new NSTableColumn("File");
			fileColumn.HeaderCell.StringValue = Resources.StrFile;
			fileColumn.Width = 150f;
			NSTableColumn pathColumn = new NSTableColumn("Path");
			pathColumn.HeaderCell.StringValue = Resources.StrPath;

			Table.TableView.AddColumn(fileColumn);
			Table.TableView.AddColumn(pathColumn);
			
			Table.TableView.Source = new SaveChangesTableSource(pDocuments);
		}
			
		class SaveChangesTableSource : NSTableViewSource
		{
			public SaveChangesTableSource(List<Document> pDocuments)
			{
				Documents = pDocuments;
			}

			List<Document> Documents{ get; set; }

			public override nint GetRowCount(NSTableView tableView)
			{
				return Documents.Count;
			}

			public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
                // The native row index is cast to an int to index the document list.
                Document doc = Documents[(int)row];
				if (tableColumn.Identifier.Equals("Path"))
				{
                    // The Path column shows the folder taken from FullFileName, while the file
                    // column uses FileName.
                    return new BBLabel(Path.GetDirectoryName(doc.FullFileName));
				}
				else
				{
					return new BBLabel(Path.GetFileName(doc.FileName));
				}
			}
		}

		public override void OkPressed()
		{
            // SaveAll's return value replaces this on the next step.
            Result = true;

            ISaveOpenUtilities saveOpenUtil = UtilitiesFactory.Worker.GetSaveOpenUtilities();
            // The saver is configured with the document save mode from preferences.
            PDFSaver pdfSaver = new PDFSaver(saveOpenUtil, Application.AApplicationMac.Core.ShowRegistration, APreferences.Keg.DocumentSaveMode);

            Result = pdfSaver.SaveAll(Documents);
			Close();
		}

        public override void CancelPressed()
        {
            Result = false;
            Close();
        }

        [Export("NoPressed")]
        public void NoPressed()
        {
            Result = true;
            Close();
        }
	}
}
