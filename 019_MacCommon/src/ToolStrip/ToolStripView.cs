/*
 * Lays out tool-strip items as a horizontal row of fixed-width buttons using Auto Layout. Each Add
 * turns off autoresizing translation, pins the item's width, adds the subview and then rebuilds
 * the row constraints for all items. m_oConstraints holds exactly the constraints that rebuild
 * creates, so the next rebuild can remove them. Feature-based overloads look up a Feature by key
 * and create a button from its image path.
 */
using System;
using AppKit;
using CoreGraphics;
using System.Collections.Generic;
using Mirilix.Foundation.Core.DockTabs;
using Mirilix.PDF.ToolStrip;
using Mac.Common.Application;
using Mac.Common.User;
using MacUIControls;

namespace Mac.Common.ToolStrip
{
    public class ToolStripView : BBViewLayerBacked, IToolStrip
    {
		private List<IToolStripItem> m_oButtons;
		private List<NSLayoutConstraint> m_oConstraints;
		/// <summary>
		/// Width given to the layout facilitator for each item; 32 by default.
		/// </summary>
		private float m_fButtonWidth;

		#region Constructors
       
        public ToolStripView(float pButtonWidth = 32)
        {
            m_oButtons = new List<IToolStripItem>();
            m_oConstraints = new List<NSLayoutConstraint>();
			BackgroundColor = Constants.DARK_GREY;
			Orientation = TabOrientation.Horizontal;
			m_fButtonWidth = pButtonWidth;

        }
        #endregion

        #region Properties
        public TabOrientation Orientation { get; set; }

        /// <summary>
        /// returns the list of Items in the toolstrip.
        /// </summary>
        public List<IToolStripItem> Items 
        { 
			get { return m_oButtons; }
        }

		#endregion

		#region Methods
		/// <summary>
		/// Removes the previous row constraints before recomputing, so repeated calls do not stack
		/// duplicates; with no items none are added.
		/// </summary>
		public void ReApplyConstraints()
		{
			RemoveConstraints(m_oConstraints.ToArray());
			m_oConstraints.Clear();

			if (m_oButtons.Count > 0)
			{
				var oFacilitator = ConstraintUtilities.GetDefaultFacilitator<IToolStripItem>();
				oFacilitator.Parent = this;
				oFacilitator.Views = m_oButtons;
				oFacilitator.Constraints = m_oConstraints;
				oFacilitator.Orientation = Orientation;
				oFacilitator.Padding = 0;
				oFacilitator.Width = m_fButtonWidth;

				// Apply the constraints
				ConstraintUtilities.LayoutControlsLinearly<NSView, IToolStripItem>(oFacilitator);

				// Tell the view to use the constraints that we made, without this the constraints
				// would have no effect
				this.AddConstraints(m_oConstraints.ToArray());
			}
		}

        public void Add(IToolStripItem pItem)
        {
			var oNSView = pItem as NSView;
			// Items that are not NSViews are ignored entirely and never reach the item list.
			if (oNSView != null)
			{
                oNSView.TranslatesAutoresizingMaskIntoConstraints = false;
				// Item width equals strip width × 0 plus the item's current frame width, so a
				// 32-wide frame pins the item at 32. This constraint is not kept in
				// m_oConstraints, so ReApplyConstraints never removes it.
				var oConstraint = NSLayoutConstraint.Create(oNSView, NSLayoutAttribute.Width, NSLayoutRelation.Equal, this, NSLayoutAttribute.Width, 0, oNSView.Frame.Width);
				this.AddConstraint(oConstraint);
                
                AddSubview(oNSView);
				m_oButtons.Add(pItem);
				ReApplyConstraints();
                
                
			}
        }

        public void Add(IToolStripItem pItem, CGRect pFrame)
        {
            var oNSView = pItem as NSView;
            if (oNSView != null)
            {
                // Setting the frame first makes the width constraint in Add use pFrame's width.
                oNSView.Frame = pFrame;
            }
            Add(pItem);
        }

		public ToolStripSplitButton AddSplitButton(string pFeature)
		{
			var oFeature = Application.AApplicationMac.Core.FeatureManager[pFeature] as Feature;
			var oButton = new ToolStripSplitButton(oFeature.ImagePath, String.Empty, null, oFeature);
			Add(oButton);
			return oButton;
		}

		public ToolStripButton Add(string pFeature, bool pIncludeTitle = false)
		{
			var oFeature = Application.AApplicationMac.Core.FeatureManager[pFeature] as Feature;
			// A title is shown only when pIncludeTitle is true; otherwise null is passed.
			var oButton = new ToolStripButton(oFeature.ImagePath, String.Empty, null, oFeature, pIncludeTitle ? oFeature.DisplayString : null);
			Add(oButton);
			return oButton;
		}

        public void Refresh()
        {
            foreach (var oItem in Items)
                oItem.RefreshState();
        }

		/// <summary>
		/// Sums the current frame widths of all items; returns 0 when the strip is empty.
		/// </summary>
		public nfloat WidthForButtons()
		{
			nfloat nTotalHeight = 0;
			foreach (var oButton in m_oButtons)
				nTotalHeight += oButton.Frame.Width;
			return nTotalHeight;
		}

		public void SetEnabled(bool pEnabled)
		{
			foreach (var button in m_oButtons)
				button.Enabled = pEnabled;
		}

		#endregion

	}
}
