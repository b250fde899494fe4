/*
 * A collection view that reports a single section, whatever its data source holds.
 */
using System;
using AppKit;
using Foundation;

namespace ElriLio.UIControls
{
	[Register("BBStyledColorPickerCollectionView")]
	public class BBStyledColorPickerCollectionView : BBStyledCollectionView
	{
		public BBStyledColorPickerCollectionView()
        {
        }

		public override nint NumberOfSections => 1;
	}
}
