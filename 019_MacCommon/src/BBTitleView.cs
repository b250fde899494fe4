/*
 * A plain subclass of BBView with no state or drawing of its own; the parameterless constructor
 * uses an empty frame.
 */
using AppKit;
using CoreGraphics;
using Mirilix.Foundation.Core.DockTabs;

namespace Mac.Common
{
	public class BBTitleView : BBView
	{
		public BBTitleView (CGRect pFrame) : base (pFrame)
		{
			
		}


		public BBTitleView() : this(CGRect.Empty)
		{ 
		
		}


		public override void DrawRect(CGRect dirtyRect)
		{                        
			base.DrawRect(dirtyRect);

		}
	}

}
