/*
 * Menu feature that switches input to the AddLeader interaction. It is visible only when the
 * active annotation state reports a callout, and enabled only when that callout is also unlocked
 * and commenting is allowed.
 */
using PlatformCommon;
using Mirilix.MacCommon.Properties;
using Mirilix.Apple.Resources;
using Mirilix.Core.Registration;
using Mac.Common.Application;
using Mirilix.PDF.Framework.User;

namespace Mac.Common.User
{
	public class AddLeaderFeature : Feature
	{
	    public AddLeaderFeature() : base("Add.Leader", ResourcesMac.LeaderAdd, Resources.StrAddLeader) { }

        protected override void FeatureHandler(object sender, System.EventArgs e)
        {
            // Adds nothing directly: it only switches the current interaction by name.
            AApplicationMac.Core.InputManager.SetCurrentInteraction("AddLeader");            
        }

        public override bool Enabled
        {
            get
            {
                bool bIsCallout = AApplicationMac.Core.ActiveAnnotationsStateProvider.IsCallout;
                bool bIsLocked = AApplicationMac.Core.ActiveAnnotationsStateProvider.IsLocked;
                bool bCanComment = AApplicationMac.Core.ActiveAnnotationsStateProvider.CanComment;

                return bIsCallout && !bIsLocked && bCanComment;
            }
        }

	    public override bool Visible
	    {
	        get
	        {
                return AApplicationMac.Core.ActiveAnnotationsStateProvider.IsCallout;
	        }
	    }
	}
}
