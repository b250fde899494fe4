/*
 * Base outline node for a section: an NSObject so it can be an outline item, holding a label and a
 * list of row nodes.
 */
using System.Collections.Generic;
using Foundation;
using Mirilix.Foundation.Core.FileAccess;

namespace Mac.Common.Dock.FileAccess
{
    public class FileAccessSectionNode : NSObject, IFileAccessSectionNode
    {
        public FileAccessSectionNode()
        {
            Children = new List<FileAccessPanelNode>();
        }

        #region IFileAccessSectionNode

        public string Label { get; set; }

        public virtual List<FileAccessPanelNode> Children { get; set; }

        /// <summary>
        /// The default has no rows to return; subclasses override this and Update.
        /// </summary>
        public virtual FileAccessPanelNode GetNode(int pIndex)
        {
            return null;
        }

        public virtual void Update() { }

        #endregion

    }
}
