/*
 * Mac form of the image-adding interaction for camera images. The constructor creates its policy,
 * and Init clears the item lists and mouse state before the policy opens the camera viewer.
 */
using PlatformCommon;

using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mac.Common.Application;
using Mirilix.PDF.Util;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.UI;
using Mirilix.Core.Application;
using Mirilix.MacCommon.Properties;
using CoreGraphics;

namespace Mac.Common
{
    public class AddCameraImageMac : AddBBImage
    {
        public AddCameraImageMac (string pKey) :
            base(pKey)
        {
            m_oPolicy = new AddCameraImagePolicyMac(this);
        }

        public override void Init()
        {
            m_oItems.Clear();
            m_oCachedItems.Clear();
            m_bMouseDown = false;

            // Runs after the reset so that an image arriving from the viewer starts from empty
            // item lists.
            m_oPolicy.Init();
        }

        protected override IAddBBImagePolicy PlatformPolicy
        {
            get { return m_oPolicy; }
        }
    }
}
