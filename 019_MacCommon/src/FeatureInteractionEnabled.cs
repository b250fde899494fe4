/*
 * Provides a feature interaction with no toolbar placement whose Enabled state is recomputed on
 * each query by calling the supplied delegate.
 */
using System;
using Mirilix.PDF.Framework;
using Mirilix.PDF.Framework.User;

namespace Mac.Common
{
	public class FeatureInteractionEnabled : FeatureInteraction
	{
		Func<bool> _enabledAction;
		
		public FeatureInteractionEnabled(string pKey, string pImagePath, string pDisplayString, EventHandler pHandler, string pInteractionKey, Func<bool> pEnabledAction) : base(pKey, pImagePath, pDisplayString, pHandler, pInteractionKey, FeatureToolbarType.None)
		{
			_enabledAction = pEnabledAction;
		}

		public override bool Enabled
		{
			get 
			{
			    // Invoked on every read, so the delegate must be non-null and cheap enough to call
			    // repeatedly.
			    return _enabledAction ();
			}
		}
	}
}
