/*
 * Supplies the Mac side of choosing a file to attach. Init shows a modal open panel and writes the
 * chosen path into the interaction's Filename, and Reset clears it. The interaction is held
 * through a WeakReference, so this policy does not keep it alive.
 */
using System;
using PlatformCommon;
using MacUIControls;
using SelleTro.Framework;

namespace Mac.Common
{
    public class AddFileAttachmentPolicyMac : IAddFileAttachmentPolicy
    {
        #region Private Variables
        private WeakReference<AddFileAttachment> m_oInteraction;
        #endregion

        #region Constructors
        public AddFileAttachmentPolicyMac(AddFileAttachment pInteraction)
        {
            m_oInteraction = new WeakReference<AddFileAttachment>(pInteraction);
        }
        #endregion

        #region Public Methods
        public void Init()
        {
            IBBOpenPanel panel = BBOpenPanel.OpenPanel;

            panel.RunModal();

            // When the panel has no URL, Filename is set to null instead of keeping an earlier
            // path.
            Interaction.Filename = panel.Url != null ? panel.Url.Path : null;
        }

        public void Reset()
        {
            Interaction.Filename = null;
        }
        #endregion

        #region Public Properties
        public AddFileAttachment Interaction
        {
            get
            {
                return m_oInteraction.GetTarget();
            }
        }
        #endregion
    }
}
