using System;
using AppKit;
using Foundation;
using Mac.Common.Windows.View;
using System.Collections.Generic;
using CoreGraphics;
using MacUIControls;
using Mac.Common.Windows;
using Mirilix.Framework.Menu;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mac.Common.Application;
using System.Collections;
using System.IO;

#pragma warning disable 169

namespace Mac.Common
{
    /// <summary>
    /// A horizontal tab bar that users use to select different PDFDocumentTab views.
    /// Only the tabs that fit within the available width are shown; a File dropdown
    /// lists all open documents.
    /// </summary>
    public class DocumentTabsView : BBViewLayerBacked, IEnumerable<ADocumentTab>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Raised when the dragging operation finishes.  Listeners should
        /// move tabs around to the given index.
        /// </summary>
        public Action<ADocumentTab, int, int> TabDragged;
        #region Fields

        private const int DROPDOWN_WIDTH = 20;                          //!< The width of the File dropdown anchor.

        private const int TAB_WIDTH = 164;                              //!< The width of each visible tab.

        private List<ADocumentTab> m_oDocumentTabs;             //!< A list of tabs.

        private List<ADocumentTab> m_oSelectedTabs;             //!< A list of tabs to draw, m_oSelectedTab required.

        private List<NSLayoutConstraint> m_oConstraints;             //!< The layout constraints.

        private FileDropdownControl m_oFileDropdown;                //!< File dropdown button.

        private ADocumentTab m_oSelectedTab;                    //!< The visible tab. (active)

        private HeaderPositionIndicatorView _positionIndicatorView;   //! Contains the view that indicates where the tab will go during a re-ordering drag event.

        private NSObject _observer;

#pragma warning restore 169

        #endregion
        #region Constructor / Destructor

        /// <summary>
        /// Create a new DocumentTabsView object.
        /// </summary>
        public DocumentTabsView() 
        {
            m_oDocumentTabs = new List<ADocumentTab>();
            m_oSelectedTabs = new List<ADocumentTab>();
            m_oConstraints = new List<NSLayoutConstraint>();   

            CreateFileDropDown();

            // The observer token is kept so Unhook can remove it. Passing this limits it to frame
            // changes of this view.
            _observer = NSNotificationCenter.DefaultCenter.AddObserver(NSView.FrameChangedNotification, new Action<NSNotification>(FrameChanged), this);

            RegisterDragTypes();

            _positionIndicatorView = new HeaderPositionIndicatorView(TAB_WIDTH);
            _positionIndicatorView.TranslatesAutoresizingMaskIntoConstraints = false;
            AddSubview(_positionIndicatorView);

            ConstraintUtilities.ApplyFillConstraint(this, _positionIndicatorView, this);
        }
        #endregion
        #region Events

        /// <summary>
        /// Invoked when a tab is closed.  This event will also have been
        /// invoked for all the tabs in the collection by the time the
        /// DocumentTabsView.OnClose event is invoked.
        /// </summary>
        public event DocumentTabClosedHandler OnDocumentTabClosed;
        #endregion     

        #region Properties

        /// <summary>
        /// Gets the number of visible tabs.
        /// </summary>
        public int TabCount
        {
            get
            {
                return m_oDocumentTabs.Count;
            }
        }

        #endregion

        #region Event Handlers
        
        /// <summary>
        /// Callback for when the frame changed.
        /// </summary>
        /// <param name="pNotification"><see cref="NSNotification"/></param>
        public void FrameChanged(NSNotification pNotification)
        {
            // The count is captured before FitTabs mutates m_oSelectedTabs, so constraints are
            // only rebuilt when the set of shown tabs actually changed.
            int iSelectedCount = m_oSelectedTabs.Count;

            FitTabs();

            if(m_oSelectedTabs.Count != iSelectedCount)
            {
                NeedsUpdateConstraints = true;
            }
        }

        #endregion
        #region Methods
        
        /// <summary>
        /// Create the FileDropdownControl, add it to our view, and listen for
        /// it being opened so its menu items can be filled in.
        /// </summary>
        private void CreateFileDropDown()
        {
            m_oFileDropdown = new FileDropdownControl();
            m_oFileDropdown.OnBeforeDropDown += HandleOnBeforeFileDropDown;
            AddSubview(m_oFileDropdown);
            
            ConstraintUtilities.ApplyEqualHeightConstraint(this, m_oFileDropdown, this);
            
            // The multiplier is 0, so the width does not follow the parent; it is the constant
            // DROPDOWN_WIDTH.
            NSLayoutConstraint xConstraint = NSLayoutConstraint.Create(m_oFileDropdown, NSLayoutAttribute.Width, NSLayoutRelation.Equal, this, NSLayoutAttribute.Width, 0, DROPDOWN_WIDTH);
            NSLayoutConstraint yConstraint = NSLayoutConstraint.Create(m_oFileDropdown, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this, NSLayoutAttribute.Right, 1.0f, 0);

            AddConstraint(xConstraint);
            AddConstraint(yConstraint);
        }

        /// <summary>
        /// Call on dispose so we do not have any lingering event handlers.
        /// </summary>
        public void Unhook()
        {
            m_oFileDropdown.OnBeforeDropDown -= HandleOnBeforeFileDropDown;
            NSNotificationCenter.DefaultCenter.RemoveObserver(_observer);

            this.RemoveFromSuperview();
        }
        
        /// <summary>
        /// Handle on before drop down of the File menu.  When the dropdown is opened
        /// this method will get called.
        /// </summary>
        /// <param name="sender"><see cref="object"/></param>
        /// <param name="e"><see cref="EventArgs"/></param>
        private void HandleOnBeforeFileDropDown(object sender, EventArgs e)
        {
            m_oFileDropdown.RemoveAllItems();

            List<IMenuItem> items = new List<IMenuItem>();

            foreach(ADocumentTab docTab in m_oDocumentTabs)
            {
                PDFDocumentTab pdfTab = docTab as PDFDocumentTab;

                if(pdfTab != null)
                {
                    // Titles are file names without extension, so two documents with the same name
                    // give entries with the same title; each still posts its own tab.
                    IMenuItem tabItem = Redline.Factory.GetMenuItem(System.IO.Path.GetFileNameWithoutExtension(pdfTab.Document.FileName), string.Empty, null, (obj, evt) =>
                    {
                        AApplicationMac.Core.ActiveViewManager.PostProcessMouseDown(pdfTab);
                    });
                    
                    items.Add(tabItem);
                }
            }

            // Items are sorted by title, so the menu order does not follow tab order.
            items.Sort(IMenuItemComparer);

            foreach (IMenuItem item in items)
            {
                m_oFileDropdown.AddMenuItem(item);
            }
        }

        /// <summary>
        /// Compare two IMenuItems for the sort.  We simply want to use each item's title.
        /// </summary>
        /// <param name="pItem1"><see cref="IMenuItem"/></param>
        /// <param name="pItem2"><see cref="IMenuItem"/></param>
        /// <returns>Returns an <see cref="int"/></returns>
        private int IMenuItemComparer(IMenuItem pItem1, IMenuItem pItem2)
        {
            return pItem1.Title.CompareTo(pItem2.Title);
        }

        /// <summary>
        /// Gets the tabs that are in the DocumentTabView.
        /// </summary>
        public List<ADocumentTab> Tabs
        {
            get
            {
                return m_oDocumentTabs;
            }
        }
        
        /// <summary>
        /// Adds a given tab to view.
        /// </summary>
        /// <param name="pTab">Tab to be added.</param>
        public void AddTab(ADocumentTab pTab)
        {
            m_oDocumentTabs.Add(pTab);
            m_oSelectedTabs.Add(pTab);

            SetTabFrame(pTab);

            pTab.TranslatesAutoresizingMaskIntoConstraints = false;
            AddSubview(pTab);
            NeedsUpdateConstraints = true;
            
            //Adding this after all the tabs in the view so it gets drawn on top
            _positionIndicatorView.RemoveFromSuperview();
            AddSubview(_positionIndicatorView);
            
            ConstraintUtilities.ApplyFillConstraint(this, _positionIndicatorView, this);

            Refresh();
        }

        /// <summary>
        /// This method will update both the m_oDocumentTabs and m_oSelectedTabs.  The view
        /// will also be updated to reflect the new tab order.
        /// </summary>
        /// <param name="pTab"><see cref="ADocumentTab"/> to move to a new index.</param>
        /// <param name="pIndex"><see cref="int"/> index to which to move the tab.</param>
        public void MoveTab(ADocumentTab pTab, int pIndex)
        {
            // pIndex is an index into the full list. Among the shown tabs the tab goes just before
            // the tab that now follows it in the full list, when that one is shown, or else last.
            m_oDocumentTabs.Remove(pTab);
            m_oDocumentTabs.Insert(pIndex, pTab);

            m_oSelectedTabs.Remove(pTab);
            int iShownIndex = pIndex + 1 < m_oDocumentTabs.Count ? m_oSelectedTabs.IndexOf(m_oDocumentTabs[pIndex + 1]) : -1;
            m_oSelectedTabs.Insert(iShownIndex < 0 ? m_oSelectedTabs.Count : iShownIndex, pTab);

            Refresh();
        }
        
        /// <summary>
        /// Adjust the tab width to be our constant width.
        /// </summary>
        /// <param name="pTab">Tab to be resized.</param>
        private void SetTabFrame(ADocumentTab pTab)
        {
            if (pTab != null)
            {
                pTab.Frame = new CGRect(pTab.Frame.X, pTab.Frame.Y, TAB_WIDTH, pTab.Frame.Height);
            }
        }

        /// <summary>
        /// Remove the document tab from the control.
        /// </summary>
        /// <param name="pDocumentTab">Document tab to be removed.</param>
        /// <param name="pCleanup">Whether the removed tab should be cleaned up.</param>
        public void RemoveTab(ADocumentTab pDocumentTab, bool pCleanup)
        {
            // A tab that is not in the collection raises no close event and is not cleaned up, but
            // the view is still refreshed.
            if (m_oDocumentTabs.Contains(pDocumentTab))
            {
                m_oSelectedTabs.Remove(pDocumentTab);
                m_oDocumentTabs.Remove(pDocumentTab);

                pDocumentTab.RemoveFromSuperview();

                // Listeners are told after the tab leaves both lists and its superview, and before
                // Cleanup runs on it.
                if (OnDocumentTabClosed != null)
                {
                    OnDocumentTabClosed(pDocumentTab);
                }
                
                if(pCleanup)
                {
                    pDocumentTab.Cleanup();
                }
            }

            Refresh();
        }

        /// <summary>
        /// Returns whether or not the tab is in the collection or not.
        /// </summary>
        /// <param name="pDocumentTab">Document tab to check if it exists in the collection.</param>
        /// <returns>Whether or not that the tab is in the collection or not.</returns>
        public bool Contains(ADocumentTab pDocumentTab)
        {
            return m_oDocumentTabs.Contains(pDocumentTab);
        }

        /// <summary>
        /// Gets the tab document for the given path.
        /// </summary>
        /// <param name="pFullPath">The path to the document.</param>
        /// <returns><see cref="ADocumentTab"/></returns>
        public ADocumentTab GetTabForPath(string pFullPath)
        {
            foreach (ADocumentTab oDocumentTab in Tabs)
            {
                PDFDocumentTab oPDFTab = oDocumentTab as PDFDocumentTab;

                if (oPDFTab == null)
                {
                    continue;
                }

                if (oPDFTab.DocumentFullFileName.Equals(pFullPath))
                {
                    return oPDFTab;
                }
            }

            return null;
        }

        /// <summary>
        /// Force an update so all the tabs redraw.
        /// </summary>
        internal void Refresh()
        {
            m_oDocumentTabs.ForEach(docTab => { docTab.NeedsDisplay = true; });
            NeedsUpdateConstraints = true;
        }

        /// <summary>
        /// Set the visible tab and adjust its size.
        /// </summary>
        /// <param name="pTab">Tab to make active.</param>
        public void SetActive(ADocumentTab pTab)
        {
            // A null tab clears the active tab without touching the shown list; SetTabFrame
            // ignores null.
            m_oSelectedTab = pTab;

            if ((!m_oSelectedTabs.Contains(pTab)) && (pTab != null))
            {
                m_oSelectedTabs.Add(pTab);
            }

            SetTabFrame(pTab);
        }

        /// <summary>
        /// Determine how much space our tabs can take.
        /// </summary>
        /// <returns><see cref="nfloat"/></returns>
        private nfloat SpaceForTabs()
        {
            // This uses the dropdown's current frame width, so before the first layout pass it may
            // not yet equal DROPDOWN_WIDTH.
            return Frame.Width - m_oFileDropdown.Frame.Width;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Determine the selected tabs that fit and lay them out horizontally.
        /// </summary>
        public override void UpdateConstraints()
        {
            base.UpdateConstraints();

            if ((m_oDocumentTabs == null) || (m_oDocumentTabs.Count == 0))
            {
                return;
            }

            FitTabs();

            // Only the constraints this method made last time are removed; the dropdown and
            // indicator constraints live outside m_oConstraints and survive the rebuild.
            RemoveConstraints(m_oConstraints.ToArray());
            m_oConstraints.Clear();

            ConstraintUtilities.ILayoutFacilitator<ADocumentTab> facilitator = ConstraintUtilities.GetDefaultFacilitator<ADocumentTab>();
            facilitator.Parent = this;          
            // If FitTabs left nothing shown, all document tabs are laid out rather than an empty
            // bar.
            if (m_oSelectedTabs.Count == 0)
            {
                facilitator.Views = m_oDocumentTabs;
            }
            else
            {
                facilitator.Views = m_oSelectedTabs;
            }
            facilitator.Constraints = m_oConstraints;
            facilitator.Orientation = Mirilix.Foundation.Core.DockTabs.TabOrientation.Horizontal;
            facilitator.Padding = 0;
            ConstraintUtilities.LayoutControlsLinearly<ADocumentTab, ADocumentTab>(facilitator);

            AddConstraints(m_oConstraints.ToArray());
        }

        /// <summary>
        /// Shorten the list of tabs displayed according to the available space
        /// for the tabs.
        /// </summary>
        private void FitTabs()
        {
            nfloat fSpaceForTabs = SpaceForTabs();

            //trim the front of the visible selected tabs until we fit, keeping the active tab.
            while (m_oSelectedTabs.Count > 0 && m_oSelectedTabs.Count * TAB_WIDTH > fSpaceForTabs)
            {
                // When the active tab sits at index 0 the next tab is removed instead, so the
                // active tab always stays visible while another tab can go.
                if (m_oSelectedTabs[0] == m_oSelectedTab && m_oSelectedTabs.Count > 1)
                {
                    m_oSelectedTabs.RemoveAt(1);
                }
                else
                {
                    // A single remaining tab is kept even if it is wider than the space, so the
                    // bar never goes empty while documents are open.
                    if (m_oSelectedTabs.Count == 1)
                    {
                        break;
                    }
                    m_oSelectedTabs.RemoveAt(0);
                }
            }

            //now add any tab that is not shown yet while it still fits.
            while (m_oSelectedTabs.Count < m_oDocumentTabs.Count && (m_oSelectedTabs.Count + 1) * TAB_WIDTH < fSpaceForTabs)
            {
                // Each pass adds the first document tab not yet shown, in m_oDocumentTabs order,
                // then restarts the scan so the while condition is checked again after every add.
                foreach (ADocumentTab docTab in m_oDocumentTabs)
                {
                    if (!m_oSelectedTabs.Contains(docTab))
                    {
                        m_oSelectedTabs.Add(docTab);

                        SetTabFrame(docTab);

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Return an enumerator of ADocumentTab instances.
        /// </summary>
        /// <returns><see cref="IEnumerator{ADocumentTab}"/></returns>
        public IEnumerator<ADocumentTab> GetEnumerator()
        {
            return m_oDocumentTabs.GetEnumerator();
        }

        /// <summary>
        /// Return an enumerator of the internal container.
        /// </summary>
        /// <returns><see cref="IEnumerator"/></returns>
        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_oDocumentTabs.GetEnumerator();
        }

        /// <summary>
        /// Register this view with the drag types.  This allows the dragging events to be triggered
        /// on this view.
        /// </summary>
        private void RegisterDragTypes()
        {
            RegisterForDraggedTypes(new [] {"DocumentViewManagerPasteboard"});
        }

        /// <summary>
        /// Indicates a succefful drag and drop action.
        /// </summary>
        /// <param name="sender"><see cref="NSDraggingInfo"/></param>
        /// <returns><see cref="bool"/></returns>
        public override bool PerformDragOperation(NSDraggingInfo sender)
        {
            DocumentTabDragSource dragSource = sender.DraggingSource as DocumentTabDragSource;
            if (dragSource != null)
            {
                sender.DraggingPasteboard.ClearContents();

                // Indices refer to m_oDocumentTabs. A tab dragged from outside gives -1, which
                // always differs from the indicator index, so TabDragged is raised with that -1.
                int iDroppedTabIndex = m_oDocumentTabs.IndexOf(dragSource.Tab);
                // The indicator's index is a place among the shown tabs: in the full list it is
                // the index of the shown tab at that place, or the end after the last one.
                int iDropIndex = _positionIndicatorView.DraggingIndex;
                if (iDropIndex >= 0)
                    iDropIndex = iDropIndex < m_oSelectedTabs.Count ? m_oDocumentTabs.IndexOf(m_oSelectedTabs[iDropIndex]) : m_oDocumentTabs.Count;
                // Dropping a tab at its own index is reported as failure and leaves the order
                // untouched.
                if (iDroppedTabIndex != iDropIndex)
                {
                    //Should be able to be null and also lets listeners use it as an event.
                    if (TabDragged != null)
                    {
                        TabDragged(dragSource.Tab, iDropIndex, iDroppedTabIndex);
                    }

                    ResetDraggingIndex();

                    return true;
                }
            }

            ResetDraggingIndex();

            return false;
        }

        /// <summary>
        /// -1 is the "no drop position" value the indicator draws nothing for.
        /// </summary>
        private void ResetDraggingIndex()
        {
            _positionIndicatorView.DraggingIndex = -1;
            _positionIndicatorView.NeedsDisplay = true;
        }

        /// <summary>
        /// Indicates that the "drag" has started and all the controls that are available for the drag
        /// should be triggered.
        /// </summary>
        /// <param name="sender">The event args that have the object to be dragged.</param>
        /// <returns><see cref="NSDragOperation"/></returns>
        public override NSDragOperation DraggingEntered(NSDraggingInfo sender)
        {
            DocumentTabDragSource dragSource = sender.DraggingSource as DocumentTabDragSource;

            NSMutableArray classArray = new NSMutableArray();
            classArray.Add(NSObject.FromObject(new NSPasteboardItem().Class));
            
            //It's ok to move the tab
            if (dragSource != null && !ContainsDocumentButNotTab(dragSource.Tab))
            {
                sender.EnumerateDraggingItems(
                    NSDraggingItemEnumerationOptions.ClearNonenumeratedImages,
                    dragSource.Tab,
                    classArray,
                    new NSDictionary(),
                    (NSDraggingItem item, nint indx, ref bool stop) => {
                        item.SetDraggingFrame(new CGRect(item.DraggingFrame.X, item.DraggingFrame.Y, dragSource.AcceptImage.Size.Width, dragSource.AcceptImage.Size.Height), dragSource.AcceptImage);
                    });

                dragSource.CanDrop = true;
                return NSDragOperation.Move;     
            }
            //We can't drag the tab, cursor will change
            else
            {
                // A drag of another kind has no tab source, so it is simply refused.
                if (dragSource == null)
                {
                    return NSDragOperation.None;
                }
                sender.EnumerateDraggingItems(
                    NSDraggingItemEnumerationOptions.ClearNonenumeratedImages,
                    dragSource.Tab,
                    classArray,
                    new NSDictionary(),
                    (NSDraggingItem item, nint indx, ref bool stop) => {
                        item.SetDraggingFrame(new CGRect(item.DraggingFrame.X, item.DraggingFrame.Y, dragSource.DenyImage.Size.Width, dragSource.DenyImage.Size.Height), dragSource.DenyImage);
                    });

                dragSource.CanDrop = false;
                return NSDragOperation.None;
            }
        }

        private bool ContainsDocumentButNotTab(ADocumentTab pTab)
        {
            // A tab already in this bar is never treated as a duplicate, so it can be reordered.
            if (m_oDocumentTabs.Contains(pTab))
            {
                return false;
            }
            else
            {
                PDFDocumentTab docTab = pTab as PDFDocumentTab;
                if (docTab != null)
                {
                    foreach (ADocumentTab tab in m_oDocumentTabs)
                    {
                        PDFDocumentTab tabPdf = tab as PDFDocumentTab;
                        // The match is by Document reference, so a second tab on the same document
                        // from elsewhere is refused here.
                        if (tabPdf != null && tabPdf.Document == docTab.Document)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Method invoked while a draging action is performed.
        /// </summary>
        /// <param name="sender">Sender that is being dragged.</param>
        /// <returns>The operation we want to perform while draging.</returns>
        public override NSDragOperation DraggingUpdated(NSDraggingInfo sender)
        {
            DocumentTabDragSource dragSource = sender.DraggingSource as DocumentTabDragSource;

            if (dragSource != null && !ContainsDocumentButNotTab(dragSource.Tab))
            {
                CGPoint localPoint = ConvertPointFromView(sender.DraggingLocation, null);

                //Convert the point from our View into a drop location index among the shown tabs.  Clamp it to a valid
                //index in the case that the mouse is to the right of the rightmost tab.
                int dropLocationIndex = (int)(localPoint.X / TAB_WIDTH);
                if (dropLocationIndex > m_oSelectedTabs.Count)
                {
                    dropLocationIndex = m_oSelectedTabs.Count;
                }

                _positionIndicatorView.DraggingIndex = dropLocationIndex;
                _positionIndicatorView.NeedsDisplay = true;
            }
            
            return base.DraggingUpdated(sender);
        }

        /// <summary>
        /// Triggered when the drag leaves this view.
        /// </summary>
        /// <param name="sender">Sender for the drog and drop.</param>
        public override void DraggingExited(NSDraggingInfo sender)
        {
            _positionIndicatorView.DraggingIndex = -1;
            _positionIndicatorView.NeedsDisplay = true;
            
            base.DraggingExited(sender);

            NSMutableArray classArray = new NSMutableArray();
            classArray.Add(NSObject.FromObject(new NSPasteboardItem().Class));
            
            DocumentTabDragSource dragSource = sender.DraggingSource as DocumentTabDragSource;
            if (dragSource == null)
            {
                return;
            }

            //This is only for the cursor image that has to be switched back to the default drag image.
            sender.EnumerateDraggingItems(
                NSDraggingItemEnumerationOptions.ClearNonenumeratedImages,
                dragSource.Tab,
                classArray,
                new NSDictionary(),
                (NSDraggingItem item, nint indx, ref bool stop) => {
                    item.SetDraggingFrame(new CGRect(item.DraggingFrame.X, item.DraggingFrame.Y, dragSource.DefaultImage.Size.Width, dragSource.DefaultImage.Size.Height), dragSource.DefaultImage);
                });

            CGPoint localPoint = ConvertPointFromView(sender.DraggingLocation, null);

            // When the drag leaves while still inside the bounds, dropping is refused. Outside the
            // bar, dropping is allowed only if the default image is the accept image.
            if (Bounds.Contains(localPoint))
            {
                dragSource.CanDrop = false;
            }
            else
            {
                dragSource.CanDrop = dragSource.DefaultImage == dragSource.AcceptImage;
            }
        }
        #endregion
    }
}
