/*
 * Lets the user pick a PNG, JPEG or TIFF file in a modal open panel and queues it as an image item
 * on the linked add-image interaction. Init runs the panel. On confirmation, SetImage loads the
 * file as a drawable image and enqueues it with a lossy flag, and the interaction then refreshes
 * the encoding on its temporary markup. On cancel, the input manager goes back to its default
 * interaction.
 */
using ElriLio.UIControls;
using Mirilix.PDF.Adapter;
using static Mirilix.PDF.Adapter.Adapters;
using Mirilix.PDF.Dependencies;
using SelleTro.Framework;
using MacUIControls;
using System;
using System.IO;
using Mirilix.Apple.PDF;
using Mac.Common.Application;
using PlatformCommon;

namespace Mac.Common
{
    public class AddImagePolicyMac : IAddBBImagePolicy
    {
        /// <summary>
        /// The interaction is held weakly, so this policy does not on its own keep it alive.
        /// </summary>
        private WeakReference<AddBBImage> m_oInteraction;

        public AddImagePolicyMac(AddBBImage pInteraction)
        {
            m_oInteraction = new WeakReference<AddBBImage>(pInteraction);
        }

        public virtual AddBBImage Interaction => m_oInteraction.GetTarget();

        public virtual void Init()
        {
            var lOpenPanel = BBOpenPanel.OpenPanel;
            lOpenPanel.AllowedFileTypes = new[] { "png", "jpg", "jpeg", "tif", "tiff" };
            var lPanelResult = lOpenPanel.RunModal();

            // The path is used only when the panel returns 1 (OK) and also has a URL. Any other
            // result counts as a cancel.
            if (lOpenPanel.Url != null && lPanelResult == (nint)1 /*OK*/)
            {
                SetImage(lOpenPanel.Url.Path);
                Interaction.UpdateImageEncodingOnTempMarkup();
            }
            else
            {
                AApplicationMac.Core.InputManager.SetDefaultInteraction();
            }
        }

        protected void SetImage(string pFilename)
        {
            ADrawImage lDrawImage = null;
            bool lIsLossy = false;

            // A missing file returns before anything is queued, but Init still calls the encoding
            // update afterwards.
            if (!File.Exists(pFilename))
            {
                return;
            }

            string lExtension = Path.GetExtension(pFilename);
            // Only .jpg and .jpeg count as lossy, compared without case: "Scan.JPEG" gives true
            // and "scan.tiff" gives false.
            if ((string.Compare(lExtension, ".jpg", StringComparison.OrdinalIgnoreCase) == 0) ||
                (string.Compare(lExtension, ".jpeg", StringComparison.OrdinalIgnoreCase) == 0))
            {
                lIsLossy = true;
            }
            else
            {
                lIsLossy = false;
            }

            var lImage = new AppKit.NSImage(pFilename);

            IBBImage lBBImage = PlatformAdapter.GraphicsAdapter.FromCGImage(lImage.CGImage);
            IPDFGraphicsFactory lGraphicsFactory = PDFFactory.Worker.CreatePDFGraphicsFactory();

            // If the platform image conversion yields null, the item is still queued, carrying a
            // null draw image.
            if (lBBImage != null)
            {
                lDrawImage = lBBImage.ToADrawImage(lGraphicsFactory);
            }

            Interaction.Items.Enqueue(new AddBBImage.AddBBImageItem(lDrawImage,lIsLossy));
        }

        public void Reset()
        {
        }
    }
}
