/*
 * A toolbar feature bound to an input interaction key. Its selected state comes live from whether
 * the input manager's current interaction has that key, not from the stored flag. It is enabled
 * only while a document context is active. While sticky interaction mode is on and the keyed
 * interaction can be sticky, the selection colour switches to orange.
 */
using Mirilix.Core.Graphics;
using Mirilix.PDF.Framework.User;
using Mac.Common.Application;
using Mac.Common.User;
using PlatformCommon;
using Mirilix.Types.Core.Enums;

namespace Mac.Common
{
    public class FeatureInteraction : Feature
    {
        private string m_sInteractionKey;

        public FeatureInteraction(string pKey, string pImagePath, string pDisplayString, System.EventHandler pHandler, string pInteractionKey, FeatureToolbarType pType = FeatureToolbarType.Tool)
            : base(pKey, pImagePath, pDisplayString, pHandler, pType)
        {
            m_sInteractionKey = pInteractionKey;
        }

        public FeatureInteraction(string pKey, ThemedIcon pIcon, string pDisplayString, System.EventHandler pHandler, string pInteractionKey, FeatureToolbarType pType, FeatureGroups pGroup)
            : base(pKey, pIcon, pDisplayString, pHandler, pType, pGroup)
        {
            m_sInteractionKey = pInteractionKey;
        }

        public override bool Selected
        {
            get
            {
                return m_sInteractionKey == AApplicationMac.Core.InputManager.CurrentInteraction.Key;

            }
            // The value goes to the base class, but the getter above never reads it, so assigning
            // Selected does not change what this property returns.
            set
            {
                base.Selected = value;
            }
        }

        public override BBColor SelectedColor
        {
            get 
            {
                // The lookup can return null for an unknown key; the null check below then falls
                // back to the base colour.
                AInteractionBase nextInteraction = Common.Application.AApplicationMac.Core.InputManager.GetInteraction(m_sInteractionKey);
                if (Common.Application.AApplicationMac.Core.InputManager.StickyInteractionMode && nextInteraction != null && nextInteraction.CanBeSticky)
                {
                    return BBColor.BB_ORANGE;
                }
                else
                {
                    return base.SelectedColor;
                }
            }
        }

        public override bool Enabled { get { return AApplicationMac.Core.ActiveDocumentContext != null; } }
    }
}
