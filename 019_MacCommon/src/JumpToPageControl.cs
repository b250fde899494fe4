/*
 * A row of controls for choosing a jump target: an open document, a 1-based page number and a
 * scale mode. The document dropdown's items follow the order of OpenDocuments, and the scale
 * dropdown's items follow PageModes, so each selected index maps straight into its list. Choosing
 * a document first resets the page range to that document's page count. Any change to document,
 * page or scale raises OnItemSelected so the owner can read the selected values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Annots;
using Mirilix.PDF.Util;

using Mirilix.Apple.Resources;

using Foundation;
using AppKit;
using ObjCRuntime;

using MacUIControls;

namespace Mac.Common
{
	public class JumpToPageControl : NSView
	{
		public event Handler OnItemSelected;

		public List<Document> OpenDocuments{ get; private set; }
		public NSPopUpButton DocumentDropdown { get; private set; }
		public BBLabel PageLabel { get; private set; }
		public NSPopUpButton ScaleDropdown { get; private set; }
		public BBNumericUpDown PageUpDown { get; private set; }
		public BBLabel ScaleLabel { get; private set; }
		List<ScaleItem> PageModes { get; set; }

		public JumpToPageControl (List<Document> pDocuments)
		{
			this.OpenDocuments = pDocuments;

			// This order sets both the scale dropdown's item order and the index mapping used by
			// SelectedScale.
			this.PageModes = new List<ScaleItem> ();
			this.PageModes.Add (new ScaleItem (ScaleItem.ScaleItemEnum.FitPage));
			this.PageModes.Add (new ScaleItem (ScaleItem.ScaleItemEnum.ActualSize));
			this.PageModes.Add (new ScaleItem (ScaleItem.ScaleItemEnum.FitWidth));
			this.PageModes.Add (new ScaleItem (ScaleItem.ScaleItemEnum.InheritZoom));

			// Order matters: page setup reads the document dropdown, and the constraints need
			// every subview to exist already.
			this.SetupDocumentDropdown ();
			this.SetupPageControl ();
			this.SetupScaleControl ();
			this.SetupConstraints ();
		}

		public bool Enabled
		{
			set
			{
				this.DocumentDropdown.Enabled = value;
				this.ScaleDropdown.Enabled = value;
				this.PageUpDown.Enabled = value;
			}
		}

		public Document SelectedDocument
		{
			get
			{
				if (this.OpenDocuments.Count < 1) //Prevent crash
				{
					return null;
				}
				// The dropdown holds one item per document in the same order, so its index picks
				// the document.
				return this.OpenDocuments[(int)this.DocumentDropdown.IndexOfSelectedItem];
			}
		}

		public int SelectedPageIndex
		{
			get
			{
				// The field shows 1-based page numbers, so 3 gives page index 2. The int cast
				// truncates the double.
				return (int)this.PageUpDown.TextField.DoubleValue - 1;
			}
		}

		public ScaleItem SelectedScale
		{
			get
			{
				return this.PageModes [(int)this.ScaleDropdown.IndexOfSelectedItem];
			}
		}

		void SetupConstraints ()
		{
			var metrics = NSMutableDictionary.FromObjectsAndKeys (
				new NSObject[] { this.DocumentDropdown, this.PageLabel, this.PageUpDown, this.ScaleLabel, this.ScaleDropdown },
				new NSObject[] { new NSString ("Document"), new NSString ("PageLabel"), new NSString ("PageUpDown"), new NSString ("ScaleLabel"), new NSString ("ScaleDropdown")});

			// Lays the five controls edge to edge, with the document dropdown capped at 250 points
			// and the page field fixed at 60.
			NSLayoutConstraint[] constraints = NSLayoutConstraint.FromVisualFormat (@"|[Document(<=250)]-[PageLabel]-[PageUpDown(==60)]-[ScaleLabel]-[ScaleDropdown]|", 0, null, metrics);

			this.AddConstraints (constraints);
		}

		void SetupDocumentDropdown ()
		{
			this.DocumentDropdown = new NSPopUpButton ();
			this.DocumentDropdown.TranslatesAutoresizingMaskIntoConstraints = false;
			// Long file names are shortened in the middle, so both ends stay visible.
			this.DocumentDropdown.Cell.LineBreakMode = NSLineBreakMode.TruncatingMiddle;
			foreach (Document doc in this.OpenDocuments)
				this.DocumentDropdown.AddItem (Path.GetFileName (doc.FileName));

			// The selector string must match the Export name on DocumentSelected for the action to
			// reach it.
			this.DocumentDropdown.Action = new Selector ("DocumentSelected");
			this.DocumentDropdown.Target = this;

			this.AddSubview (this.DocumentDropdown);
		}

		[Export("DocumentSelected")]
		void DocumentSelected ()
		{
			// The page range is updated before listeners read the new selection.
			this.SetPageIndex ();
			this.DoItemSelected ();
		}

		[Export("ScaleSelected")]
		void ScaleSelected ()
		{
			this.DoItemSelected ();
		}

		void DoItemSelected ()
		{
			if (this.OnItemSelected != null) {
				this.OnItemSelected ();
			}
		}

		void SetupPageControl ()
		{
			this.PageLabel = new BBLabel (Resources.StrPageColon);
			this.PageLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			this.AddSubview (this.PageLabel);

			this.PageUpDown = new BBNumericUpDown (new CoreGraphics.CGRect (0f, 0f, 60f, 20f));
			this.PageUpDown.TranslatesAutoresizingMaskIntoConstraints = false;
			this.PageUpDown.Min = 1;
			this.PageUpDown.SetValue (1);

			this.AddSubview(this.PageUpDown);

			// Typing in the field and clicking the stepper both count as a selection change.
			this.PageUpDown.TextField.ChangedAction = delegate { this.DoItemSelected();};
			this.PageUpDown.StepperActivatedAction = delegate { this.DoItemSelected();};

			this.SetPageIndex ();
		}

		void SetPageIndex ()
		{
			int selectedDoc = (int)this.DocumentDropdown.IndexOfSelectedItem;

			if (this.OpenDocuments.Count > 0)
			{
				Document doc = this.OpenDocuments [selectedDoc];
				// The page maximum follows the selected document's page count, and the current
				// value is then written back against the new maximum.
				this.PageUpDown.Max = doc.DocCatalog.Pages.Count;
				int origValue = (int)this.PageUpDown.GetValue ();

				this.PageUpDown.SetValue (origValue);
			}
			else
			{
				// With no documents, the page field is held at 1 of 1.
				this.PageUpDown.Max = 1;
				this.PageUpDown.SetValue (1);
			}
		}

		void SetupScaleControl ()
		{
			this.ScaleLabel = new BBLabel (Resources.StrScaleColon);
			this.ScaleLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			this.AddSubview (this.ScaleLabel);

			this.ScaleDropdown = new NSPopUpButton ();
			this.ScaleDropdown.TranslatesAutoresizingMaskIntoConstraints = false;
			foreach (ScaleItem item in this.PageModes)
				this.ScaleDropdown.AddItem (item.ToString());
			this.AddSubview (this.ScaleDropdown);

			this.ScaleDropdown.Action = new Selector ("ScaleSelected");
			this.ScaleDropdown.Target = this;
		}
	}
}
