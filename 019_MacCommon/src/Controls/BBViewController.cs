/*
 * A view controller that creates a BBViewLayerBacked as its view in the constructor, exposes it
 * through a typed property, and offers Load as an empty hook for subclasses.
 */
using AppKit;
using CoreGraphics;
using Mirilix.Foundation.Core.DockTabs;

namespace Mac.Common.Controls
{
	public class BBViewController : NSViewController
	{

		/*****************************************************************/
		#region Members
		/*****************************************************************/


		NSColor m_oBackgroundColor;
		#endregion // Members

		/*****************************************************************/
		#region Properties
		/*****************************************************************/

		/// <summary>
		/// If background view controller has been drawn yet with all elements.
		/// </summary>
		public bool Initialized { get; set; }

		public BBViewLayerBacked BBViewLayerBacked {
			get {
				// Uses a type test, so this yields null if View has since been replaced with a
				// view of another type.
				return View as BBViewLayerBacked;
			}
		}

		public DockTabStyle Dock { get; set; }
		#endregion // Properties

		/*****************************************************************/
		#region Construction
		/*****************************************************************/

		public BBViewController (CGRect pFrame)
		{
			View = new BBViewLayerBacked (pFrame);
		}

		/// <summary>
		/// Chains to the frame constructor with an empty rectangle, so the view starts at zero size
		/// until layout or a caller sizes it.
		/// </summary>
		public BBViewController() : this(CGRect.Empty)
		{

		}
		#endregion // Construction

		/// <summary>
		/// Does nothing here; subclasses override it to add their content.
		/// </summary>
		public virtual void Load ()
		{

		}
	}
}
