/*
 * Lets the user pick a folder through a directory-only open panel, and makes that folder the stamp
 * folder.
 */
using Mirilix.Apple.Resources;
using Mirilix.PDF.Framework.User;
using MacUIControls;
using PlatformCommon;
using PlatformCommon.Stamp;
using System;

namespace Mac.Common.User
{
    public class ChangeStampFolderFeature : Feature
    {
        public ChangeStampFolderFeature() : base("ImportStamp", string.Empty, Resources.StrChangeStampFolder) { }

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            IBBOpenPanel xOpenPanel = BBOpenPanel.OpenPanel;
            xOpenPanel.CanChooseFiles = false;
            xOpenPanel.CanChooseDirectories = true;
            nint xResult = xOpenPanel.RunModal();
            // A RunModal result of 1 means the user confirmed; cancelling, or a missing URL,
            // leaves the stamp folder unchanged.
            if (xResult == 1 && xOpenPanel.Url != null)
            {
                StampUtil.SetStampFolder(xOpenPanel.Url.Path);
            }
        }
    }
}
