/*
 * Loads the picker's nib, configures its collection view for the running macOS version, and
 * attaches a colour data source to it. On 10.11 and later, the view uses a zero-spacing flow
 * layout, nib-registered items and a DataSource. Earlier systems use an item prototype and Cocoa
 * bindings to the legacy source's array controller.
 */
using Foundation;
using System;
using AppKit;

namespace ElriLio.UIControls
{
	[Register ("BBStyledColorPickerViewController")]
	public class BBStyledColorPickerViewController : NSViewController
	{
		[Outlet]
		private BBStyledColorPickerCollectionView ColorPickerCollection { get; set; }

		public BBStyledColorPickerViewController (IntPtr handle) : base(handle)
		{
			Initialize ();
		}

        [Export("initWithCoder:")]
        public BBStyledColorPickerViewController (NSCoder coder) : base(coder)
		{
			Initialize ();
		}

		public BBStyledColorPickerViewController () : base("BBStyledColorPickerView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		private void Initialize()
		{
			var nibAddResult = new NSArray ();
			// Loading the nib with this controller as owner connects the ColorPickerCollection
			// outlet, which everything below uses.
			NSBundle.MainBundle.LoadNibNamed ("BBStyledColorPickerView", this, out nibAddResult);

			if (IsOSVersionElCapitanOrLater ()) 
			{
				ColorPickerCollection.CollectionViewLayout = new NSCollectionViewFlowLayout
				{
					MinimumLineSpacing = 0.0f,
					MinimumInteritemSpacing = 0.0f,
					ItemSize = BBStyledColorItemViewController.ITEM_SIZE
				};

				// Registering under ITEM_IDENTIFIER lets the data source's MakeItem create items
				// from the item nib.
				ColorPickerCollection.RegisterNib (new NSNib ("BBStyledColorItemView", NSBundle.MainBundle), BBStyledColorItemViewController.ITEM_IDENTIFIER);
			} 
			else 
			{
				ColorPickerCollection.ItemPrototype = new BBStyledColorItemViewController ();
				ColorPickerCollection.MinItemSize = BBStyledColorItemViewController.ITEM_SIZE;
				ColorPickerCollection.MaxItemSize = BBStyledColorItemViewController.ITEM_SIZE;
				// Legacy grids hold seven fixed-size swatches per row.
				ColorPickerCollection.MaxNumberOfColumns = 7;
			}
		}

		public new BBStyledColorPickerView View {
			get {
				return (BBStyledColorPickerView)base.View;
			}
		}

		public BBStyledCollectionView ColorPickerCollectionView
		{
			get
			{
				return ColorPickerCollection;
			}
		}

		/// <summary>
		/// A source that matches neither branch, including null, leaves the data source untouched.
		/// The delegate is set only when the source implements the delegate protocol.
		/// </summary>
		public void SetCollectionViewDataSourceAndDelegate (IBBStyledColorPickerDataSource pDataSource)
		{
			// For OSX versions El Capitan (10.11) and later:
			if (IsOSVersionElCapitanOrLater () && pDataSource is INSCollectionViewDataSource) 
			{
				ColorPickerCollection.DataSource = pDataSource as INSCollectionViewDataSource;
			} 
			else 
			{
			    // For OSX versions before El Capitan, also manually bind to and pick out initial selected item
			    if (pDataSource is BBStyledColorPickerLegacyDataSource)
				{
					var pBindingColorPickerDataSource = pDataSource as BBStyledColorPickerLegacyDataSource;
					var controlDataNSArray = pBindingColorPickerDataSource is BBStyledColorPickerLegacyDataSource ? pBindingColorPickerDataSource.ItemsSourceArrayController : null;

					if (controlDataNSArray != null) {
					const string selectionIndexes = "selectionIndexes";
					const string boundItems = "content";
					const string arrangedObjects = "arrangedObjects";

					// Binds the grid's selection indexes and contents to the array controller, so
					// the grid's selection and the controller's selection follow each other.
					ColorPickerCollection.Bind(selectionIndexes, controlDataNSArray, selectionIndexes, null);
					ColorPickerCollection.Bind(boundItems, controlDataNSArray, arrangedObjects, null);

					if (controlDataNSArray.SelectionIndexes.Count > 0)
					{
						// Marks the item at the controller's first selected index as selected.
						SetSelectedCollectionItem ((int)controlDataNSArray.SelectionIndex);
						}
					}
				}
			}

			if (pDataSource is AppKit.INSCollectionViewDelegate) 
			{
				ColorPickerCollection.Delegate = pDataSource as INSCollectionViewDelegate;
			}
		}

		private void SetSelectedCollectionItem (int pSelectedIndex)
		{
			var currentItem = ColorPickerCollection.ItemAtIndex (pSelectedIndex);

			// A missing item is ignored.
			if (currentItem != null) 
			{
				currentItem.Selected = true;
			}
		}

		public static bool IsOSVersionElCapitanOrLater ()
		{
			// Runtime check against version 10.11.0, shared with the button to choose the data
			// source type.
			return NSProcessInfo.ProcessInfo.IsOperatingSystemAtLeastVersion (new NSOperatingSystemVersion (10, 11, 0));
		}

		private void ReleaseDesignerOutlets()
		{
			// Disposes the outlet's view and clears the property, so later reads see null.
			if (ColorPickerCollection != null) {
				ColorPickerCollection.Dispose();
                ColorPickerCollection = null;
			}
		}
	}
}
