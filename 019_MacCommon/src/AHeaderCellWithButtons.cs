/*
 * A header view with a title label on the left and a row of subclass-supplied buttons to its
 * right, all placed with Auto Layout. The constructor calls the abstract GetButtons while the base
 * object is being built, and AddHorizontalConstraints calls it again, so both calls must return
 * the same view instances. Each button is kept square: its height matches the cell and its width
 * equals the cell's height.
 */
using AppKit;
using Foundation;
using Mac.Common.ToolStrip;
using System.Collections.Generic;
using Mirilix.Apple.Resources;
using System.Text;
using ConstraintUtilities = MacUIControls.ConstraintUtilities;
namespace Mac.Common
{
	public abstract class AHeaderCellWithButtons : NSView
	{
		/// <summary>
		/// Overridden in the sub class to return the buttons that the header cell will contain to the right of the title.
		/// </summary>
		/// <returns></returns>
		protected abstract List<NSView> GetButtons ();

		public AHeaderCellWithButtons (string pTitle)
		{
			Title = new BBHeaderLabel(pTitle);
			Title.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview (Title);

			// This call runs inside the base constructor, before the subclass constructor body, so
			// subclass fields assigned there are still unset.
			var buttons = GetButtons ();
			foreach (NSView button in buttons) {
				button.TranslatesAutoresizingMaskIntoConstraints = false;
				AddSubview (button);
				//Equal Height Constraints
				MacUIControls.ConstraintUtilities.ApplyEqualHeightConstraint (this, button, this);
				// The width is tied to the cell's height with multiplier 1 and constant 0, which
				// makes every button a square as tall as the header.
				AddConstraint (NSLayoutConstraint.Create (button, NSLayoutAttribute.Width, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, 1, 0));
			}

			AddHorizontalConstraints ();
			MacUIControls.ConstraintUtilities.ApplyEqualHeightConstraint (this, Title, this);
		}

		public BBHeaderLabel Title {get; private set;}

		private void AddHorizontalConstraints(){

			// This is the second call; if it returned new views, the row would be built from views
			// that lack the height and width constraints added in the constructor.
			List<NSView> buttons = GetButtons ();
			int counter = 1;

			// The array has one slot more than there are buttons because slot 0 holds the Title
			// key.
			var keys = new NSString[buttons.Count+1];
			keys [0] = new NSString ("Title");

			StringBuilder formatStringBuilder = new StringBuilder ();
			// With two buttons the format becomes "|-1-[Title][view1][view2]|": 1 point from the
			// leading edge, and no gaps between views or at the trailing edge.
			formatStringBuilder.Append ("|-1-[Title]");
			foreach (var button in buttons) {
				AddSubview (button);
				var viewKey = "view" + counter;
				keys [counter] = new NSString (viewKey);
				counter++;
				formatStringBuilder.Append ("[" + viewKey + "]");
			}
			formatStringBuilder.Append ("|");
			// Title goes first so that the values line up index by index with keys, where "Title"
			// is at slot 0.
			buttons.Insert (0, Title);
			NSView[] values = buttons.ToArray ();

			NSMutableDictionary viewsDictionary =
			NSMutableDictionary.FromObjectsAndKeys (values, keys);

			NSLayoutConstraint[] constraints = NSLayoutConstraint.FromVisualFormat (formatStringBuilder.ToString (), NSLayoutFormatOptions.None, null, viewsDictionary);
			AddConstraints (constraints);
		}
	}
}
