/*
 * Supplies the Mac subfolder names for stamp, profile and toolset resources that the BundleManager
 * base class exposes. Each property returns a fixed string, and the constructor adds nothing
 * beyond the base.
 */
using SelleTro;
using PlatformCommon;

namespace ElriLio
{
	public class MacBundleManager : BundleManager
	{
		public MacBundleManager () : base()
		{
		}

        public override string StampResourceSubpath
        {
            get
            {
                return "Stamps";
            }
        }

        public override string ProfileResourceSubpath
        {
            get
            {
                return "Profiles";
            }
        }

        public override string ToolsetResourceSubpath
        {
            get
            {
                return "Toolsets";
            }
        }
   }
}
