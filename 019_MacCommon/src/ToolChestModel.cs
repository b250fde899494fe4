using AppKit;
using PlatformCommon.ToolChest;
using System.Collections.Generic;

namespace Mac.Common
{
    /// <summary>
    /// Keeps one ToolSetNSObject per ToolSet for the outline view's lifetime.
    /// </summary>
    public class ToolChestModel
    {
        /// <summary>
        /// Dictionary between toolsets and NSObjects so that toolset changes don't invalidate the NSObject. 
        /// </summary>
        private Dictionary<ToolSet, ToolSetNSObject> m_oToolSets;

        public ToolChestModel()
        {
            m_oToolSets = new Dictionary<ToolSet, ToolSetNSObject>();
        }

        /// <summary>
        /// Gets the view for the Toolset.
        /// </summary>
        public ToolSetNSObject GetToolSetNSObject(ToolSet pToolSet, NSOutlineView pOutlineView)
        {
            ToolSetNSObject pReturnToolSet = null;

            // NSOutlineView tracks items by object identity, so returning a new wrapper each time
            // would lose expansion and row lookups.
            if (!m_oToolSets.TryGetValue(pToolSet, out pReturnToolSet))
            {
                pReturnToolSet = new ToolSetNSObject(pToolSet, pOutlineView);
                m_oToolSets.Add(pToolSet, pReturnToolSet);
            }

            return pReturnToolSet;
        }
    }
}
