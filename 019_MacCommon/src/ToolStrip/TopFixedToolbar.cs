/*
 * A 32-point tool strip with cut, copy, paste and delete buttons and undo and redo split buttons.
 * Button states are refreshed at construction and, once the application has initialized, whenever
 * the annotation state or the display refreshes. Before a split button opens, its menu is rebuilt
 * from the active document's undo or redo items. Choosing an entry applies that item and refreshes
 * the display, which in turn refreshes this toolbar.
 */
using System.Collections.Generic;
using AppKit;
using static Mirilix.Framework.Redline;
using Mirilix.Core.Framework.DocumentView;
using Foundation;
using CoreGraphics;
using Mac.Common.Application;
using Mac.Common.Util;
using PlatformCommon;
using PlatformCommon.Support.Undo;

namespace Mac.Common.ToolStrip
{
    public class TopFixedToolbar : ToolStripView
    {
        //"members
        private ToolStripSplitButton m_oUndo;
        private ToolStripSplitButton m_oRedo;
        private ToolStripButton m_oCut;
        private ToolStripButton m_oCopy;
        private ToolStripButton m_oPaste;
        private ToolStripButton m_oDelete;
      
        //"constructors

        /// <summary>
        /// CTor.
        /// </summary>
        public TopFixedToolbar() : base(32)
        {
            this.m_oCut = this.Add("Edit.Cut", false);
            this.m_oCopy = this.Add("Edit.Copy", false);
            this.m_oPaste = this.Add("Edit.Paste", false);
            this.m_oDelete = this.Add("Delete", false);
            this.m_oUndo = this.AddSplitButton("Edit.Undo");
            this.m_oRedo = this.AddSplitButton("Edit.Redo");
            this.m_oUndo.OnBeforeDropDown += this.HandleOnBeforeUndoDropDown;
            this.m_oRedo.OnBeforeDropDown += this.HandleOnBeforeRedoDropDown;
            // The state-provider and display events are hooked only when initialization fires, not
            // in the constructor.
            AApplicationBase.OnApplicationInitialize += this.HandleOnApplicationInitialize;
            this.Refresh();
        }


        //"handlers

        /// <summary>
        /// Handles application initialization.
        /// </summary>
        private void HandleOnApplicationInitialize()
        {
            AApplicationMac.Core.ActiveAnnotationsStateProvider.OnStateRefresh += this.HandleOnStateRefresh;
            AApplicationMac.Core.OnRefreshDisplay += this.HandleOnRefreshDisplay;
        }

        /// <summary>
        /// Handle to on refresh display.
        /// </summary>
        private void HandleOnRefreshDisplay()
        {
            this.Refresh();
        }

        /// <summary>
        /// Handles a state refresh.
        /// </summary>
        private void HandleOnStateRefresh()
        {
            this.Refresh();
        }


        private void HandleOnBeforeUndoDropDown(object sender, System.EventArgs e)
        {
            // Passes the undo-list getter as a delegate, so one routine serves both buttons.
            BeforeUndoRedoDropDown(AApplicationMac.Core.Undo.GetUndoItems, this.m_oUndo);
        }

        private void HandleOnBeforeRedoDropDown(object sender, System.EventArgs e)
        {
            BeforeUndoRedoDropDown(AApplicationMac.Core.Undo.GetRedoItems, this.m_oRedo);
        }

        /// <summary>
        /// On before redo/undo drop down handler
        /// </summary>
        /// <param name="pGetItems">Gives the undo or redo items of the active document.</param>
        /// <param name="pButton"></param>
        private void BeforeUndoRedoDropDown(System.Func<Mirilix.PDF.Document, List<UndoItem>> pGetItems, ToolStripButtonDropDown pButton)
        {
            // The menu is cleared on every opening, so entries from earlier openings do not
            // accumulate.
            pButton.RemoveAllItems();
            // With no active document the menu stays empty.
            if (AApplicationMac.Core.ActiveDocumentContext != null)
            {
                foreach (UndoItem item in pGetItems(AApplicationMac.Core.ActiveDocumentContext.Document))
                {
                    // Each entry is labelled with its transaction text; the closure captures that
                    // entry's own UndoItem.
                    pButton.AddMenuItem(item.DocumentTransaction.Text, string.Empty, (obj, evt) =>
                    {
                        // The document is read again when the entry is clicked, not taken from
                        // when the menu was built.
                        AApplicationMac.Core.Undo.UndoRedoItemHandler(item,
                            AApplicationMac.Core.ActiveDocumentContext.Document);
                        // Refreshing the display also raises OnRefreshDisplay, which this toolbar
                        // handles by refreshing its own buttons.
                        AApplicationMac.Core.RefreshDisplay();
                    }, false);
                }
            }
        }

        /// <summary>
        /// DrawRect
        /// </summary>
        /// <param name="dirtyRect"></param>
        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);
            var _oContext = NSGraphicsContext.CurrentContext.GraphicsPort;
            _oContext.SetShouldAntialias(true);
            _oContext.SetFillColor(CommonUtilities.GetCGColor(Constants.DARK_GREY));
            // Fills only the dirty rectangle with dark grey after the base drawing, covering
            // whatever the base painted there.
            _oContext.FillRect(dirtyRect);
            _oContext.SetShouldAntialias(true);
        }
    }
}
