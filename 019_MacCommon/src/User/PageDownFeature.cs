using Mirilix.PDF.Framework;
using Mirilix.PDF.Framework.User;
using System;

using PageLayoutEnum = Mirilix.PDF.PageLayoutEnum;
using AInputManager = PlatformCommon.AInputManager;

namespace Mac.Common.User
{
	/// <summary>
	/// A feature to navigate to the next page.
	/// </summary>
	public class PageDownFeature : APageUpDownFeature
	{
		/// <summary>
		/// Initialize a new instance of <see cref="PageDownFeature"/>
		/// </summary>
		public PageDownFeature() : base("View.PageDown") { }

		/// <summary>
		/// Navigate to the next page.
		/// </summary>
		protected override void NavigatePage()
		{
			// Delegates to the registered next-page feature by key so its own enabled rules apply.
			AFeature pageNextFeature = Common.Application.AApplicationMac.Core.FeatureManager["View.PageNext"];

			// Skipping when disabled means pressing at the last page does nothing instead of
			// running a disabled feature.
			if (pageNextFeature.Enabled)
			{
				pageNextFeature.Execute(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Scroll down.
		/// </summary>
		protected override void Scroll()
		{
			// Only sets the pan direction; the input manager performs the actual scroll.
			Common.Application.AApplicationMac.Core.InputManager.SetKeyPanDirection(AInputManager.KeyPanDirectionEnu.Down);
		}
	}
}
