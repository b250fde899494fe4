/*
 * File menu feature that rebuilds sequences in the active document using the active tool chest
 * item's sequence. It is visible whenever that item has a sequence. It is enabled only when the
 * active document's catalog also holds a sequence with that item's ID. The handler does nothing if
 * the item or its sequence is missing.
 */
using System;
using Mirilix.Core.Localization.Properties;
using Mirilix.PDF.Framework.User;
using Mirilix.Types.Core.Enums;
using Mac.Common.Application;
using Mac.Common.User;

namespace Mac.Common
{
    public class RebuildSequenceFeature : Feature
    {
        public RebuildSequenceFeature() : base("RebuildSequence", string.Empty, Resources.StrRebuildSequencesInDocument, null, FeatureToolbarType.None, FeatureGroups.File) 
        { }

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            var activeToolChestItem = AApplicationMac.Core.ToolChest.ActiveItem;

            if (activeToolChestItem?.Sequence == null)
            {
                return;
            }

            activeToolChestItem.Sequence.RebuildSequencesInDocument(AApplicationMac.Core.ActiveDocumentContext);
        }

        public override bool Visible
        {
            get
            {
                // Visibility and enablement are recomputed on every read. Values passed to the
                // setters reach the base but never come back from these getters.
                var activeToolChestItem = AApplicationMac.Core.ToolChest.ActiveItem;
                return activeToolChestItem != null && activeToolChestItem.Sequence != null;
            }

            set => base.Visible = value;
        }

        public override bool Enabled
        {
            get => ActiveDocumentHasSequence();
            set => base.Enabled = value;
        }

        /// <summary>
        /// Returns true if the active document has a BSI sequence AND the current tool chest item is a sequence tool chest
        /// </summary>
        private bool ActiveDocumentHasSequence()
        {
            var activeToolChestItem = AApplicationMac.Core.ToolChest.ActiveItem;

            if (activeToolChestItem?.Sequence != null)
            {
                var activeDocumentContext = AApplicationMac.Core.ActiveDocumentContext;

                if (activeDocumentContext != null)
                {
                    var sequences = activeDocumentContext.Document.DocCatalog.BSISequences;

                    if (sequences != null)
                    {
                        // Looks up the tool chest item's sequence ID in the document's sequence
                        // collection.
                        return sequences.ContainsSequences(activeToolChestItem.Sequence.ID);
                    }
                }
            }
            return false;
        }
    }
}
