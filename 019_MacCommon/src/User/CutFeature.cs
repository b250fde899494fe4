/*
 * A cut feature that asks the clipboard manager to cut the current item. It is enabled only while
 * the active annotation state reports CanCut, and the getter ignores assigned values.
 */
using System;
using Mirilix.Apple.Resources;
using Mirilix.MacCommon.Properties;

namespace Mac.Common.User
{
	public class CutFeature: Feature
	{
		public CutFeature(): base("Edit.Cut", ResourcesMac.Cut, Resources.StrFeatureCut)
		{
			Handler = Cut;
		}

		private void Cut(object sender, EventArgs e)
		{
			Application.AApplicationMac.Core.ClipboardManager.CutItem();
		}

		public override bool Enabled
		{
			get
			{
				return Application.AApplicationMac.Core.ActiveAnnotationsStateProvider.CanCut;
			}
			set
			{
				base.Enabled = value;
			}
		}
	}
}
