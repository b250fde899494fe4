/*
 * A copy feature that asks the clipboard manager to copy the current item. Its enabled state comes
 * only from the active annotation state's CanCopy, so assigning Enabled does not change the
 * getter's result.
 */
using System;
using Mirilix.Apple.Resources;
using Mirilix.MacCommon.Properties;

namespace Mac.Common.User
{
	public class CopyFeature: Feature
	{
		public CopyFeature(): base("Edit.Copy", ResourcesMac.Copy, Resources.StrFeatureCopy)
		{
			Handler = Copy;
		}

		private void Copy(object sender, EventArgs e)
		{
			Application.AApplicationMac.Core.ClipboardManager.CopyItem();
		}

		public override bool Enabled
		{
			get
			{
				return Application.AApplicationMac.Core.ActiveAnnotationsStateProvider.CanCopy;
			}
			set
			{
				base.Enabled = value;
			}
		}
	}
}
