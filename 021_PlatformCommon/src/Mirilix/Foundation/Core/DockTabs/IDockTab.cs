using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.ToolStrip;

namespace Mirilix.Foundation.Core.DockTabs
{
	/// <summary>
	/// <para> 
	/// <see cref="DockTab"/> is an object that will not exist until it is used an object. Right now
	/// the ways they are used are grouped inside <see cref="IDockParent"/> object, or they are an item on a 
	/// <see cref="ButtonBar.IButtonItem"/> . When these objects are created, and when they are used, they should create an instance of
	/// a (Mirilix.Foundation.AApplicationBase.Core.TabsManager.Item(Key)) Item in <see cref="Mirilix.Foundation.IDockTabs"/>. 
	/// This item should store the key and the <see cref="ToolStrip.IToolstrip"/> associated with the DockTab.</para>
	/// <para>
	/// When the item is added to a <see cref="ButtonBar.IButtonItem"/>, only the key is guaranteed to be valid. The Toolstrip maybe null at this point.
	/// When The item is loaded, the view model should create a toolstrip and assign it to this DockTab (and it's 
	/// DockParent, in the case of a grouped item) and then call <see cref="ShowTab"/>. </para>
	/// <para>
	/// When called, the toolstrip of the DockTab will be shown after creating of anything if necessary.
	/// </para>
	/// </summary>
	public interface IDockTab
	{
		/// <summary>
		/// The key of this DockTab.
		/// </summary>
		string Key { get; }
		
		/// <summary>
		/// The text, typeically located in the title bar of the docktab.
		/// </summary>
		string Text { get; set; }
		
		/// <summary>
		/// The tab header which allows a docktab to be shown. by Default this is <see langword="null"/> and tabheaders
		/// are ignored although could be shown in the future as such.
		/// </summary>
		IDockTabHeader Header { get; }
		
		/// <summary>
		/// Determines if the tab is active and displayed above the toolstrip. This value communicates with <see cref="PDF.ToolStrip.Watchdog.IWatchDog"/>.
		/// </summary>
		bool IsActive { get; set; }
		
		/// <summary>
		/// if this <see cref="DockTab"/> is docked inside a grouped location, this will be the <seealso cref="IDockParent"/> that holds the 
		/// DockTab.
		/// </summary>
		IDockParent DockParent { get; set; }
		
		/// <summary>
		/// The side, or fill, that this tab docks to.
		/// </summary>
		DockTabStyle Dock { get; set; }
		
		/// <summary>
		/// Contains the toolstrip for this docktab. this will be looked up by Key if it is not set when 
		/// <see cref="ShowTab"/> is called.
		/// </summary>
		IToolStrip ToolStrip { get; set; }

		/// <summary>
		/// Use this to attach a (IDockTabHeader) headertag
		/// </summary>
		/// <param name="pHeader">
		/// The instance of the header to be attached. A reference to the header can be found in <see cref="Header"/>
		/// </param>
		void AttachHeader (IDockTabHeader pHeader);

		/// <summary>
		/// should be called when the DockTab is initialized. This will :
		/// <list type="bullet">
		/// <item><description>Sets the <see cref="IDockTab.Key"/> to the passed in key.</description></item>
		/// <item><description>Sets the <see cref="IDockTab.DockParent"/> to the passed in dock parent.</description></item>
		/// <item><description>Creates a (Mirilix.Foundation.AApplicationBase.Core.TabsManager.Item(Key)) with the passed in key.</description></item>
		/// </list></para>
		/// </summary>
		/// <param name="pKey">
		/// The key for the DockTab. If it is null, it will just replaces the idockparent. This is when doing Group Dock Invalidation
		/// </param>
		/// <param name="pExtender">
		/// The extender to be attached
		/// </param>
		void Initialize(string pKey, IDockTabExtender pExtender);
		/// <summary>
		/// ShowTab shows the toolstrip, looked up by Key when none has been set, creating anything
		/// needed first.
		/// </summary>
		void ShowTab();
	}
}
