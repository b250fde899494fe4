using System.Collections.Generic;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application;
using Mirilix.Core.Application.API.Studio.Models;
using Foundation;
using MacUIControls;

namespace Mac.Common
{
	/// <summary>
	/// Control that shows the session name, id, and copy invitation button.
	/// </summary>
	public class SessionInfoControl : NSView
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="pModel">The model to show info for.</param>
		/// <param name="pCopyCommand">The command to execute when the Copy Invitation button is pressed.</param>
		public SessionInfoControl(IStudioItemModel pModel, System.Windows.Input.ICommand pCopyCommand)
		{
			TranslatesAutoresizingMaskIntoConstraints = false;
			// Anything other than a SessionModel is labelled as a project.
			var isSession = pModel is SessionModel;
			var titleTxt = isSession ? Resources.StrSessionNameColon : Resources.StrProjectNameColon;
			var titleID = isSession ? Resources.StrSessionIDColon : Resources.StrProjectIdColon;

			////Title labels
			SessionName = new BBLabel(titleTxt);
			SessionName.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview(SessionName);
			SessionNameValue = new BBLabel(pModel.Name);
			SessionNameValue.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview(SessionNameValue);
			SessionID = new BBLabel(titleID);
			SessionID.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview(SessionID);
			// The ID goes into a plain label; the Copy Invitation command handles the copying.
			SessionIDValue = new BBLabel(pModel.ID);
			SessionIDValue.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview(SessionIDValue);

			////Copy invitation button.
			CopyInvitationButton = new NSButton() { BezelStyle = NSBezelStyle.Rounded };
			CopyInvitationButton.TranslatesAutoresizingMaskIntoConstraints = false;
			// The command runs with a null parameter, and CanExecute is never checked, so the
			// button is always enabled.
			CopyInvitationButton.Activated += (sender, e) => { pCopyCommand.Execute(null); };
			CopyInvitationButton.Title = Resources.StrCopyInvitation;
			AddSubview(CopyInvitationButton);

			////Gets the layout constraints.
			var labels = new List<string> { titleTxt, titleID };
			// Both title labels get the same width, so the name and ID values line up.
			var width = TextRenderingUtilities.MeasureMaximumTextWidth(labels, false);
			const int SPACER = 8;

			var dict = NSMutableDictionary.FromObjectsAndKeys(new NSView[] { SessionName, SessionID,
				CopyInvitationButton, SessionNameValue, SessionIDValue },
				new NSString[] { new NSString("SessionName"), new NSString("SessionID"), new NSString("Button"),
					new NSString("NameValue"), new NSString("IDValue") });
			var constraints = NSLayoutConstraint.FromVisualFormat("V:|[SessionName]-10-[SessionID]", 0, null, dict);
			AddConstraints(constraints);
			constraints = NSLayoutConstraint.FromVisualFormat("V:|[NameValue]-10-[IDValue]", 0, null, dict);
			AddConstraints(constraints);
			// The name value is at least 100 wide, with at least 10 points before the button,
			// which sits on the trailing edge; labels start 2 points in and have SPACER (8) before
			// their value.
			constraints = NSLayoutConstraint.FromVisualFormat(
				string.Format("|-2-[SessionName(=={0})]-{1}-[NameValue(>=100)]->=10-[Button]|", width, SPACER),
				0, null, dict);
			AddConstraints(constraints);
			constraints = NSLayoutConstraint.FromVisualFormat(
				string.Format("|-2-[SessionID(=={0})]-{1}-[IDValue]", width, SPACER),
				0, null, dict);
			AddConstraints(constraints);
			// The button is centred vertically across both rows, not lined up with either one.
			var center = NSLayoutConstraint.Create(CopyInvitationButton, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal,
				this, NSLayoutAttribute.CenterY, 1, 0);
			AddConstraint(center);
		}

		/// <summary>
		/// Session Name label.
		/// </summary>
		public BBLabel SessionName { get; private set; }

		/// <summary>
		/// Session ID label.
		/// </summary>
		public BBLabel SessionID { get; private set; }

		/// <summary>
		/// Session Name Value label.
		/// </summary>
		public BBLabel SessionNameValue { get; private set; }

		/// <summary>
		/// Session ID Value label.
		/// </summary>
		public BBLabel SessionIDValue { get; private set; }

		/// <summary>
		/// The Copy Invitation button.
		/// </summary>
		public NSButton CopyInvitationButton { get; private set; }
	}
}
