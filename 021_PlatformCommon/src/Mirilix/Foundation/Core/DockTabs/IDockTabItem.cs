using System;

namespace Mirilix.Foundation.Core.DockTabs
{
	/// <summary>
	/// <para> A goverment interface for objects that create DockTabs. 
	/// For example, there are tabs you can have on the left like Bookmarks, Layers, Review Sessions, etc. For each 
	/// of these, we store the information necessary to create the tabs, that is stored in this one interface. 
	/// Things such as the feature key, the associated text and image paths, and functions to create the tab and 
	/// perform the functions </para> 
	/// 
	/// <para>    The DockTabs will have the ability to exist singlely, or be grouped within a tabbed container. This is determined by the 
	/// <see cref="Parent.IDockBin.AddDockTabItem(Mirilix.Foundation.IDockTabItem, Mirilix.Foundation.IDockBin)">.
	/// One of these tabs can be shown <seealso cref="Parent.IDockBin.ShowDockTabItem(Mirilix.Foundation.IDockTabItem)">.</para>
	/// 
	/// <para> This information is used by the ui to create the interface such that the functions Show and Close are registered. </para>
	/// </summary>
	public interface IDockTabItem
	{
		/// <summary>
		/// The feature key associated with the <see cref="Mirilix.Foundation.IDockTab"/> .
		/// </summary>
		string FeatureKey {get; }
		
		/// <summary>
		/// The text representing what this tab does. For example "Bookmarks"
		/// </summary>
		string Text { get; }
		
		/// <summary>
		/// The image representing what this tab does. This is either a large Icon or the actual size of the region.
		/// </summary>
		string ImagePath { get; }
		
		/// <summary>
		/// The loder to create the <see cref="Mirilix.Foundation.IDockTab"/> when ready.
		/// </summary>
		DockTabLoader Loader { get; }

		/// <summary>
		/// Gets the DockTab that is created from this item. If the Loader is null, no DockTab is created, and this returns null. 
		/// </summary>
		/// <returns>
		/// For the corresponding item, it returns the <see cref="Mirilix.Foundation.IDockTab"/> if it exists. If not it runs the
		/// <see cref="Mirilix.Foundation.IDockTabItem.Loader"/>.
		/// </returns>
		IDockTab GetDockTab();
		
		/// <summary>
		/// A Normal Event Handler that gets called when the tab needs to be shown. This is used in case the item is not
		/// special enough to get a dedicated Show___Tab Event handler. If you want a dedicated Show__tab, look at 
		/// <see cref="Mirilix.Foundation.AApplicationBase.OnShowBookMarksTab"/>. For example the item with featurekey
		/// <see cref="Mirilix.Core.RX.DockTabItemFeatureAttribute.BookmarkDockTabItem"/> should be using this event handler.
		/// </summary>
		/// <param name='sender'>
		/// Sender.
		/// </param>
		/// <param name='e'>
		/// Event arguments.
		/// </param>
		void ShowHandler(object sender, EventArgs e);
	}
	
	/// <summary>
	/// A DockTabLoader builds a dock tab for a key; the item's GetDockTab runs it when no tab
	/// exists yet.
	/// </summary>
	public delegate IDockTab DockTabLoader(string pKey);

	/// <summary>
	/// A callback that receives a dock tab item.
	/// </summary>
	public delegate void DockTabItemHandler(IDockTabItem pDockTabItem);
}
