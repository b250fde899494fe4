/*
 * Command that unsplits the active view manager through the document view manager; it is enabled
 * only while that manager reports a split.
 */
using System;
using Mac.Common.User;
using Mac.Common.Application;

using Mirilix.MacCommon.Properties;
using Apple = Mirilix.Apple.Resources;

namespace Mac.Common
{
	public class UnsplitFeature : Feature
	{
		public UnsplitFeature() : base("Unsplit", ResourcesMac.Unsplit, Apple.Resources.StrUnsplit)
		{
			
		}

		protected override void FeatureHandler(object sender, EventArgs e)
		{
			AApplicationMac.Core.DocumentViewManager.Unsplit(AApplicationMac.Core.ActiveViewManager);
		}

		public override bool Enabled
		{
			get
			{
				return AApplicationMac.Core.DocumentViewManager.IsSplit;
			}
		}
	}
}
