using System;
using Mirilix.MacCommon.Properties;
using Mac.Common.Application;
using PlatformCommon;
using Mirilix.Apple.Resources;

namespace Mac.Common.User
{
    /// <summary>
    /// API-maintained paste handlers. Should only be used for API paste operations.
    /// </summary>
    public abstract class APasteFeature : Feature
    {
        /// <summary>
        /// The passed handler goes to the base first and is then replaced by Paste, so every
        /// subclass pastes through its own override whatever it passes.
        /// </summary>
        public APasteFeature(string pKey, string pImage, string pDisplayText, EventHandler pHandler)
            :   base(pKey, pImage, pDisplayText, pHandler, Mirilix.PDF.Framework.User.FeatureToolbarType.None)
        {
            Handler = Paste;
        }

        protected abstract void Paste(Object sender, System.EventArgs e);

        /// <summary>
        /// Disabled when no clipboard manager exists yet, so Paste never runs against a null
        /// manager through the menu.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                if(AApplicationMac.Core.ClipboardManager == null)
                    return false;

                return AApplicationMac.Core.ClipboardManager.CanPasteItem();
            }
            set
            {
                base.Enabled = value;
            }
        }
    }

    /// <summary>
    /// API-maintained paste handlers. Should only be used for API paste operations.
    /// </summary>
    public class PasteFeature : APasteFeature
    {
        public PasteFeature()
            :   base("Edit.Paste", ResourcesMac.EditPaste, Resources.StrFeaturePaste, null)
        {
        }

        /// <summary>
        /// Pastes at the default location; the false flag is passed on to the clipboard manager
        /// unchanged.
        /// </summary>
        protected override void Paste(Object sender, System.EventArgs e)
        {
            AApplicationMac.Core.ClipboardManager.PasteItem(PasteModeEnum.Default, false);
        }
    }

    /// <summary>
    /// API-maintained paste handlers. Should only be used for API paste operations.
    /// </summary>
    public class PasteInPlaceFeature : APasteFeature
    {
        public PasteInPlaceFeature()
            :   base("Edit.PasteInPlace", ResourcesMac.EditPasteInPlace, Resources.StrFeaturePasteInPlace, null)
        {
        }

        /// <summary>
        /// Same as Paste but with PasteInPlace mode, which keeps the item at its copied position.
        /// </summary>
        protected override void Paste(Object sender, System.EventArgs e)
        {
            AApplicationMac.Core.ClipboardManager.PasteItem(PasteModeEnum.InPlace, false);
        }
    }
}
