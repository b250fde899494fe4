/*
 * Hosts a page-thumbnail panel in a dock tab: a 32-point tool strip sits on top, with buttons for
 * thumbnail size, page labels and options, and a ThumbnailView fills the rest. The constructor
 * builds both parts and stacks them with a visual-format constraint. When a redline core exists,
 * it also subscribes to document, page and annotation events. Those handlers take one of two
 * paths. Structural changes (rebuilds, page changes, rotation, saves) call
 * ThumbnailView.FullRefresh. Annotation edits and page switches go through RefreshActivePage,
 * which records the active page on the main thread and redraws. Thumbnail size and label
 * visibility are held in the shared ThumbnailSettings.Instance, not in this tab.
 */
using Mac.Common.Application;
using Mirilix.Core.Application.Thumbnails;
using Mac.Common.ToolStrip;
using Mirilix.Core.PDF;
using Mirilix.Framework.Menu;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.ToolStrip;
using Mirilix.Apple.Resources;
using Foundation;
using System;
using System.Collections.Generic;
using CoreGraphics;
using AppKit;
using Mirilix.Framework.Views;
using Mirilix.Framework.Util;
using PlatformCommon;
using Mirilix.Core.Application;
using EventsCore = Mirilix.Core.Application.EventsCore;
using Mirilix.Core.Application.EventsCore;
using Mac.Common.User;
using Mirilix.Foundation.Core.DockTabs;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Application.Annotations;
using Mirilix.Framework.Support.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.Framework;
using ConstraintUtilities = MacUIControls.ConstraintUtilities;

namespace Mac.Common.Docks.Thumbnails
{
    public class ThumbnailTab : Mac.Common.Dock.DockTab, IThumbnailView
    {
		#region Constants
		public const string DOCK_TAB_KEY = "Thumbnails";

		/// <summary>
		/// Size bounds and step in points for the size buttons; from 48, six increases give 48 + 6
		/// × 16 = 144.
		/// </summary>
		public const int THUMBNAIL_SMALLEST_SIZE = 48;
		public const int THUMBNAIL_LARGEST_SIZE =  512;
        public const int THUMBNAIL_STEP_SIZE =     16;
		public const int THUMBNAIL_PADDING =       10;
        #endregion
        #region Constructor

        public ThumbnailTab() : base()
        {
            // The view starts at the size currently stored in ThumbnailSettings, the same value
            // the size buttons step up and down.
            m_oThumbnailView = new ThumbnailView(ThumbnailSettings.Instance.Size);
            m_oThumbnailView.TranslatesAutoresizingMaskIntoConstraints = false;
            View.AddSubview(m_oThumbnailView);

            // BuildToolStrip adds the strip to View itself, so it is already in the hierarchy when
            // the visual-format constraints below name it.
            ToolStripView oToolStrip = BuildToolStrip();
            oToolStrip.BackgroundColor = Constants.DARK_GREY;

			MacUIControls.ConstraintUtilities.ApplyEqualWidthConstraint(View, m_oThumbnailView, View);
			var oDictionary = NSMutableDictionary.FromObjectsAndKeys(new NSView[] 
                                                                     { oToolStrip, m_oThumbnailView },
																	  new NSString[] 
                                                                     { new NSString("ToolStrip"), 
                                                                       new NSString("ThumbnailView") });
			// Stacks the strip at a fixed height of 32 above the thumbnail view, pinned to View's
			// top and bottom; widths come from the equal-width constraints here and in
			// BuildToolStrip.
			var oConstraints = NSLayoutConstraint.FromVisualFormat("V:|[ToolStrip(==32)][ThumbnailView]|",0,null,oDictionary);
			View.AddConstraints(oConstraints);
				
			// If product without redline, remaining listeners can be left empty
			if (Mirilix.Framework.Redline.Core != null)
            {
				// listeners
				EventsCore.Dispatcher.OnDocumentContextPageSwitch += AApplication_OnDocumentContextPageSwitch;
				// Context switches arrive through the worker's event aggregator rather than a
				// plain .NET event.
				PDFFactory.Worker.GetEvents()
					.GetEvent<DocumentContextSwitch>()
					.Subscribe(HandleOnDocumentContextSwitch);
				AApplicationMac.Core.OnPagesChange += HandleOnPagesChange;
                PlatformRedlineBase.Platform.OnDocumentRebuildEvent += HandleOnDocumentRebuildEvent;
				PlatformRedlineBase.Platform.OnAnnotationsRebuild += HandleOnAnnotationsRebuild;

				// Add, update and delete all share one handler, which refreshes only the active
				// page rather than rebuilding every thumbnail.
				Mirilix.Framework.Redline.Core.Documents.OnAnnotationAdd += HandleOnAnnotationEdit;
				Mirilix.Framework.Redline.Core.Documents.OnAnnotationUpdate += HandleOnAnnotationEdit;
                Mirilix.Framework.Redline.Core.Documents.OnAnnotationDelete += HandleOnAnnotationEdit;
                Mirilix.Framework.Redline.Core.Documents.OnPageRotate += HandleOnPageRotate;
                Mirilix.Framework.Redline.Core.Documents.OnDocSaved += HandleOnDocSaved;
                // Pairs with the AnyQueueing check in HandleOnAnnotationEdit: edits made while a
                // batch is queueing are skipped there, and the batch end triggers a single refresh
                // instead.
                Mirilix.Framework.Redline.Core.BatchAnnotationManager.OnEndBatch += Redline_Core_BatchAnnotationManager_OnEndBatch;
            }

		}

		/// <summary>
		/// The document and string arguments are ignored; the active context is fully refreshed.
		/// </summary>
		private void HandleOnAnnotationsRebuild(Mirilix.PDF.Document pDocument, string pString)
		{
			m_oThumbnailView.FullRefresh(AApplicationMac.Core.ActiveDocumentContext, this);
		}

		private void HandleOnDocSaved(Mirilix.PDF.Document pDocument)
        {
            // Saves of temporary documents are ignored, and nothing happens when no document
            // context is active.
            if (!pDocument.IsTemp && AApplicationMac.Core.ActiveDocumentContext != null)
                m_oThumbnailView.FullRefresh(AApplicationMac.Core.ActiveDocumentContext, this);
        }

        /// <summary>
        /// Rotation changes page shape, so all thumbnails are rebuilt rather than just the active
        /// one.
        /// </summary>
        private void HandleOnPageRotate(Page pPage)
        {
            m_oThumbnailView.FullRefresh(AApplicationMac.Core.ActiveDocumentContext, this);
        }

        private void HandleOnAnnotationEdit(Annotation pAnnotation)
        {
            // Edits on temporary documents and edits made during a queueing batch are skipped; the
            // latter are covered by the OnEndBatch handler.
            if (!pAnnotation.Document.IsTemp && !Mirilix.Framework.Redline.Core.BatchAnnotationManager.AnyQueueing)
				RefreshActivePage(AApplicationMac.Core.ActiveDocumentContext);
        }

        private void Redline_Core_BatchAnnotationManager_OnEndBatch(List<AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading)
        {
            RefreshActivePage(AApplicationMac.Core.ActiveDocumentContext);
        }

        private void HandleOnDocumentRebuildEvent(Mirilix.PDF.Document pDocument)
        {
            m_oThumbnailView.FullRefresh(AApplicationMac.Core.ActiveDocumentContext, this);
        }

        /// <summary>
        /// Uses the context passed with the event, not the active one; the page index and flag are
        /// not used.
        /// </summary>
        private void HandleOnPagesChange(IDocumentContext pDocumentContext, int pPageIndex, bool pChangeActivePage)
        {
            m_oThumbnailView.FullRefresh(pDocumentContext, this);
        }

        /// <summary>
        /// Points the view at the new context, which hides the table when it is null, then syncs
        /// the active page and buttons.
        /// </summary>
        private void HandleOnDocumentContextSwitch(DocumentContextSwitchEventArgs e)
        {
            if (m_oThumbnailView != null)
                m_oThumbnailView.UpdateThumbnails(e.DocumentContext, this);

            RefreshActivePage(e.DocumentContext);
        }

        private void AApplication_OnDocumentContextPageSwitch(IDocumentContextCore pDocumentContext)
        {
            RefreshActivePage(pDocumentContext);
        }

        /// <summary>
        /// Work is wrapped in ExecuteOnMainThread so AppKit views are touched only from the main
        /// thread, whatever thread raised the event.
        /// </summary>
        private void RefreshActivePage(IDocumentContextCore pDocumentContext)
        {
            MainThreadInvoker.ExecuteOnMainThread(() =>
                {
                    if (pDocumentContext != null)
                    {
                        // Set before RefreshDisplay so this tab, passed as IThumbnailView to
                        // UpdateThumbnails, already carries the new index.
                        ActivePageIndex = pDocumentContext.ActivePageIndex;
                        RefreshDisplay();
                    }
                    // Runs even with a null context, so the buttons become disabled when no
                    // document is open.
                    RefreshThumbnailButtons();
                });
        }

        #endregion

        #region Interface Methods
        
        /// <summary>
        /// Bounds are fractional; the cast truncates them to whole points.
        /// </summary>
        public int Width
        {
            get { return (int) View.Bounds.Width; }
        }

        public int Height
        {
            get { return (int) View.Bounds.Height; }
        }

        /// <summary>
        /// Reads and writes the global setting, so every thumbnail tab shares one label preference.
        /// </summary>
        public bool ShowPageLabels
        {
            get { return ThumbnailSettings.Instance.ShowLabels;}
            set { ThumbnailSettings.Instance.ShowLabels = value;}
        }
        
        /// <summary>
        /// Updated by RefreshActivePage from the document context's active page.
        /// </summary>
        public int ActivePageIndex {get; set;}
        
        /// <summary>
        /// Returns the managin class
        /// </summary>
        public IThumbnailViewModel ViewModel
        {
            get { return m_oThumbnailView.Table.ViewModel;}
        }

        /// <summary>
        /// Returns the table view used for thumbnails.
        /// </summary>
        public ThumbnailTableView TableView
        {
            get { return m_oThumbnailView.Table;}
        }

        /// <summary>
        /// The view looks up the active page from the application's active document context, so one
        /// must be open.
        /// </summary>
        public void RenameActivePage()
        {
            m_oThumbnailView.RenameActivePage();
        }

        #endregion

        #region Methods
        /// <summary>
        /// The strip is the base class's ToolStrip; if that is not a ToolStripView, nothing is
        /// built and null is returned. Buttons start enabled only when a document is open, and
        /// RefreshThumbnailButtons keeps them in step later.
        /// </summary>
        private ToolStripView BuildToolStrip()
        {

			var oStrip = ToolStrip as ToolStripView;
			if (oStrip != null)
			{
				var oContext = AApplicationMac.Core.ActiveDocumentContext;
				var bOpenDoc = oContext != null;
				oStrip.TranslatesAutoresizingMaskIntoConstraints = false;
				View.AddSubview(oStrip);
					// The 32×32 frame matters: ToolStripView.Add fixes each button's width to its
					// frame width.
					m_oDecreaseButton = new ToolStripButton("decrease-size.png", Resources.StrReduceThumbnailSize, new CGRect(0,0,32,32), (s,e) => {
						DecreaseThumbnailSize();
					});
					m_oDecreaseButton.Enabled = bOpenDoc;
					oStrip.Add(m_oDecreaseButton);
				
				

			m_oIncreaseButton = new ToolStripButton("increase-size.png", Resources.StrIncreaseThumbnailSize, new CGRect(0,0,32,32), (s,e) => {
				IncreaseThumbnailSize();
			});
			m_oIncreaseButton.Enabled = bOpenDoc;
			oStrip.Add(m_oIncreaseButton);

			m_oShowPageLabelButton = new ToolStripButton("show-page-label.png", Resources.StrShowPageLabel, new CGRect(0, 0, 32, 32), (s, e) => {
				 HandleShowPageLabels(s, e);
			});

			oStrip.Add(m_oShowPageLabelButton);
				m_oShowPageLabelButton.Enabled = bOpenDoc;
				// Seeded from the stored setting so the toggle matches the current label
				// preference.
				m_oShowPageLabelButton.Toggled = ShowPageLabels;

				BuildPropertiesDropDownMenu(oStrip);

				MacUIControls.ConstraintUtilities.ApplyEqualWidthConstraint(View, oStrip, View);
			}
            return oStrip;
        }

        private void BuildPropertiesDropDownMenu(ToolStripView toolStrip)
        {
            // The click action is empty; the button's content is the menu items added below.
            m_oProperties = new ToolStripButtonDropDown("properties.png", Resources.StrOptions, (s, e) => {});
            var bOpenDoc = AApplicationMac.Core.ActiveDocumentContext != null;
            m_oProperties.Enabled = bOpenDoc;


            var menuWindow = AApplicationMac.Core.MenuManager.CreateThumbnailContextMenu();
            // SubItems is copied into a new list before RemoveAllItems, so the items are detached
            // from the context menu and still available to move into the drop-down.
            var items = new List<IMenuItem>(menuWindow.BBMenu.SubItems);
            menuWindow.BBMenu.RemoveAllItems();

            /* Transfer the menu items to our new DropDown button */
            foreach (var item in items)
                m_oProperties.AddMenuItem(item);

            toolStrip.Add(m_oProperties);
        }

        /// <summary>
        /// Refreshes the thumbails and all buttons.
        /// </summary>
        public void RefreshDisplay()
        {
            // The view is created in the constructor, but the check guards calls made before that.
            if (m_oThumbnailView != null)
            {
                m_oThumbnailView.UpdateThumbnails(AApplicationMac.Core.ActiveDocumentContext, this);
            }
            RefreshThumbnailButtons();
        }

        /// <summary>
        /// Enabled state of all four buttons depends only on whether a document context is active;
        /// NeedsDisplay forces each to redraw with its new state.
        /// </summary>
        private void RefreshThumbnailButtons()
        {
            var bOpenDoc = AApplicationMac.Core.ActiveDocumentContext != null;

            m_oIncreaseButton.Enabled = bOpenDoc;
            m_oIncreaseButton.NeedsDisplay = true;

            m_oDecreaseButton.Enabled = bOpenDoc;
            m_oDecreaseButton.NeedsDisplay = true;

            m_oProperties.Enabled = bOpenDoc;
            m_oProperties.NeedsDisplay = true;

            m_oShowPageLabelButton.Enabled = bOpenDoc;
            m_oShowPageLabelButton.NeedsDisplay = true;
        }

        /// <summary>
        /// Steps down by 16 while above the minimum, e.g. 64 becomes 48; at 48 nothing changes but
        /// the display is still refreshed.
        /// </summary>
        private void DecreaseThumbnailSize()
        {
            if (ThumbnailSettings.Instance.Size > THUMBNAIL_SMALLEST_SIZE)
            {
                ThumbnailSettings.Instance.Size -= THUMBNAIL_STEP_SIZE;
                m_oThumbnailView.SetBoxSize(ThumbnailSettings.Instance.Size);
            }
            RefreshDisplay();

        }

        /// <summary>
        /// Steps up by 16 while below the maximum, e.g. 496 becomes 512; at 512 the size stays put.
        /// </summary>
        private void IncreaseThumbnailSize()
        {
            if (ThumbnailSettings.Instance.Size < THUMBNAIL_LARGEST_SIZE)
            {
                ThumbnailSettings.Instance.Size += THUMBNAIL_STEP_SIZE;
                m_oThumbnailView.SetBoxSize(ThumbnailSettings.Instance.Size);
            }
            RefreshDisplay();
        }

        /// <summary>
        /// The button's toggle is flipped first and the setting copied from it, so the two always
        /// hold the same value.
        /// </summary>
        private void HandleShowPageLabels(object sender, EventArgs pArgs)
        {
            m_oShowPageLabelButton.Toggled = !m_oShowPageLabelButton.Toggled;
            ShowPageLabels = m_oShowPageLabelButton.Toggled;
            RefreshDisplay();
        }

		
        #endregion

        #region Data Members

        /// <summary>
        /// Created in the constructor and BuildToolStrip; RefreshThumbnailButtons assumes all
        /// buttons exist.
        /// </summary>
        ThumbnailView m_oThumbnailView;
        ToolStripButton m_oIncreaseButton;
        ToolStripButton m_oDecreaseButton;
        ToolStripButton m_oShowPageLabelButton;
        ToolStripButtonDropDown m_oProperties;
        #endregion
    }
}
