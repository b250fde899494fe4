/*
 * A dock tab that places a PropertiesHostingView in a scroll view and keeps it in step with the
 * application's annotations. The constructor subscribes to document-switch, interaction-mode,
 * annotation, batch, document-property and unit events, but only when the Mac application core
 * exists. Every refresh runs on the main thread and takes one of two paths. If the annotation list
 * or document context differs from what the view model holds, the tab refreshes the view model,
 * clears the cached top-level nodes, reloads and expands the outline. Otherwise it reloads each
 * existing panel in place. RefreshDisplay chooses which annotation list to show from the current
 * interaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using AppKit;
using Mirilix.Core.Application.EventsCore;
using Mirilix.Core.Framework.DocumentView;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Util;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.Tabs.Properties;
using Mirilix.Types.Core.Enums;
using SelleTro.Framework;
using CoreGraphics;
using Foundation;
using Mac.Common.Application;
using MacUIControls;
using PlatformCommon;

namespace Mac.Common.Dock.Properties
{
    public class PropertiesTab : DockTab
    {
        /// <summary>
        /// Key identifying this tab among dock tabs.
        /// </summary>
        public const string DOCK_TAB_KEY = "Properties";

        //" members

        private PropertiesHostingView m_oPanelHost;

        //" constructor
        public PropertiesTab()
        {
            //Add the container to the view
            var _oScrollContainer = new NSScrollView();
            _oScrollContainer.TranslatesAutoresizingMaskIntoConstraints = false;
            this.View.AddSubview(_oScrollContainer);
            // The scroll view fills the tab's view through constraints, and the outline inside it
            // resizes through its autoresizing mask.
            MacUIControls.ConstraintUtilities.ApplyFillConstraint(this.View, _oScrollContainer, this.View);
            _oScrollContainer.HasVerticalScroller = true;
            _oScrollContainer.HasHorizontalScroller = true;

            m_oPanelHost = new PropertiesHostingView();
            m_oPanelHost.IndentationPerLevel = 1;
            m_oPanelHost.HeaderView = null;
            m_oPanelHost.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
            m_oPanelHost.BackgroundColor = Constants.DARK_GREY;
            // The single column is the outline column; the header view is removed, so its title is
            // never shown.
            var _oColumn = new NSTableColumn("Test");
            _oColumn.HeaderCell.StringValue = "Testing";
            m_oPanelHost.AddColumn(_oColumn);
            _oScrollContainer.DocumentView = m_oPanelHost;
            m_oPanelHost.OutlineTableColumn = _oColumn;

            // Without an application core no handlers are attached, and the tab then refreshes
            // only when RefreshDisplay is called directly.
            if (AApplicationMac.Core != null)
            {
                PDFFactory.Worker.GetEvents().GetEvent<DocumentContextSwitch>().Subscribe(OnDocumentContextSwitch);
                AApplicationMac.Core.InputManager.OnAfterInteractionModeSwitch += Core_OnAfterInteractionModeSwitch;
                Dispatcher.OnAnnotationsSwitch += Core_OnAnnotationsSwitch;
                Mirilix.Framework.Redline.Core.Documents.OnAnnotationUpdate += HandleOnAnnotationUpdate;
                PlatformRedlineBase.Platform.OnDocumentPropertiesUpdate += HandleOnDocPropertiesUpdated;
                Mirilix.Framework.Redline.Core.BatchAnnotationManager.OnEndBatch += HandleOnEndBatch;
                // RefreshDisplay is attached directly as the handler, so setting an interaction
                // mode re-runs the annotation-source selection.
                AApplicationMac.Core.ToolChest.OnInteractionModeSet += RefreshDisplay;
                APreferences.Keg.OnUnitsChanged += APreferences_Keg_OnUnitsChanged;
            }
        }

        void APreferences_Keg_OnUnitsChanged(UnitsEnu pNewUnits)
        {
            // If the active annotations and context are unchanged, this takes the in-place path
            // and reloads each panel's view model and builder.
            Refresh(AApplicationMac.Core.ActiveDocumentContext, true);
        }

        //"properties
        public PropertiesHostingView PanelHost
        {
            get { return m_oPanelHost; }
        }

        //" handlers

        /// <summary>
        /// Handles on doc properties updated
        /// </summary>
        private void HandleOnDocPropertiesUpdated()
        {
            Refresh(AApplicationMac.Core.ActiveDocumentContext, true);
        }


        /// <summary>
        /// Handles annotation update.
        /// </summary>
        /// <param name="pAnnotation">Annotation.</param>
        private void HandleOnAnnotationUpdate(Annotation pAnnotation)
        {
            var _oDocumentContext = AApplicationMac.Core.ActiveDocumentContext;
            // Updates to annotations outside the active selection are ignored.
            if (_oDocumentContext != null && _oDocumentContext.ActiveAnnotations.Contains(pAnnotation))
            {
                //Only refresh if there are no batch operations pending
                if (!Mirilix.Framework.Redline.Core.BatchAnnotationManager.AnyQueueing)
                {
                    this.Refresh(AApplicationMac.Core.ActiveDocumentContext);
                }
            }
        }

        /// <summary>
        /// Handles the on end batch.
        /// </summary>
        /// <param name="pAnnots">P annots.</param>
        /// <param name="pText">P text.</param>
        /// <param name="pSilent">If set to <c>true</c> p silent.</param>
        /// <param name="pCancelled">If set to <c>true</c> p cancelled.</param>
        /// <param name="pRemoteLoading">If set to <c>true</c> p remote loading.</param>
        private void HandleOnEndBatch(List<AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled,
                                      bool pRemoteLoading)
        {
            var _oDocumentContext = AApplicationMac.Core.ActiveDocumentContext;
            if (_oDocumentContext != null)
            {
                // Passes false, so if the outline is rebuilt, the root is expanded without the
                // expand-children flag.
                this.Refresh(_oDocumentContext, false);
            }
        }

        /// <summary>
        /// Handles on after interaction mode switch
        /// </summary>
        /// <param name="pStr"></param>
        private void Core_OnAfterInteractionModeSwitch(string pStr)
        {
            this.RefreshDisplay();
        }

        private void Core_OnAnnotationsSwitch(List<Annotation> pAnnotations)
        {
            // Takes the list overload, which compares only the annotation list, not the document
            // context.
            this.Refresh(pAnnotations);
        }

        /// <summary>
        /// Called when a document context has been switched
        /// </summary>
        /// <param name="e">Event Arguments</param>
        private void OnDocumentContextSwitch(DocumentContextSwitchEventArgs e)
        {
            this.Refresh(e.DocumentContext, true);
        }

        //" functions
        private void Refresh(List<Annotation> pAnnotations)
        {
            // The whole comparison and reload run on the main thread, because the handlers may
            // arrive from other threads.
            MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                // Example: the view model holds [A, B]; passing [A, B] reloads the panels in
                // place, while [B, A] or [A] rebuilds the outline because SequenceEqual is
                // order-sensitive; a null on either side always rebuilds.
                if (m_oPanelHost.ViewModel.CurrentAnnotations == null
                        || pAnnotations == null
                        || !pAnnotations.SequenceEqual(m_oPanelHost.ViewModel.CurrentAnnotations))
                {
                    m_oPanelHost.ViewModel.Refresh(pAnnotations);
                    // Must be cleared before ReloadData, because the data source serves top-level
                    // nodes from this cache by index and would otherwise return nodes from the old
                    // sections.
                    m_oPanelHost.TopLevelNodes.Clear();
                    m_oPanelHost.ReloadData();
                    // A null item expands from the root; true also expands every descendant.
                    m_oPanelHost.ExpandItem(null, true);
                }
                else
                {
                    foreach (var _oParentNode in m_oPanelHost.TopLevelNodes)
                    {
                        ReloadChildNodes(_oParentNode);
                    }
                }
            });
        }

        private void Refresh(IDocumentContextCore pDocumentContext, bool pExpandChildren = true)
        {
            MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                //" update the panel hosts view model
                if (pDocumentContext == null
                        || pDocumentContext.ActiveAnnotations == null
                        || m_oPanelHost.ViewModel.CurrentAnnotations == null
                        ||
                        !pDocumentContext.ActiveAnnotations.SequenceEqual(m_oPanelHost.ViewModel.CurrentAnnotations) ||
                        pDocumentContext != m_oPanelHost.ViewModel.CurrentContext)
                {
                    m_oPanelHost.ViewModel.Refresh(pDocumentContext);
                    m_oPanelHost.TopLevelNodes.Clear();
                    m_oPanelHost.ReloadData();
                    // Callers choose whether descendants are expanded along with the root after a
                    // rebuild.
                    m_oPanelHost.ExpandItem(null, pExpandChildren);
                }
                else
                {
                    //" this will case the model for each node to be reloaded from the view model, causing
                    //" each model to update their properties since our hack is the same models are now cached
                    foreach (var _oNode in m_oPanelHost.TopLevelNodes)
                    {
                        ReloadChildNodes(_oNode);
                    }
                }
            });
        }

        /// <summary>
        /// Used on a hard refresh (all new models) that reloads all contents of each node
        /// </summary>
        /// <param name="pParentNode"></param>
        private void ReloadChildNodes(IPropertiesSectionNode pParentNode)
        {
            // Walks the node tree: a node whose Child is a PanelNode is reloaded directly and its
            // Children are not visited; otherwise each child is reloaded if it is a panel or
            // walked recursively if it is not.
            var _oPanelNode = pParentNode.Child as PanelNode;
            if (_oPanelNode != null)
            {
                ReloadPanel(_oPanelNode);
            }
            else
            {
                if (pParentNode.Children != null)
                {
                    foreach (var _oNode in pParentNode.Children)
                    {
                        _oPanelNode = _oNode as PanelNode;
                        if (_oPanelNode != null)
                        {
                            ReloadPanel(_oPanelNode);
                        }
                        else
                        {
                            ReloadChildNodes(_oNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passed into reload child nodes that does the actually reload to panels
        /// </summary>
        /// <param name="pPanelNode"></param>
        private void ReloadPanel(PanelNode pPanelNode)
        {
            // Finds the builder by model type through the host; if none is found, or the node has
            // no view model, nothing is reloaded.
            var _oPanelBuilder = m_oPanelHost.GetPanelBuilder(pPanelNode.Model.GetType());
            if (_oPanelBuilder != null && pPanelNode.ViewModel != null)
            {
                pPanelNode.ViewModel.Load();
                _oPanelBuilder.Reload();
            }
        }

        /// <summary>
        /// Refresh the display.
        /// </summary>
        public void RefreshDisplay()
        {
            //"check for down, if so return
            if (Mirilix.Framework.Redline.Core != null)
            {
                var _oDocumentContext = PlatformCommon.AApplicationBase.Core.ActiveDocumentContext;

                //"do not refresh values if we are currently adding an annotation
                if (AApplicationMac.Core.InputManager.CurrentInteraction is IAddAnnotation)
                {
                    Refresh(Mirilix.Framework.Redline.Core.TempAnnotations);
                    return;
                }

                if (AApplicationMac.Core.InputManager.CurrentInteraction.SupportsTempAnnotations)
                {
                    if (Mirilix.Framework.Redline.Core.TempAnnotations.Count > 0)
                    {
                        Refresh(Mirilix.Framework.Redline.Core.TempAnnotations);
                        return;
                    }
                }

                if (_oDocumentContext != null)
                {
                    // Uses the list overload, so the document context itself is not compared on
                    // this path.
                    Refresh(_oDocumentContext.ActiveAnnotations);
                    return;
                }

                Refresh(Mirilix.Framework.Redline.Core.TempAnnotations);
            }
        }
    }
}
