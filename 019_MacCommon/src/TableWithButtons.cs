/*
 * Reusable view stacking a table above a strip of buttons; callers fill the table through
 * TableView and supply buttons through SetButtons, which hands them to the strip.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using MacUIControls;
using System.Collections.Generic;

namespace Mac.Common
{
	public class TableWithButtons : NSView
	{
		public TableWithButtons ()
		{
			TableControl = new TableControl ();
			AddSubview (TableControl);
			ConstraintUtilities.ApplyEqualWidthConstraint (this, TableControl, this);

			Buttonstrip = new ButtonStripView (ButtonLayoutTypeEnum.Left);
			Buttonstrip.TranslatesAutoresizingMaskIntoConstraints = false;
			ConstraintUtilities.ApplyEqualWidthConstraint (this, Buttonstrip, this);
			AddSubview (Buttonstrip);

			var dict = NSMutableDictionary.FromObjectsAndKeys (new NSView[]{ TableControl, Buttonstrip }, new NSString[]{ new NSString ("Table"), new NSString ("Buttons") });

			// The table takes all the height above a button strip fixed at 44 points, and both
			// span the full width of this view.
			var constraints = NSLayoutConstraint.FromVisualFormat ("V:|[Table][Buttons(==44)]|", 0, null, dict);
			AddConstraints (constraints);
		}

		public NSTableView TableView{ get { return TableControl.TableView; } }

		protected TableControl TableControl {get; private set;}

		ButtonStripView Buttonstrip{ get; set;}

		public void SetButtons (List<NSButton> pButtons)
		{
			Buttonstrip.SetButtons (pButtons);
		}
	}
}
