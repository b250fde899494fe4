using System;
using Mirilix.Foundation.Core.DockTabs;

namespace Mac.Common.Dock
{
    /// <summary>
    /// This DockPanelBase subclass divides its space between two DockPanelBase subclasses.
    /// </summary>
    public class DockPanelSplitter : DockPanelBase
    {
        /// <summary>
        /// A split divides space between 2 child panels.  Child panels can
        /// divide space horizontally from left to right or vertically.
        /// </summary>
        public enum SplitDirectionEnu
        {
            /// <summary>
            /// Divide space so the child panels appear side-by-side left to right.
            /// </summary>
            Horizontal = 0,

            /// <summary>
            /// Divide space so the child panels appear one on top of the other.
            /// </summary>
            Vertical = 1
        }

        #region Fields

        private DockPanelBase m_oPanel1;                           //!< The first child.

        private DockPanelBase m_oPanel2;                           //!< The second child.

        private SplitDirectionEnu m_eSplitDirection;                   //!< How space is divided horizontally or vertically

        /// <summary>
        /// This is a screen distance in points; m_fSplitRatio keeps the same position as a fraction
        /// of the space.
        /// </summary>
        private int m_iSplitDistance;                               //!< The screen distance of the divider that defines how space is divided

        private float m_fSplitRatio;                                 //!< The percentage of space defined by the position of the divider

        private int m_iLoadedSplitDistance;                         //!< The screen distance of the divider as determined by the preferences.

        private float m_fLoadedSplitRatio;                           //!< The percentage of space defined by the position of the divider determined by the preferences.

        private bool m_bSliding;                                    //!< If the divider is being moved.

        private const String PREFERENCE_SPLIT_DISTANCE = "SplitDistance";          //!< Preference string identifier.

        private const String PREFERENCE_SPLIT_RATIO = "SplitRatio";                //!< Preference string identifier.

        private const String PREFERENCE_SPLIT_DIRECTION = "SplitDirection";        //!< Preference string identifier.

        private const String PREFERENCE_PANEL1 = "Panel1";                         //!< Preference string identifier.

        private const String PREFERENCE_PANEL2 = "Panel2";                         //!< Preference string identifier.
        #endregion
        #region Constructor / Destructor

        /// <summary>
        /// Create a new DockPanelSplitter object.
        /// </summary>
        /// <param name="pPanel1">The first child panel.</param>
        /// <param name="pPanel2">The second child panel.</param>
        /// <param name="pSplitDirection">How space is divided between the children.</param>
        public DockPanelSplitter(DockPanelBase pPanel1, DockPanelBase pPanel2, SplitDirectionEnu pSplitDirection)
        {
            m_oPanel1 = pPanel1;
            m_oPanel2 = pPanel2;
            m_eSplitDirection = pSplitDirection;
            // -1 marks the distance and ratio as unset, both current and loaded from preferences.
            m_iSplitDistance = -1;
            m_fSplitRatio = -1;
            m_iLoadedSplitDistance = -1;
            m_fLoadedSplitRatio = -1;
            m_bSliding = false;
        }

        /// <summary>
        /// Create a new DockPanelSplitter object without child panels.
        /// </summary>
        public DockPanelSplitter()
        {
            m_oPanel1 = null;
            m_oPanel2 = null;
            m_eSplitDirection = SplitDirectionEnu.Horizontal;
            m_iSplitDistance = -1;
            m_fSplitRatio = -1;
            m_iLoadedSplitDistance = -1;
            m_fLoadedSplitRatio = -1;
            m_bSliding = false;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Set the root of this panel.
        /// </summary>
        /// <param name="pRoot">DockRoot for this docking system.</param>
        /// <param name="pParent">The parent panel.</param>
        public override void SetRoot(DockRoot pRoot, DockPanelBase pParent)
        {
            base.SetRoot(pRoot, pParent);

            //our children are both Panels.
            m_oPanel1.SetRoot(pRoot, this);
            m_oPanel2.SetRoot(pRoot, this);
            // Both children are forced to Document docking whatever style they had before.
            m_oPanel1.Dock = DockTabStyle.Document;
            m_oPanel2.Dock = DockTabStyle.Document;
        }


        /// <summary>
        /// Sets the base version the root of this panel. This should only be used by custom panels.
        /// </summary>
        internal void SetRootBase(DockRoot pRoot, DockPanelBase pParent)
        {
            // This skips the child wiring above, so it is for subclasses that have no pair of
            // children.
            base.SetRoot(pRoot, pParent);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Return the sum of the tab count for all the child panels.
        /// </summary>
        public override int TabCount
        {
            get
            {
                // This also needs both children non-null, and a child that is itself a splitter
                // adds its own children's counts in turn.
                return m_oPanel1.TabCount + m_oPanel2.TabCount;
            }
        }

        #endregion
    }
}
