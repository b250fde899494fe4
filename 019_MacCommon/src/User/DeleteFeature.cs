/*
 * A delete feature that asks the clipboard manager to delete the current item. Its enabled state
 * always comes from the active annotation state's CanDelete, whatever value is assigned.
 */
using System;
using Mirilix.Apple.Resources;
using Mirilix.MacCommon.Properties;

namespace Mac.Common.User
{
	public class DeleteFeature: Feature
	{
		public DeleteFeature(): base("Delete", ResourcesMac.EditDelete, Resources.StrFeatureDelete)
		{
			Handler = Delete;
		}

		private void Delete(object sender, EventArgs e)
		{
			Application.AApplicationMac.Core.ClipboardManager.DeleteItem();
		}

		public override bool Enabled
		{
			get
			{
				return Application.AApplicationMac.Core.ActiveAnnotationsStateProvider.CanDelete;
			}
			set
			{
				base.Enabled = value;
			}
		}
	}
}
