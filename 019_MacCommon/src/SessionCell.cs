/*
 * Outline row for one studio session, reusing the image-and-two-labels cell: the labels show the
 * session's name and ID, and the icon reflects whether the session is archived and how close it is
 * to expiring.
 */
using MacUIControls;
using Mirilix.Apple.Resources;
using Foundation;
using AppKit;
using Mirilix.Core.Application.ViewModels.Studio;
using System.Drawing;
using CoreGraphics;
using Mac.Common.User;
using SelleTro.Framework;
using ValviDor.ViewModel.Core;
using ElriLio.UIControls;
using Mirilix.MacCommon.Properties;


namespace Mac.Common
{
    public class SessionCell : ImageLabelCell
    {
        /// <summary>
        /// The base cell is built empty, then filled in after Session is set, because
        /// GetSessionImage reads Session.
        /// </summary>
        public SessionCell(Mirilix.Studio.Client.SDK.Sessions.StudioSessionInfo pSessionInfo)
			: base()
        {
            Session = pSessionInfo;

            ImageView.Image = GetSessionImage();
            NameView.StringValue = pSessionInfo.Name;
            // The ID label shows the Value of the session's Id.
            IDView.StringValue = pSessionInfo.Id.Value;
        }

        #region Properties

        public Mirilix.Studio.Client.SDK.Sessions.StudioSessionInfo Session
        {
            get;
            private set;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A session that is not archived gets the standard sessions icon. An archived one is
        /// coloured by its warning: Expired blue, Notice orange, Warning red. Any other warning
        /// value returns null, so the cell shows no image.
        /// </summary>
        private NSImage GetSessionImage()
        {
            NSImage image = null;
            if (Session.Archived)
            {
                switch (Session.Warning)
                {
                    case Mirilix.Studio.Client.SDK.Sessions.StudioSessionInfo.ExpirationWarning.Expired:
                        image = ImageUtilities.GetImage(ResourcesMac.SessionBlue);
                        break;
                    case Mirilix.Studio.Client.SDK.Sessions.StudioSessionInfo.ExpirationWarning.Notice:
                        image = ImageUtilities.GetImage(ResourcesMac.SessionOrange);
                        break;
                    case Mirilix.Studio.Client.SDK.Sessions.StudioSessionInfo.ExpirationWarning.Warning:
                        image = ImageUtilities.GetImage(ResourcesMac.SessionRed);
                        break;
                }
            }
            else
            {
                image = ImageUtilities.GetImage(ResourcesMac.SessionsIcon);
            }

            return image;
        }

		#endregion

	}
}
