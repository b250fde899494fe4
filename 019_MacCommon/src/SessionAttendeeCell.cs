/*
 * Shows one session attendee: an icon, the name plus any status message on the left, and on the
 * right the attendee's position, the person they follow, or an offline text. The hover button runs
 * the follow command for this attendee. Any property change on the attendee triggers
 * UpdateAttendee, which builds the position text asynchronously and then writes the labels on the
 * main thread. UnhookEvents, also called from Dispose, removes the subscription.
 */
using System;
using AppKit;
using Mirilix.Common.Utilities;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Localization;
using Mirilix.Framework.Util;
using Mirilix.MacCommon.Properties;
using Mirilix.Studio.Client.SDK.Sessions;
using CoreGraphics;
using Foundation;

namespace Mac.Common
{
	public class SessionAttendeeCell : ImageDoubleLabelButtonCell
	{
		public StudioSessionAttendee Attendee {get; private set;}
		public StudioSessionViewModel ViewModel { get; private set; }
		
		private readonly ThemedIcon _iconAttendee = new ThemedIcon (ResourcesMac.IconStudioAttendee_Dark, ResourcesMac.IconStudioAttendee_Light);

		#region constructor
		public SessionAttendeeCell (StudioSessionAttendee pAttendee, StudioSessionViewModel pViewModel) : base(ResourcesMac.StudioFollow, CoreLocBind.Strings.StrFollowUser)
		{
			ViewModel = pViewModel;
			Attendee = pAttendee;
			pAttendee.PropertyChanged += OnPropertyChanged;
			UpdateAttendee (pAttendee);

			// Each label is asked to be half the cell width minus 10, so a 300-point cell asks for
			// 140 points each. At priority 1 these are the weakest hints and yield to every other
			// constraint.
			var rightConstraint = NSLayoutConstraint.Create(RightView, NSLayoutAttribute.Width, 
				NSLayoutRelation.Equal, this, NSLayoutAttribute.Width, 0.5f, -10);
			rightConstraint.Priority = 1;
			AddConstraint (rightConstraint);
			
			var leftConstraint = NSLayoutConstraint.Create(LeftView, NSLayoutAttribute.Width, 
				NSLayoutRelation.Equal, this, NSLayoutAttribute.Width, 0.5f, -10);
			leftConstraint.Priority = 1;
			AddConstraint (leftConstraint);
			
			// A compression resistance of 900 far outweighs the priority-1 width hints, so text
			// content wins over the even split.
			LeftView.SetContentCompressionResistancePriority (900, NSLayoutConstraintOrientation.Horizontal);
			RightView.SetContentCompressionResistancePriority (900, NSLayoutConstraintOrientation.Horizontal);
		}

		private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			UpdateAttendee (Attendee);
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			UnhookEvents ();
			base.Dispose(disposing);
		}

		public void UnhookEvents()
		{
			Attendee.PropertyChanged -= OnPropertyChanged;
		}

		/// <summary>
		/// Because the method is async void, the constructor does not wait for it, and the labels
		/// are filled in later on the main thread.
		/// </summary>
		public async void UpdateAttendee (StudioSessionAttendee pAttendee)
		{
			var sb = new System.Text.StringBuilder ();
			// A document id of 0 is treated as no position, which leaves the position text empty.
			if (pAttendee.Position.documentId != 0)
			{
				var document = await pAttendee.Position.GetDocument();
				if (document != null && pAttendee.Position.pagePosition != null) 
				{
					sb.Append (document.Id.name);
					sb.Append (", ");
					var pageModel = new PagePosition (null, pAttendee.Position.pagePosition);
					// PageIndex is shown one-based, so index 2 on a document named "Doc" reads
					// "Doc, 3".
					sb.Append ((pageModel.PageIndex + 1));
				}
			}
		    
			// A follow target takes precedence over the document position.
			string positionString = pAttendee.FollowTarget == null ? sb.ToString () : string.Format (CoreLocBind.Strings.StrFollowingX, pAttendee.FollowTarget.Name);
			
			MainThreadInvoker.ExecuteOnMainThread (() => 
			{
				Attendee = pAttendee;
				ImageView.Image = ImageUtilities.GetImage (_iconAttendee.GetImagePath ());
				LeftView.StringValue = pAttendee.Name;
				if (!string.IsNullOrEmpty (pAttendee.StatusMessage))
				{
					LeftView.StringValue += " - " + pAttendee.StatusMessage;
				}
				// An offline attendee shows the offline text no matter what position was computed.
				RightView.StringValue = pAttendee.Online ? positionString : CoreLocBind.Strings.StrOffline;
			}, false);
		}

		protected override string RightWidth {get { return ""; }}
		protected override string PaddingRight 
		{
			// Leaves 22 points at the right edge, which is where the 18-point hover button is
			// pinned.
			get { return "-22-"; }
		}

		protected override void Button_Activated (object sender, EventArgs e)
		{
			// The attendee read here is the one last stored by UpdateAttendee.
			ViewModel.FollowAttendeeCommand.Execute (Attendee);
		}

		public void OnColorThemeChanged()
		{
			ImageView.Image = ImageUtilities.GetImage (_iconAttendee.GetImagePath ());
		}
	}
}
