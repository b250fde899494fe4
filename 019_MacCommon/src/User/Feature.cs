/*
 * Binds a feature key to the toolbar buttons and menu items that trigger it. Every control it
 * builds routes clicks into HandleClickEvent, which calls Execute. Execute records the key with
 * Insights and then invokes the handler chosen at construction. The themed-icon constructors chain
 * into the first one, using the dark theme icon path as the image path, and also set the icon and
 * group.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Application;
using Foundation;
using Mac.Common.Application;
using Mac.Common.GUI.Toolbars;
using Mirilix.PDF.Framework.User;
using AppKit;
using Mirilix.Types.Core.Enums;

namespace Mac.Common.User
{
	public class Feature : AFeature
	{
		#region Fields

		NSViewController m_oViewController;
		NSControl m_oButton;
		/// <summary>
		/// Filled lazily, and only with split buttons built through BuildBarSplitButton.
		/// </summary>
		List<ButtonNormal> m_oBarButtons;

		#endregion

        #region Constructors

		public Feature(string pKey, string pImagePath, string pDisplayString,EventHandler pHandler = null, FeatureToolbarType pType = FeatureToolbarType.FILE) : base(pKey, pImagePath, pDisplayString, pType)
		{
			// Without a handler the feature falls back to FeatureHandler, which does nothing
			// unless a subclass overrides it.
			if(pHandler == null)	
				Handler = new EventHandler(FeatureHandler);
			else
				Handler = pHandler;
		}

		/// <summary>
		/// Same as above, with the group the feature is listed under.
		/// </summary>
		public Feature(string pKey, string pImagePath, string pDisplayString, EventHandler handler, FeatureToolbarType toolbarType, FeatureGroups featureGroup) : this(pKey, pImagePath, pDisplayString, handler, toolbarType)
		{
			FeatureGroup = featureGroup;
		}

		/// <summary>
		/// A feature shown with a themed icon; the dark theme icon stands as its image path.
		/// </summary>
		public Feature(string pKey, ThemedIcon pIcon, string pDisplayString, EventHandler pHandler, FeatureToolbarType pType, FeatureGroups pGroup) : this(pKey, pIcon?.DarkThemeIconPath, pDisplayString, pHandler, pType)
		{
			Icon = pIcon;
			FeatureGroup = pGroup;
		}

		public Feature(string pKey, ThemedIcon pIcon, string pDisplayString) : this(pKey, pIcon, pDisplayString, null, FeatureToolbarType.FILE, FeatureGroups.General)
		{
		}

		public Feature(string pKey, ThemedIcon pIcon, string pDisplayString, FeatureGroups pGroup) : this(pKey, pIcon, pDisplayString, null, FeatureToolbarType.FILE, pGroup)
		{
		}

		#endregion

		#region Properties

		public ThemedIcon Icon { get; private set; }

		public FeatureGroups FeatureGroup { get; private set; }

		#endregion

		#region Methods

		public ButtonNormal BuildBarButton(string pTag)
		{
			ButtonNormal oButton = new ButtonNormal(Key, DisplayString, ImagePath);
			// Bar and drop-down buttons are always wired to HandleClickEvent, unlike split
			// buttons.
			oButton.OnClick += HandleClickEvent;

			return oButton;
		}

		public ButtonDropDown BuildDropDownButton(string pTag)
		{
			ButtonDropDown oButton = new ButtonDropDown(Key, DisplayString, ImagePath, new ButtonBarDropDown());
			oButton.OnClick += HandleClickEvent;

			return oButton;
		}

		public ButtonSplit BuildBarSplitButton(string pText)
		{
			return BuildBarSplitButton(pText, null);
		}

		public ButtonSplit BuildBarSplitButton(string pText, ButtonBarDropDown pMenu)
		{
			if(m_oBarButtons == null)
				m_oBarButtons = new List<ButtonNormal>();

			ButtonSplit oButton = null;
			if(pMenu != null)
				oButton = new ButtonSplit(Key, DisplayString, ImagePath, pMenu);
			else
				oButton = new ButtonSplit(Key, DisplayString, ImagePath, (Mirilix.Framework.Menu.IMenuWindow)null);

			// Split buttons get a click subscription only when a handler exists at build time.
			if (Handler != null)
				oButton.OnClick += bn_OnClick;

			// Every split button built is kept in m_oBarButtons.
			m_oBarButtons.Add(oButton);

			return oButton;
		}

		private void bn_OnClick(object sender, EventArgs e)
		{
			//this must be done in order to support the menu item sending a "default" event
			HandleClickEvent(sender, e);
		}

		public Mirilix.Framework.Menu.IMenuItem BuildMenuItem(string pTag)
		{
			return BuildMenuItem(pTag, null, false);
		}

		#endregion

		#region AFeature

		public override Mirilix.Framework.Menu.IMenuItem BuildMenuItem()
		{
			return BuildMenuItem(String.Empty);
		}

		public override Mirilix.Framework.Menu.IMenuItem BuildMenuItem(object pParameter)	//OVERRIDE
		{
			return BuildMenuItem(String.Empty, pParameter, false);
		}

		public override Mirilix.Framework.Menu.IMenuItem BuildMenuItem(string pDisplayString, object pParameter, bool pAllowInvisible)
		{
			// The menu text always comes from DisplayString, not pDisplayString. HandleClickEvent
			// is passed to the factory and is also subscribed to OnClick.
			Mirilix.Framework.Menu.IMenuItem item = Mirilix.Framework.Redline.Factory.GetMenuItem(DisplayString, ImagePath, AApplicationMac.Core.FeatureManager.GetShortCut(Key), new EventHandler(HandleClickEvent));
			item.Tag = pParameter;
			item.Feature = this;
			item.OnClick += new EventHandler(HandleClickEvent);
			// Enabled is asked when the item's menu is shown (validation, or the context menu's Show),
			// not here: a feature may look up the very tab whose menu is being built.
			item.Toggled = Selected;

			// Visibility is copied only when pAllowInvisible is true; otherwise the item keeps the
			// factory's default.
			if(pAllowInvisible)
				item.Visible = Visible;

			return item;
		}

		#endregion

        #region Event Handlers

		/// <summary>
		/// Exported as an Objective-C selector so native controls can target this feature; the
		/// sender reaches the handler as null.
		/// </summary>
		[Export("featureSelector")]
		public void FeatureSelector()
		{
			HandleClickEvent(null, EventArgs.Empty);
		}
		
		public void HandleClickEvent(object sender, EventArgs e)
		{
			Execute(sender, e);
		}

		protected virtual void FeatureHandler(object sender, EventArgs e)
		{
		}

		public override void Execute(object sender, EventArgs e)
		{
			// The key is tracked on every execute, before the handler and even when no handler is
			// set.
			Xamarin.Insights.Track(Key);

			if(Handler != null)
				Handler(sender, e);
		}

		#endregion
    }
}
