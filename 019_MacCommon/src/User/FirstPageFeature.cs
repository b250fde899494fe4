using System;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Framework.User;
using Mirilix.Apple.Resources;
using PlatformCommon;
using Mirilix.MacCommon.Properties;
using Mac.Common.Application;
using Mirilix.Framework.Views;

namespace Mac.Common.User
{
	/// <summary>
	/// Handles the action to move to the first page when the user selects the 'First Page' 
	/// menu item.
	/// </summary>
	public class FirstPageFeature : Feature
	{
		/// <summary>
		/// Constructor for the First Page Menu Feature
		/// </summary>
		public FirstPageFeature()
			: base("View.PageFirst", ResourcesMac.NavBegin, Resources.StrFirstPage, null, FeatureToolbarType.None)
		{
			Handler = FirstPage;
		}

		/// <summary>
		/// Event handler assigned to 'FirstPageButton'. It sets the current page to '1'.
		/// </summary>
		private void FirstPage(Object sender, System.EventArgs e)
		{
            var docContext = AApplicationMac.Core.ActiveDocumentContext;
            // Guards against no open document; the menu item may still be invoked while Enabled is
            // being re-evaluated.
            if (docContext != null)
                docContext.FirstPage();
		}

		/// <summary>
		/// ActivePageIndex is zero-based, so the command is disabled when already on page 0 or with
		/// no active document.
		/// </summary>
		public override bool Enabled
		{
			get
			{
                var docContext = AApplicationMac.Core.ActiveDocumentContext;

                if (docContext == null)
					return false;
					
				return (docContext.ActivePageIndex > 0);
			}
			set
			{
				base.Enabled = value;
			}
		}
		
	}
}
