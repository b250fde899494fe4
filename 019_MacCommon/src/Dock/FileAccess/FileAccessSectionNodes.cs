/*
 * Supplies the recents section and its rows for the dock outline. On each Update the section reads
 * the recents model, rebuilds one panel node per recent item and hands each node its item. Each
 * node lazily builds a view that draws itself from that item. Every DrawRect reloads the name,
 * tooltip, font and status icon, so marking a view for display is how a row is refreshed.
 */
using Mirilix.Foundation;
using Mirilix.Foundation.Core.FileAccess;
using SelleTro.Framework;
using AppKit;
using CoreGraphics;
using Foundation;
using MacUIControls;
using Mac.Common.Application;
using Mirilix.Apple.Resources;
using Mirilix.Apple.PDF;
using Mirilix.PDF;
using Mac.Common.Util;
using System;
using Mirilix.PDF.Util;
using Mirilix.MacCommon.Properties;

namespace Mac.Common.Dock.FileAccess
{
    public class FileAccessRecentsSection : FileAccessSectionNode
    {
        public FileAccessRecentsSection(IFileAccessViewModel pViewModel) : base()
        {
            ViewModel = pViewModel;
            // The recents model comes from the factory and is updated before the label is set and
            // the rows are built.
            Recents = Mirilix.Framework.Redline.Factory.FileAccessFactory.GetFileAccessRecentsModel();
            Recents.Update();
            Label = Resources.StrRecents;
            // Update refreshes the model again and builds the initial rows.
            Update();
        }

        #region IFileAccessSectionNode

        public IFileAccessViewModel ViewModel { get; set; }

        public IFileAccessModel Recents { get; set; }

        public override FileAccessPanelNode GetNode(int pIndex)
        {
            // Indexes Children directly, so pIndex must be below the count last built by Update.
            return Children[pIndex];
        }

        public override void Update()
        {
            Recents.Update();
            BuildChildren();
        }

        /// <summary>
        /// Works in two passes. CreateNodes makes one empty node per recent item, then this loop
        /// hands node i the i-th recent. Example: three recents give three new nodes holding
        /// recents 0, 1 and 2 in that order.
        /// </summary>
        private void BuildChildren()
        {
            CreateNodes();

            int i = 0;
            foreach (var recent in Recents.Recents)
            {
                FileAccessRecentsPanelNode node = Children[i] as FileAccessRecentsPanelNode;

                if (node != null)
                {
                    node.Recent = recent;
                    // The nodes are new, so no view exists yet and Refresh does nothing; the view
                    // is made when the outline asks for it.
                    node.Refresh();
                }
                i++;
            }
        }

        private void CreateNodes()
        {
            // All previous nodes, and the views they cached, are dropped on every rebuild.
            Children.Clear();

            foreach (var recent in Recents.Recents)
            {
                FileAccessRecentsPanelNode childNode = new FileAccessRecentsPanelNode();
                Children.Add(childNode);
            }
        }

        #endregion
    }

    public class FileAccessRecentsPanelNode : FileAccessPanelNode
    {
        /// <summary>
        /// Row view, created on the first GetView call and reused afterwards.
        /// </summary>
        private FileAccessRecentsView m_oView;

        public FileAccessRecentsPanelNode() : this(null) { }

        public FileAccessRecentsPanelNode(IRecentItem pItem)
        {
            Recent = pItem;
        }

        #region FileAccessCell

        /// <summary>
        /// The recent file this row shows; the section sets it after construction.
        /// </summary>
        public IRecentItem Recent { get; set; }

        public override NSView GetView()
        {
            if (m_oView == null)
            {
                m_oView = new FileAccessRecentsView(this);
            }
            return m_oView;
        }

        /// <summary>
        /// Marks an existing view for redraw, which reloads its contents in DrawRect. Before the
        /// view exists it does nothing.
        /// </summary>
        public void Refresh()
        {
            if (m_oView != null)
                m_oView.NeedsDisplay = true;
        }

        public override float Height
        {
            // Fixed row height read by the outline delegate.
            get { return 20; }
        }
        #endregion  FileAccessItem
    }

    public class FileAccessRecentsView : NSView
    {
        private NSTextField m_oFilename;

        /// <summary>
        /// Weak link to the owning node, which itself holds this view.
        /// </summary>
        private WeakReference<FileAccessRecentsPanelNode> m_oParent;

        /// <summary>
        /// Recents icon size. Drawn after the 16-point status icon and a 2-point gap, it ends at x
        /// = 38, just inside the label's 42-point left inset.
        /// </summary>
        public readonly CGSize IMAGE_SIZE = new CGSize(20, 20);
        public readonly CGSize STATUS_ICON_SIZE = new CGSize(16, 16);

        public FileAccessRecentsView(FileAccessRecentsPanelNode pItem)
        {
            m_oParent = new WeakReference<FileAccessRecentsPanelNode>(pItem);
            Setup();
        }

        public FileAccessRecentsPanelNode Item
        {
            get
            {
                return m_oParent.GetTarget();
            }
        }

        public NSImage StatusIcon { get; private set; }

        /// <summary>
        /// Builds the label only if the node and its recent item exist at construction; otherwise
        /// the view has no label.
        /// </summary>
        private void Setup()
        {
            if (Item != null && Item.Recent != null)
            {
                m_oFilename = new BBLabel(Item.Recent.NameWithoutExtension);
                m_oFilename.TranslatesAutoresizingMaskIntoConstraints = false;
                m_oFilename.TextColor = NSColor.White;
                m_oFilename.Cell.LineBreakMode = NSLineBreakMode.TruncatingMiddle;

                AddSubview(m_oFilename);

                var views = NSDictionary.FromObjectAndKey(m_oFilename, new NSString("Label"));
                // The label runs from 42 points after the left edge to the standard margin before
                // the right edge, leaving room for the two icons.
                var constraints = NSLayoutConstraint.FromVisualFormat("|-42-[Label]-|", NSLayoutFormatOptions.None, new NSDictionary(), views);

                AddConstraints(constraints);

                // The label's height matches the view's.
                ConstraintUtilities.ApplyEqualHeightConstraint(this, m_oFilename, this);
            }
        }

        /// <summary>
        /// Called from every DrawRect, so the text, tooltip and font follow the current recent item
        /// and the set of open documents.
        /// </summary>
        private void Load()
        {
            if (Item != null)
            {
                m_oFilename.StringValue = Item.Recent.NameWithoutExtension;
                ToolTip = Item.Recent.FullPath;

                //look up the open document by its temporary path when it has one
                Document doc = null;
                Mirilix.Framework.FileAccess.RecentItemFile item;
                item = Item.Recent as Mirilix.Framework.FileAccess.RecentItemFile;
                if (item != null && item.RecentFile.sLocalTmpPath != null)
                {
                    doc = Mirilix.Framework.Redline.Core.Documents[item.RecentFile.sLocalTmpPath];
                }
                else
                {
                    doc = Mirilix.Framework.Redline.Core.Documents[Item.Recent.FullPath];
                }

                // An open document shows the name in 12-point bold; otherwise it is 11.5-point
                // regular.
                if (doc != null)
                    m_oFilename.Font = NSFont.BoldSystemFontOfSize(12);
                else
                    m_oFilename.Font = NSFont.SystemFontOfSize(11.5f);
                
                if (doc != null)
                {
                    // The status icon comes from the open document and is drawn to the left of the
                    // recents icon.
                    StatusIcon = CommonUtilities.GetProjectDocumentStatusIcon(doc);
                }
            }
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);

            Load();

            IBBImage imageToDraw = ImageUtilities.GetBBImage(ResourcesMac.FileAccessRecentsIcon);

            if (imageToDraw != null)
            {
                // Example for a 20-point row: the recents icon sits at x 18, y (20 - 20) / 2 = 0,
                // and the status icon at x 0, y (20 - 16) / 2 = 2.
                var imageBounds = new CGRect(STATUS_ICON_SIZE.Width + 2, (Frame.Height - IMAGE_SIZE.Height) / 2, IMAGE_SIZE.Width, IMAGE_SIZE.Height);
                
                if (StatusIcon != null)
                {
                    var statusIconBounds = new CGRect(0, (Frame.Height - STATUS_ICON_SIZE.Height) / 2, STATUS_ICON_SIZE.Width, STATUS_ICON_SIZE.Height);
                    StatusIcon.Draw(statusIconBounds);
                }

                // Both icons are drawn only when the recents icon image is available, since both
                // are inside this check.
                imageToDraw.Draw(imageBounds.ToBBRectF());
            }
        }
    }
}
