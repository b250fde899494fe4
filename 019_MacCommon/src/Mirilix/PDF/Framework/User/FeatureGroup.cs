/*
 * A feature that stands for a list of member features named by ID, resolved through the feature
 * manager each time they are used. BuildDropDown fills a drop-down menu and BuildMenuItem fills a
 * submenu of the group's own item, both building one item per member in order and inserting a
 * separator before each index given to SetSeparatorLocations. Selected is true if any member is
 * selected and Enabled if any member is enabled; setting Selected only stores the base value,
 * which the getter does not read.
 */
using System;
using System.Collections.Generic;
using Mirilix.Framework.Menu;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mirilix.Foundation.Core.ButtonBar;
using Mac.Common.User;

namespace Mirilix.PDF.Framework.User
{
	public class FeatureGroup : Feature, IFeatureGroup
	{
		private String[] m_oFeatures;
		/// <summary>
		/// Indices into m_oFeatures before which a separator is inserted; null means none. E.g.
		/// locations {2} with features A, B, C, D give A, B, separator, C, D.
		/// </summary>
		private int[] m_oSeparatorLocations;
		private List<IButtonDropDown> m_oBarDropDown;

		public FeatureGroup (string pID, string pDisplayString, string pIcon, params string[] pFeatures) : base (pID, pIcon, pDisplayString)
		{
			m_oFeatures = pFeatures;
			m_oSeparatorLocations = null;
		}



		#region IFeatureGroup implementation

        public Mirilix.Framework.Menu.IMenuWindow BuildDropDown()
        {
            return BuildDropDown(null, false);
        }

        public Mirilix.Framework.Menu.IMenuWindow BuildDropDown(object pParameter, bool pAllowInvisible)
		{
			var barDropDown = Factory.GetButtonDropDown();

            if (m_oFeatures != null)
			{
				var featureManager = Redline.Core.Container.FeatureManager;
				List<IMenuItem> items = new List<IMenuItem>();
				for(int i = 0; i < m_oFeatures.Length; i++)
				{
					// Location 0 puts a separator first; an index at or past the member count adds
					// nothing.
					if (m_oSeparatorLocations != null && Array.IndexOf(m_oSeparatorLocations, i) >= 0)
						items.Add(Factory.GetMenuSeparator());

                    string feature = m_oFeatures[i];
                    IFeature featureObject = featureManager[feature];

					IMenuItem item = featureObject.BuildMenuItem(pParameter);
					items.Add(item);
				}

				// Items are collected first, then all added to the drop-down's menu in the same
				// order.
				items.ForEach((item) => barDropDown.BBMenu.AddMenuItem(item));
			}

			return barDropDown;
		}

		public void SetSeparatorLocations (params int[] pLocations)
		{
			m_oSeparatorLocations = pLocations;
		}

		#endregion

		#region IFeature implementation

		override public IMenuItem BuildMenuItem ()
		{
			return BuildMenuItem (DisplayString, null, false);
		}

		override public IMenuItem BuildMenuItem (string pDisplayString, object pParameter, bool pAllowInvisible)
		{
			// The base feature's item becomes the parent, and member items are attached to it as
			// sub-items below.
			var parent = base.BuildMenuItem (pDisplayString, pParameter, pAllowInvisible);

            if (m_oFeatures != null)
            {
                var featureManager = Redline.Core.Container.FeatureManager;
                List<IMenuItem> items = new List<IMenuItem>();
                for (int i = 0; i < m_oFeatures.Length; i++)
                {
                    if (m_oSeparatorLocations != null && Array.IndexOf(m_oSeparatorLocations, i) >= 0)
                        items.Add(Factory.GetMenuSeparator());
                    string feature = m_oFeatures[i];
                    IFeature featureObject = featureManager[feature];

                    IMenuItem item = featureObject.BuildMenuItem(pParameter);
                    items.Add(item);
                }

                items.ForEach((item) => parent.AddSubItem(item));
            }
			return parent;
		}

		public override bool Selected 
		{
			get {
				// Members are resolved here through the application core's feature manager rather
				// than Redline.Core.Container; the first selected member ends the loop.
				foreach (string feature in m_oFeatures) {
					if (global::Mac.Common.Application.AApplicationMac.Core.FeatureManager[feature].Selected)
						return true;
				}
				return false;
			}
			set {
				base.Selected = value;
			}
		}

		public override bool Enabled 
		{
			get {
				var retVal = false;
				var featureManager = Redline.Core.Container.FeatureManager;

                foreach (string feature in m_oFeatures)
                {
                    IFeature featureObject = featureManager[feature];
					// OR over all members: one enabled member enables the group, and an empty
					// member list gives false.
					retVal |= featureObject.Enabled;
				}
				return retVal;
			}
		}
		#endregion
	}
}
