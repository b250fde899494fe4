/*
 * Base class for menu items. It keeps a title, an icon wrapped as a BBImageMac, a keyboard key and
 * an optional feature looked up by key in the application's feature manager. A menu calls DoClick
 * when the item is chosen, and DoClick raises OnClick to any attached handlers. Subclasses
 * override Draw to paint themselves into the cell rectangle the menu hands them.
 */
using System;
using Foundation;
using AppKit;
using Mirilix.Core.Graphics;

using Mirilix.Apple.PDF;
using ElriLio.PDF.Adapter;
using Mirilix.PDF.Framework.User;
using CoreGraphics;
using Mirilix.Framework.Menu;

namespace Mac.Common
{
    public abstract class AMenuItem : IMenuItem
	{
		public event EventHandler OnClick;

		#region Properties

		public virtual IBBImage Icon 
		{
			get { return m_oIcon; }
			set { m_oIcon = value; }
		}

        public virtual String Title
		{
			get { return m_sTitle; }
			set { m_sTitle = value; }
		}

		/// <summary>
		/// The key is stored as an NSKey and exposed as an int by casting both ways, so the value
		/// round-trips as its number.
		/// </summary>
		public virtual int KeyboardShortcut
		{
            get { return (int) m_oKeyboardShortcut; }
			set { m_oKeyboardShortcut = (NSKey)value; }
		}

        public virtual IFeature Feature { get; set; }

        #endregion

        public AMenuItem(String pTitle, NSImage pIcon, NSKey pKey, String pFeatureKey = "")
		{
			m_sTitle = pTitle;
			m_oKeyboardShortcut = pKey;
			m_oIcon = new BBImageMac(pIcon);

            // With the default empty key no lookup happens and Feature stays null.
            if (!string.IsNullOrEmpty(pFeatureKey)) 
            {
                AFeature feature = null;
                Application.AApplicationMac.Core.FeatureManager.TryGetValue(pFeatureKey, out feature);
                Feature = feature;
            }
		}

		public virtual void Draw(CGContext pContext, BBRectangleF pRect)
		{

		}

		/// <summary>
		/// The null check means a click with no handlers attached does nothing.
		/// </summary>
		public virtual void DoClick(object pSender, EventArgs pArgs)
		{
			// Notify any listeners this menu item was clicked.
			if (OnClick != null)
            {
				OnClick(pSender, pArgs);
            }
		}

		public virtual void AddSubItem(IMenuItem pSubItem)
		{

        }




		#region Member Variables

		private IBBImage m_oIcon;

		private String m_sTitle;

		/// <summary>
		/// Keyboard shortcut.
		/// </summary>
		private NSKey m_oKeyboardShortcut;


        #endregion

        public bool Toggled { get; set; }

        public MenuItemStateEnu State { get; set; }

        public bool Enabled { get; set; }

        public bool Visible { get; set; }

        public void SetEnabledFromFeature()
        {
        }

        public object Tag { get; set; }
    }
}
