/*
 * Shows one session attendee as a row with an icon, a name line, a position line and a follow
 * button whose click runs the view model's follow command for that attendee. The constructor
 * renders the attendee once and then re-renders on every PropertyChanged it raises, until
 * UnhookEvents or Dispose detaches the handler. Each render resolves the attendee's document and
 * page asynchronously, then applies all text and colours in one main-thread block.
 */
using System;
using CoreGraphics;
using AppKit;
using Foundation;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Framework.Util;
using System.Text;
using Mirilix.Studio.Client.SDK.Sessions;
using System.ComponentModel;
using Mirilix.Core.Framework.DocumentView;

namespace Mac.Common
{
    public class AttendeeCell : ImageLabelButtonCell
    {
		public AttendeeCell (StudioSessionAttendee pAttendee, StudioSessionViewModel pViewModel) : base( Mirilix.MacCommon.Properties.ResourcesMac.StudioFollow, Mirilix.Apple.Resources.Resources.Follow )
        {
            ViewModel = pViewModel;
			Attendee = pAttendee;
			pAttendee.PropertyChanged += Attendee_PropertyChanged;

            UpdateAttendee(pAttendee);
            IDView.Alignment = NSTextAlignment.Right;
            // Each label is asked to take half the cell width less 10, e.g. 140 in a 300-wide
            // cell. Priority 1 makes this the weakest rule, so the compression resistance of 900
            // set below lets either label keep its full text instead.
            var idLayoutConstraint = NSLayoutConstraint.Create(IDView, NSLayoutAttribute.Width, NSLayoutRelation.Equal, this, NSLayoutAttribute.Width, 0.5f, -10);
			idLayoutConstraint.Priority = 1f;
            AddConstraint( idLayoutConstraint);

            var nameLayoutConstraint = NSLayoutConstraint.Create(NameView, NSLayoutAttribute.Width, NSLayoutRelation.Equal, this, NSLayoutAttribute.Width, 0.5f, -10);
			nameLayoutConstraint.Priority = 1f;
            AddConstraint( nameLayoutConstraint);
			NameView.SetContentCompressionResistancePriority(900f, NSLayoutConstraintOrientation.Horizontal);
			IDView.SetContentCompressionResistancePriority(900f, NSLayoutConstraintOrientation.Horizontal);
        }

		void Attendee_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			UpdateAttendee(Attendee);
		}

        protected override void Dispose(bool disposing)
        {
            UnhookEvents();
            base.Dispose(disposing);
        }

		public void UnhookEvents()
	    {
			Attendee.PropertyChanged -= Attendee_PropertyChanged;
	    }

        public StudioSessionAttendee Attendee { get; private set; }
		public StudioSessionViewModel ViewModel { get; private set; }

	    /// <summary>
	    /// Position text is "document name, page number" only when the document id is nonzero, the
	    /// document resolves to non-null and a page position exists; otherwise it stays empty. The
	    /// page shown is PageIndex plus one, so index 2 reads as 3.
	    /// </summary>
	    public async void UpdateAttendee(StudioSessionAttendee pAttendee)
        {
            var positionString = new StringBuilder();
			if (pAttendee.Position.documentId != 0) {
				StudioSessionDocument document = await pAttendee.Position.GetDocument();

				if (document != null) {
					if (pAttendee.Position.pagePosition != null) {
						positionString.Append(document.Id.name);
						positionString.Append(", ");
						var PagePosition = new PagePosition(null, pAttendee.Position.pagePosition);
						positionString.Append((PagePosition.PageIndex + 1));
					}
				}
			}

            // A follow target replaces the position with the formatted following text; an offline
            // attendee later overrides both with the offline string.
            var posString = pAttendee.FollowTarget == null ? positionString.ToString() : string.Format( Mirilix.Apple.Resources.Resources.StrFollowingX, pAttendee.FollowTarget.Name);
			// Both the await and the PropertyChanged event may run off the main thread, so every
			// view change is posted through MainThreadInvoker.
			MainThreadInvoker.ExecuteOnMainThread(() => {
		        Attendee = pAttendee;
                ImageView.Image = ImageUtilities.GetImage(Mirilix.MacCommon.Properties.ResourcesMac.FilterAttendeeIcon);
		        NameView.StringValue = pAttendee.Name;
				if (!String.IsNullOrEmpty(pAttendee.StatusMessage)) {
					NameView.StringValue += " - " + pAttendee.StatusMessage;
				}
		        IDView.StringValue = pAttendee.Online ? posString : Mirilix.Apple.Resources.Resources.StrOffline;
		        // The else branch resets white, so an attendee coming back online loses the grey.
		        if (!pAttendee.Online)
		        {
		            NameView.TextColor = NSColor.LightGray;
		            IDView.TextColor = NSColor.LightGray;
		        }
		        else
		        {
		            NameView.TextColor = NSColor.White;
		            IDView.TextColor = NSColor.White;
		        }
			});
        }

        public override string IDWidthConstraint { get { return String.Empty; } }

        protected override void Button_Activated( object sender, EventArgs e )
        {
			ViewModel.FollowAttendeeCommand.Execute( Attendee );
        }

        protected override int IdRightSpacing { get { return 22; } }
    }
}
