using Mirilix.PDF.Framework;
using Mirilix.PDF.Framework.User;
using System;

using PageLayoutEnum = Mirilix.PDF.PageLayoutEnum;
using AInputManager = PlatformCommon.AInputManager;

namespace Mac.Common.User
{
	/// <summary>
	/// A feature to navigate to the previous page.
	/// </summary>
	public class PageUpFeature : APageUpDownFeature
	{
		/// <summary>
		/// Initialize a new instance of <see cref="PageUpFeature"/>
		/// </summary>
		public PageUpFeature() : base("View.PageUp") { }

		/// <summary>
		/// Navigate to the previous page.
		/// </summary>
		protected override void NavigatePage()
		{
			// Delegates to the registered previous-page feature by key so its own enabled rules
			// apply.
			AFeature pagePreviousFeature = Common.Application.AApplicationMac.Core.FeatureManager["View.PagePrevious"];

			// Skipping when disabled means pressing at the first page does nothing instead of
			// running a disabled feature.
			if (pagePreviousFeature.Enabled)
			{
				pagePreviousFeature.Execute(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Scroll up.
		/// </summary>
		protected override void Scroll()
		{
			// Only sets the pan direction; the input manager performs the actual scroll.
			Common.Application.AApplicationMac.Core.InputManager.SetKeyPanDirection(AInputManager.KeyPanDirectionEnu.Up);
		}
	}
}
