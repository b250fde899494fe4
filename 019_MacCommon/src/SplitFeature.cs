/*
 * Command that splits the active document view in the orientation fixed at construction. It is
 * enabled only while fewer than 16 view managers exist and a document is active.
 */
using System;
using Mac.Common.User;
using Mac.Common.Application;
using Mirilix.MacCommon.Properties;
using Apple = Mirilix.Apple.Resources;

namespace Mac.Common
{
	public class SplitFeature : Feature
	{
		SplitOrientation _orientation;
		public SplitFeature(string pKey, string pImagePath, string pTitle, SplitOrientation pOrientation) : base(pKey, pImagePath, pTitle)
		{
			_orientation = pOrientation;
		}

		protected override void FeatureHandler(object sender, EventArgs e)
		{
			// Handlers given other event args get NoDuplicates false; only SplitFeatureEventArgs
			// can turn it on.
			var arg = e as SplitFeatureEventArgs;
			AApplicationMac.Core.DocumentViewManager.SplitView(_orientation, arg == null ? false : arg.NoDuplicates);
		}

		public override bool Enabled
		{
			get
			{
				return AApplicationMac.Core.DocumentViewManager.ViewManagerCount < 16 && AApplicationMac.Core.ActiveDocumentContext != null;
			}
		}
	}

	public class SplitFeatureEventArgs : EventArgs
	{
		public SplitFeatureEventArgs(bool pNoDuplicates)
		{
			NoDuplicates = pNoDuplicates;
		}

		public bool NoDuplicates { get; private set; }

	}



}
