using Mirilix.PDF.Framework.User;
using PageLayoutEnum = Mirilix.PDF.PageLayoutEnum;

namespace Mac.Common.User
{
	/// <summary>
	/// An abstract base class for features to navigate up/down by page.
	/// </summary>
	public abstract class APageUpDownFeature : Feature
	{
		#region Constructors

		/// <summary>
		/// Initialize a new instance with the given feature key.
		/// </summary>
		/// <param name="pFeatureKey">The feature key</param>
		protected APageUpDownFeature(string pFeatureKey)
			: base(pFeatureKey, string.Empty, string.Empty)
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Handle <see cref="AFeature.Handler"/>.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void FeatureHandler(object sender, System.EventArgs e)
		{
			// Behaviour depends on layout: thumbnail side panel changes page, continuous scrolls.
			// Any other layout falls through and the key does nothing.
			switch (Common.Application.AApplicationMac.Core.ActiveDocumentContext.PageLayout)
			{
				case PageLayoutEnum.ThumbnailSidePanel:
					{
						NavigatePage();
						break;
					}

				case PageLayoutEnum.Continuous:
					{
						Scroll();
						break;
					}
			}
		}

		/// <summary>
		/// Navigate to a different page.
		/// </summary>
		protected abstract void NavigatePage();

		/// <summary>
		/// Scroll in a specified direction.
		/// </summary>
		protected abstract void Scroll();

		#endregion
	}
}
