/*
 * Shows property sections from a view model, which comes from the framework factory, as an
 * outline. Top-level section nodes become bold label rows, and each leaf panel node becomes a row
 * that hosts a panel view. A private data source answers the tree shape: it binds each ParentNode
 * before reading its children and caches top-level nodes in TopLevelNodes as the outline first
 * asks for them. A private delegate builds row views, labels and panels, and caches one
 * PanelBuilder per model type plus a separate builder for multi-select models, which
 * GetPanelBuilder exposes to callers. Both helpers reach the host only through weak references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using CoreGraphics;
using static Mirilix.Framework.Redline;
using Mirilix.Tabs.Properties;
using SelleTro.Framework;
using PlatformCommon;
using WeakReferenceExtensions = SelleTro.Framework.WeakReferenceExtensions;
using ConstraintUtilities = MacUIControls.ConstraintUtilities;

namespace Mac.Common.Dock.Properties
{
    /// <summary>
    /// Outline view host for panels, parent nodes, top level nodes
    /// </summary>
    public class PropertiesHostingView : NSOutlineView
    {
        /// <summary>
        /// Points of indentation per outline level, as returned by the IndentationPerLevel
        /// override.
        /// </summary>
        const float INDENTION_LVL = 10f;
        /// <summary>
        /// Top-level section nodes, in the order the outline asked for them; the data source
        /// appends to this list and the owning tab clears it before each full reload.
        /// </summary>
        public List<ParentNode> m_oTopLevelNodes;
        public PropertiesHostingView()
        {
            m_oTopLevelNodes = new List<ParentNode>();
            // May be replaced through the setter; the data source treats a null view model as
            // having no sections.
            ViewModel = Mirilix.Framework.Redline.Factory.GetPropertiesViewModel();
            this.AllowsColumnResizing = false;
            this.AllowsColumnReordering = false;
            this.AllowsColumnSelection = false;
            // Both helpers keep only a weak reference back to this view, so they do not keep the
            // host alive on their own.
            this.DataSource = new PropertiesDataSource(this);
            this.Delegate = new PropertiesDelegate(this);
        }

        public List<ParentNode> TopLevelNodes => m_oTopLevelNodes;

        public IPropertiesViewModel ViewModel { set; get; }

        /// <summary>
        /// Looks in the delegate's per-type cache; a type not cached yet falls back to the
        /// multi-select builder, which is itself null until a multi-select panel has been built
        /// once.
        /// </summary>
        public PanelBuilder GetPanelBuilder(Type pType)
        {
            PanelBuilder _oBuilder = null;
            (Delegate as PropertiesDelegate).Panels.TryGetValue(pType, out _oBuilder);
            if (_oBuilder == null)
            {
                _oBuilder = (Delegate as PropertiesDelegate).MultiSelectPanelBuilder;
            }

            return _oBuilder;
        }

        /// <summary>
        /// Exported to the Objective-C selector so AppKit calls it; returning true lets any control
        /// inside a panel row become first responder when clicked.
        /// </summary>
        [Export("validateProposedFirstResponder:forEvent:")]
        public bool ValidateProposedFirstResponder(NSResponder responder, NSEvent theEvent)
		{
			return true;
		}

        /// <summary>
        /// Always reports INDENTION_LVL (10 points), whatever value is assigned to the property.
        /// </summary>
        public override nfloat IndentationPerLevel
        {
            get
            {
                return INDENTION_LVL;
            }
        }

        #region Delegates

        #region PropertiesDataSource

        /// <summary>
        /// Answers the outline's tree-shape queries: the root's children are view-model sections,
        /// and each ParentNode's children are its Children list or, when that is empty, its single
        /// Child panel.
        /// </summary>
        private class PropertiesDataSource : NSOutlineViewDataSource
        {
            WeakReference<PropertiesHostingView> m_oHost;

            public PropertiesDataSource(PropertiesHostingView pHost)
            {
                m_oHost = new WeakReference<PropertiesHostingView>(pHost);
            }

            /// <summary>
            /// Asks the host's view model on every call; with no view model it returns an empty
            /// list, so the root reports zero rows.
            /// </summary>
            List<IPropertiesSectionNode> GetSections()
            {
                var _oViewModel = m_oHost.GetTarget().ViewModel;
                if (_oViewModel != null)
                    return _oViewModel.GetSections();
                else
                    return new List<IPropertiesSectionNode>();
            }

            /// <summary>
            /// Binds the node first so Child is populated, then returns it only if it is a
            /// PanelNode, otherwise null.
            /// </summary>
            static PanelNode GetPanelNode(ParentNode pNode)
            {
                pNode.Bind();
                return pNode.Child as PanelNode;
            }

            //Lazy load the top level nodes so we aren't binding things that do not change
            ParentNode GetTopLevelNode(int pIndex)
            {
                // Re-fetches the full section list and takes the entry at pIndex; a section that
                // is not a ParentNode comes back as null and is still appended.
                var _oSections = GetSections();
                var parentNode = _oSections[pIndex] as ParentNode;
                // Appends rather than inserting at pIndex, so cache positions match outline
                // indexes only when top-level children are requested in order from zero after a
                // clear.
                m_oHost.GetTarget().TopLevelNodes.Add(parentNode);
                return parentNode;
            }

            /// <summary>
            /// Only ParentNode items expand; panel nodes are leaves.
            /// </summary>
            public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
            {
                return item is ParentNode;
            }

            public override Foundation.NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
            {
                var _oParentNode = item as ParentNode;
                if (_oParentNode != null)
                {
                    // Bind must run before Children or Child is read, so that they reflect the
                    // node's current model.
                    _oParentNode.Bind();
                    // Example: with three children and childIndex 1 the second child is returned;
                    // with Children null or empty the lone Child panel is returned, matching the
                    // count of 1 that GetChildrenCount reports in that case.
                    if (_oParentNode.Children != null && _oParentNode.Children.Count > childIndex
                        && _oParentNode.Children.ToArray()[childIndex] != null)
                    {
                        // The cast means a child that is not a ParentNode is returned as null.
                        return _oParentNode.Children.ToArray()[childIndex] as ParentNode;
                    }
                    else
                    {
                        return _oParentNode.Child as PanelNode;
                    }
                }
                else
                {
                    // A null item is the root, so childIndex selects a top-level section; indexes
                    // already cached are served from TopLevelNodes instead of re-reading the view
                    // model.
                    if (m_oHost.GetTarget().TopLevelNodes.Count > childIndex)
                    {
                        //Return the cached one
                        return m_oHost.GetTarget().TopLevelNodes[(int)childIndex];
                    }
                    else
                    {
                        //Load top level node
                        return GetTopLevelNode((int) childIndex);
                    }
                }
            }

            public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
            {
                if (item == null)
                {
                    var _oSections = GetSections();

                    // The root row count is the section count, but each section is only fetched
                    // and cached when GetChild asks for it.
                    return _oSections.Count;
                }
                else
                {
                    var _oParentNode = item as ParentNode;
                    if (_oParentNode != null)
                    {
                        // A ParentNode with no children still reports one row, which GetChild
                        // fills with its Child panel.
                        return _oParentNode.Children != null && _oParentNode.Children.Count > 0
                                   ? _oParentNode.Children.Count
                                   : 1;
                    }
                    else
                    {
                        // Non-ParentNode items report one child, but ItemExpandable returns false
                        // for them, so the outline does not expand them.
                        return 1;
                    }
                }
            }
        }
        #endregion    

        #region PropertiesDelegate
        /// <summary>
        /// Supplies row views, labels, panels and row heights, and owns the cache of panel builders
        /// that GetPanelBuilder reads.
        /// </summary>
        private class PropertiesDelegate : NSOutlineViewDelegate
        {
            WeakReference<PropertiesHostingView> m_oHost;

            /// <summary>
            /// One builder per non-multi-select model type, so a panel is built once and reloaded
            /// on later requests.
            /// </summary>
            Dictionary<Type, PanelBuilder> m_oPanels;
            /// <summary>
            /// Holds the builder for MultiSelectModel panels; it is kept outside the per-type
            /// dictionary and is overwritten each time such a panel is built.
            /// </summary>
            PanelBuilder m_oMultiSelectPanelBuilder;

            public PropertiesDelegate(PropertiesHostingView pHost)
            {
                m_oHost = new WeakReference<PropertiesHostingView>(pHost);
                m_oPanels = new Dictionary<Type, PanelBuilder>();
            }

            public Dictionary<Type, PanelBuilder> Panels => m_oPanels;

            public PanelBuilder MultiSelectPanelBuilder => m_oMultiSelectPanelBuilder;

            NSTextField GetTopLevelNodeLabel(IPropertiesSectionNode pNode)
            {
                // Both the constructor argument and StringValue are set; the leading space in
                // StringValue gives the label a small left inset.
                return new MacUIControls.BBLabel(pNode.Label) {
                    BackgroundColor = NSColor.Clear,
                    TextColor = NSColor.White,
                    DrawsBackground = true,
                    Editable = false,
                    Bordered = false, StringValue = " " + pNode.Label, Font = NSFont.BoldSystemFontOfSize(12) };
            }

            public override bool ShouldSelectItem(NSOutlineView outlineView, NSObject item)
            {
                // Every row is selectable.
                return true;
            }

            public override NSTableRowView RowViewForItem(NSOutlineView outlineView, NSObject item)
            {
                // Compared by reference: the first cached top-level node and all panel rows get
                // EmptySelectionRowView, and every other ParentNode gets PropertiesRowView.
                if (item is ParentNode)
                {
                    if (m_oHost.GetTarget().TopLevelNodes[0] != item)
                    {
                        return new PropertiesRowView();
                    }
                    else
                    {
                        return new EmptySelectionRowView();
                    }
                }
                else
                {
                    return new EmptySelectionRowView();
                }
            }

            /// <summary>
            /// Creates the panel and injects into a 
            /// </summary>
            /// <param name="pNode"></param>
            /// <returns></returns>
            private NSView GetPanel(PanelNode pNode)
            {
                //" create the builder for this panel
                PanelBuilder _oPanelBuilder = null;
                // On a cache miss the node's builder is unhooked before a new PanelBuilder is
                // obtained from GetView.
                if (!m_oPanels.TryGetValue(pNode.Model.GetType(), out _oPanelBuilder))
                {
                    pNode.UnhookBuilder();
                    var _oModel = pNode.Model;
                    _oPanelBuilder = pNode.GetView<PanelBuilder>();

                    // Multi-select builders replace the single slot, while all other builders are
                    // cached under the model's runtime type.
                    if (!(_oModel is MultiSelectModel))
                    {
                        m_oPanels.Add(pNode.Model.GetType(), _oPanelBuilder);
                    }
                    else
                    {
                        m_oMultiSelectPanelBuilder = _oPanelBuilder;
                    }
                }

                // Runs on cache hits and misses alike, so every request reloads the node's view
                // model and then the builder before the panel is returned.
                if (_oPanelBuilder != null && pNode.ViewModel != null)
                {
                    pNode.ViewModel.Load();
                    _oPanelBuilder.Reload();
                }

                return _oPanelBuilder.GetPanel();
            }

            public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                var _oParentNode = item as ParentNode;
                if (_oParentNode != null)
                {
                    // Section rows are plain labels; only PanelNode items reach the panel path
                    // below.
                    return GetTopLevelNodeLabel(_oParentNode);
                }

                var panelNode = item as PanelNode;
                var panel = GetPanel(panelNode);
                //" can't trust the panel sizes, there is no support for storing size info yet
                //" until then have to stick each panel in a container view that will auto size

                var _oContainerView = new NSView();
                // Fill constraints tie the panel to all four edges of the container, so the panel
                // follows the row's size.
                _oContainerView.AddSubview(panel);
                panel.TranslatesAutoresizingMaskIntoConstraints = false;
                MacUIControls.ConstraintUtilities.ApplyFillConstraint(_oContainerView, panel, _oContainerView);

                return _oContainerView;
            }

            public override nfloat GetRowHeight(NSOutlineView outlineView, NSObject item)
            {
                var _oPanelNode = item as PanelNode;

                if (_oPanelNode != null)
                {
                    // Builds or reloads the panel before Height is read, so the height is read
                    // after the builder and view model exist.
                    GetPanel(_oPanelNode);
                    return _oPanelNode.Height;
                }

                // Section label rows are a fixed 24 points high.
                return 24;
            }
        }
        #endregion
        #endregion
    }
}
