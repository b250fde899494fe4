using System.Collections.Generic;
using Mirilix.Core.Graphics;

namespace Mirilix.Framework.Menu
{

	/// <summary>
	/// SubItems holds the items in display order.
	/// </summary>
	public interface IMenu
	{
		#region Properties

		List<IMenuItem> SubItems { get; }

		/// <summary>
		/// The title of the menu.
		/// </summary>
		string Title { get; }

		/// <summary>
		/// The delegate. This is needed to see when the menu dissapears.
		/// </summary>
		IMenuDelegate Delegate { get; set; }

		#endregion Properties

		#region Methods

        /// <summary>
        /// Returns the item that was added.
        /// </summary>
        IMenuItem AddMenuItem(IMenuItem pItem);

		/// <summary>
		/// Shows the menu at the specified location.
		/// </summary>
		void Show(BBPointF pLocation);

        /// <summary>
        /// pView is the view the frame is placed in.
        /// </summary>
        void Show(BBRectangleF pFrame, object pView);

		/// <summary>
		/// Dismiss the menu.
		/// </summary>
		void Dismiss();

        /// <summary>
        /// Runs the feature named by pFeatureKey instead of a direct handler; pKey is the keyboard
        /// shortcut.
        /// </summary>
        IMenuItem AddNormalMenuItem(string pTitle, string pImagePath, int pKey, string pFeatureKey);

        IMenuItem AddNormalMenuItem(string pTitle, string pImagePath, int pKey, System.EventHandler pAction);

        void RemoveAllItems();
        #endregion Methods
	}
}
