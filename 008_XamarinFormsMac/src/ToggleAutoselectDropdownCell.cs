using System;
using System.Linq;
using AppKit;

namespace Xamarin.Forms.Mac
{
	/// <summary>
	/// A PopUp cell that optionally prevents the first item from being selected automatically.
	/// </summary>
	public class ToggleAutoselectDropdownCell : NSPopUpButtonCell
    {
		/// <summary>
		/// Initializes a new instance of <see cref="Xamarin.Forms.Mac.ToggleAutoselectDropdownCell"/> with its auto select
		/// behavior set to true.
		/// </summary>
	    public ToggleAutoselectDropdownCell() : base()
		{
			// Only this constructor turns auto select on; the handle constructor leaves it false,
			// so cells loaded from a nib keep their selection until the flag is set.
			AutoselectFirstItem = true;
		}

		/// <summary>
		/// Initializes a new instance of <see cref="Xamarin.Forms.Mac.ToggleAutoselectDropdownCell"/> from the native
		/// object referenced by <paramref name="handle"/>.
		/// </summary>
		public ToggleAutoselectDropdownCell(IntPtr handle) : base(handle)
		{
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="T:Xamarin.Forms.Mac.ToggleAutoselectDropdownCell"/> autoselect first item in list.
		/// </summary>
		/// <value><c>true</c> to always set this dropdown cell to the first item in list; otherwise modification of selection is not allowed.</value>
		public bool AutoselectFirstItem { get; set; }

		/// <summary>
		/// Sets the title of the button cell as well as the selected item.
		/// </summary>
		/// <remarks>
		/// This call does nothing if <see cref="AutoselectFirstItem"/> is <c>false</c>.
		/// </remarks>
		public override void SynchronizeTitleAndSelectedItem()
		{
			// When the flag is false the base call is skipped, so the title and selected item are
			// not resynchronized and the cell keeps whatever it currently shows.
			if (AutoselectFirstItem)
				base.SynchronizeTitleAndSelectedItem();
		}
	}
}
