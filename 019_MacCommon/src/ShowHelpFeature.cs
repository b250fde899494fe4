using System;
using SystemConfiguration;

using AppKit;
using Foundation;

using Mirilix.Core.Localization.Properties;
using Mac.Common.User;
using Mirilix.PDF.Framework.User;

namespace Mac.Common
{
	/// <summary>
	/// Shows help by calling a web address or setting default help files
	/// </summary>
	public class ShowHelpFeature : Feature
	{
		#region Private fields
		NetworkReachability _helpReachability;
		#endregion

		#region CTor
		public ShowHelpFeature() : base("ShowHelp", string.Empty, Mirilix.Apple.Resources.Resources.StrFeatureHelp)
		{

		}
		#endregion

		public override bool Enabled
		{
			get
			{
				return true;
			}
		}

		protected override void FeatureHandler(object sender, EventArgs e)
		{
			// Online help when the host reports reachable, otherwise the help bundled with the
			// app.
			if (IsHelpWebResourceReachable())
			{
				Common.Application.AApplicationMac.Core.LaunchURL(Resources.StrRevuHelpWebResourceMac);
			}
			else
			{
				var path = NSBundle.MainBundle.PathForResource("MacHelp", "help");
				NSWorkspace.SharedWorkspace.OpenUrl(NSUrl.FromFilename(path + "/Default.htm"));
			}
		}

		/// <summary>
		/// Determines whether the help web resource url is reachable
		/// </summary>
		/// <returns><c>true</c>, if help web resource url is reachable, <c>false</c> otherwise.</returns>
		bool IsHelpWebResourceReachable()
		{
			// lazy load the host reachability
			if (_helpReachability == null)
			{
				_helpReachability = new NetworkReachability(Resources.StrRevuHelpWebResourceMac);
			}

			NetworkReachabilityFlags flags;
			_helpReachability.GetFlags(out flags);
			// Only the Reachable bit is checked, so a link that needs a connection set up first
			// still counts as reachable.
			return (flags & NetworkReachabilityFlags.Reachable) == NetworkReachabilityFlags.Reachable;
		}
	}
}
