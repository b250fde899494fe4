/*
 * Pop-up button that draws through BBButtonDropDownCell in the dark style.
 */
using AppKit;
using ObjCRuntime;

namespace Mac.Common
{		
	public class BBDropdownButton : NSPopUpButton
	{		
		public BBDropdownButton () : base ()
		{
			Cell = new BBButtonDropDownCell ();
		}
	}
}
