/*
 * Builds a settings panel for a session or project view model. The label texts are chosen first,
 * and the widest rendered label sets a shared label column. Label/field rows are then created,
 * bound to the view model, and stacked with Auto Layout visual-format constraints. Whether
 * ViewModel.Model is a SessionModel picks one of two layouts, and rows that layout does not place
 * are hidden rather than removed. The name field and the expiration row write back to the view
 * model, and the expiration row also listens to PropertyChanged, so Unhook must be called before
 * the view is discarded.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Utilities;


using MacUIControls;

namespace Mac.Common
{
	/// <summary>
	/// Should be consumed by a scroll view
	/// </summary>
	public class GeneralSessionSettingsView : NSView
	{
		#region Members

		/// <summary>
		/// Fixed height for every read-only row; the editable name row uses 20 and the expiration
		/// row 22.
		/// </summary>
		public const int NON_EDITABLE_HEIGHT = 18;

		/// <summary>
		/// Minimum width of the label column. DetermineLabelWidth can only widen it, so labels that
		/// measure narrower still get 80.
		/// </summary>
		private int _labelWidth = 80;

		#endregion

		#region Constructor

		/// <summary>
		/// Order matters: ViewModel must be set before BuildLabelList reads ViewModel.Model, and
		/// the labels must exist before SetupUI measures them.
		/// </summary>
		public GeneralSessionSettingsView (SessionSettingsGeneralViewModel pViewModel)
		{
			ViewModel = pViewModel;
			List<string> labels = BuildLabelList ();
			SetupUI (labels);
		}

		#endregion

		#region Properties

		public SessionSettingsGeneralViewModel ViewModel
		{
			get;
			private set;
		}

		public BBLabelWithTextField SessionNameField
		{
			get;
			private set;
		}

		public BBLabelWithTextField SessionIdField
		{
			get; 
			private set;
		}

		public BBLabelWithTextField TotalUsers
		{
			get;
			private set;
		}

		public BBLabelWithTextField TotalFiles
		{
			get;
			private set;
		}

		public BBLabelWithTextField TotalSpace
		{
			get;
			private set;
		}

		public BBLabelWithTextField TotalFolders
		{
			get;
			private set;
		}

		public BBLabelWithTextField CreationDateField
		{
			get;
			private set;
		}

		public BBLabelWithTextField VersionField
		{
			get;
			private set;
		}

		/// <summary>
		/// Private because outside callers reach it only through Unhook.
		/// </summary>
		private ExpirationDateControl ExpirationControl
		{
			get;
			set;
		}

		public NSButton ManageNotificationsButton
		{
			get;
			private set;
		}

		public NSButton ManageSharedLinksButton
		{
			get;
			private set;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns exactly eight labels, and SetupUI reads them by position: 0 name, 1 id, 2 users,
		/// 3 files, 4 folders, 5 space, 6 created, 7 version. Reordering here mislabels the rows
		/// there.
		/// </summary>
		private List<string> BuildLabelList()
		{
			List<string> labels = new List<string> ();

			// A null Model also fails the type test, so it gets the project labels.
			bool pCurentIsSession = ViewModel.Model is SessionModel;
			string pSessionNameLabel = pCurentIsSession ? Mirilix.Apple.Resources.Resources.StrSessionNameColon : Mirilix.Apple.Resources.Resources.StrProjectNameColon;
			string pSessionIDLabel = pCurentIsSession ? Mirilix.Apple.Resources.Resources.StrSessionIDColon : Mirilix.Apple.Resources.Resources.StrProjectIdColon;

			labels.Add (pSessionNameLabel);
			labels.Add (pSessionIDLabel);
			labels.Add (Mirilix.Apple.Resources.Resources.StrTotalUsersColon);
			labels.Add (Mirilix.Apple.Resources.Resources.StrTotalFilesColon);
			labels.Add (Mirilix.Apple.Resources.Resources.StrTotalFoldersColon);
			labels.Add (Mirilix.Apple.Resources.Resources.StrTotalSpaceColon);
			labels.Add (Mirilix.Apple.Resources.Resources.StrCreatedOnColon);
			labels.Add (Mirilix.Apple.Resources.Resources.VersionLabel);

			return labels;
		}

		/// <summary>
		/// Each row is added, then pinned to this view's width and given a fixed height. Vertical
		/// placement is left to LayoutSessions or LayoutProjects at the end.
		/// </summary>
		private void SetupUI(List<string> pLabelList)
		{
			NativeControlFactory controlFactory = new NativeControlFactory ();

			bool pCurentIsSession = ViewModel.Model is SessionModel;

			// Must run before any row is built, because each row receives _labelWidth in its
			// constructor.
			DetermineLabelWidth (pLabelList);

			SessionNameField = new BBLabelWithTextField(pLabelList[0], controlFactory, _labelWidth, false);
			SessionNameField.Enabled = ViewModel.Model.CanChangeName ();
			SessionNameField.Label.TextColor = NSColor.Black;
			SessionNameField.StringValue = ViewModel.SessionName;
			// Pushes every text change to ViewModel.SessionName, not only a committed edit.
			SessionNameField.TextField.Changed += (object sender, EventArgs e) => 
			{
				ViewModel.SessionName = SessionNameField.StringValue;
			};
			AddSubview(SessionNameField);
			ConstraintUtilities.ApplyEqualWidthConstraint (this, SessionNameField, this);
			ConstraintUtilities.ApplyHeightConstraint (this, SessionNameField, 20);

			SessionIdField = new BBLabelWithTextField(pLabelList[1], controlFactory, _labelWidth, false);
			SessionIdField.Label.TextColor = NSColor.Black;
			SessionIdField.StringValue = ViewModel.SessionID;
			// The read-only values are copied from the view model once here; nothing in this view
			// refreshes them when the view model changes later.
			SessionIdField.Editable = false;
			AddSubview (SessionIdField);
			ConstraintUtilities.ApplyEqualWidthConstraint (this, SessionIdField, this);
			ConstraintUtilities.ApplyHeightConstraint (this, SessionIdField, NON_EDITABLE_HEIGHT);

			TotalUsers = new BBLabelWithTextField(pLabelList[2], controlFactory, _labelWidth, false);
			TotalUsers.Label.TextColor = NSColor.Black;
			TotalUsers.StringValue = ViewModel.TotalUsers.ToString();
			TotalUsers.Editable = false;
			AddSubview(TotalUsers);
			ConstraintUtilities.ApplyEqualWidthConstraint (this, TotalUsers, this);
			ConstraintUtilities.ApplyHeightConstraint (this, TotalUsers, NON_EDITABLE_HEIGHT);

			TotalFiles = new BBLabelWithTextField(pLabelList[3], controlFactory, _labelWidth, false);
			TotalFiles.Label.TextColor = NSColor.Black;
			TotalFiles.StringValue = ViewModel.TotalFiles.ToString();
			TotalFiles.Editable = false;
			AddSubview(TotalFiles);
			ConstraintUtilities.ApplyEqualWidthConstraint (this, TotalFiles, this);
			ConstraintUtilities.ApplyHeightConstraint (this, TotalFiles, NON_EDITABLE_HEIGHT);

			TotalFolders = new BBLabelWithTextField (pLabelList [4], controlFactory, _labelWidth, false);
			TotalFolders.Label.TextColor = NSColor.Black;
			TotalFolders.StringValue = ViewModel.TotalFolders.ToString ();
			TotalFolders.Editable = false;
			AddSubview (TotalFolders);
			ConstraintUtilities.ApplyEqualWidthConstraint (this, TotalFolders, this);
			ConstraintUtilities.ApplyHeightConstraint (this, TotalFolders, NON_EDITABLE_HEIGHT);

			TotalSpace = new BBLabelWithTextField(pLabelList[5], controlFactory, _labelWidth, false);
			TotalSpace.Label.TextColor = NSColor.Black;
			TotalSpace.StringValue = ViewModel.TotalSpace;
			TotalSpace.Editable = false;
			AddSubview(TotalSpace);
			ConstraintUtilities.ApplyEqualWidthConstraint (this, TotalSpace, this);
			ConstraintUtilities.ApplyHeightConstraint (this, TotalSpace, NON_EDITABLE_HEIGHT);

			CreationDateField = new BBLabelWithTextField(pLabelList[6], controlFactory, _labelWidth, false);
			CreationDateField.Label.TextColor = NSColor.Black;
			CreationDateField.StringValue = ViewModel.CreatedDate;
			CreationDateField.Editable = false;
			AddSubview(CreationDateField);
			ConstraintUtilities.ApplyEqualWidthConstraint (this, CreationDateField, this);
			ConstraintUtilities.ApplyHeightConstraint (this, CreationDateField, NON_EDITABLE_HEIGHT);

			VersionField = new BBLabelWithTextField(pLabelList[7], controlFactory, _labelWidth, false);
			VersionField.Label.TextColor = NSColor.Black;
			VersionField.StringValue = ViewModel.Version;
			VersionField.Editable = false;
			AddSubview(VersionField);
			ConstraintUtilities.ApplyEqualWidthConstraint (this, VersionField, this);
			ConstraintUtilities.ApplyHeightConstraint (this, VersionField, NON_EDITABLE_HEIGHT);

			// Receives the same label width so its Expiration label lines up with the rows above.
			ExpirationControl = new ExpirationDateControl (ViewModel, _labelWidth);
			AddSubview (ExpirationControl);
			ConstraintUtilities.ApplyEqualWidthConstraint (this, ExpirationControl, this);
			ConstraintUtilities.ApplyHeightConstraint (this, ExpirationControl, 22);

			ManageNotificationsButton = new ButtonWithCursor(NSCursor.PointingHandCursor);
			ManageNotificationsButton.Activated += (object sender, EventArgs e) => {
				ViewModel.ManageNotificationsCommand.Execute(null);
			};
			// This blue foreground attribute set is reused for both link-style buttons.
			NSDictionary attributesDictionary = NSDictionary.FromObjectsAndKeys(new object[]{NSColor.Blue}, new object[]{NSStringAttributeKey.ForegroundColor});
			NSStringAttributes attributes = new NSStringAttributes(attributesDictionary);
			NSAttributedString attributedTitle = new NSAttributedString(Mirilix.Apple.Resources.Resources.StrManageNotifications, attributes);
			ManageNotificationsButton.AttributedTitle = attributedTitle;
			ManageNotificationsButton.Bordered = false;
			ManageNotificationsButton.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview (ManageNotificationsButton);
			// The horizontal offset comes from the label column width plus 10, tying the button to
			// the field column; its vertical place comes from the layout method.
			ConstraintUtilities.SetPositionToLeftOfReference (this, this, ManageNotificationsButton, -_labelWidth - 10);

			// This button gets no constraint here; only LayoutProjects positions it, and the
			// session layout hides it.
			ManageSharedLinksButton = new ButtonWithCursor (NSCursor.PointingHandCursor);
			ManageSharedLinksButton.Activated += (s, e) => 
			{
				ViewModel.ManageSharedLinksCommand.Execute(null);
			};
			attributedTitle = new NSAttributedString (
				Mirilix.Apple.Resources.Resources.StrManageSharedLinks, attributes);
			ManageSharedLinksButton.AttributedTitle = attributedTitle;
			ManageSharedLinksButton.Bordered = false;
			ManageSharedLinksButton.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview (ManageSharedLinksButton);

			// The keys are the names used in the visual format strings and must match them
			// exactly, including the singular "TotalFolder" and "ManageSharedLink".
			var views = NSMutableDictionary.FromObjectsAndKeys (new NSObject [] {
				SessionNameField,
				SessionIdField,
				TotalUsers,
				TotalFiles,
				TotalSpace,
				CreationDateField,
				VersionField,
				ExpirationControl,
				ManageNotificationsButton,
				TotalFolders,
				ManageSharedLinksButton
			},
				new NSObject [] {
					new NSString ("SessionName"),
					new NSString ("SessionID"),
					new NSString ("TotalUsers"),
					new NSString ("TotalFiles"),
					new NSString ("TotalSpace"),
					new NSString ("CreationDate"),
					new NSString ("Version"),
					new NSString ("Expiration"),
					new NSString ("ManageNotifications"),
					new NSString ("TotalFolder"),
					new NSString ("ManageSharedLink")
				});

			if (pCurentIsSession) 
			{
				LayoutSessions (views);
			} else 
			{
				LayoutProjects (views);
			}
		}

		/// <summary>
		/// Keeps the larger of the measured widest label and the current width. For example, a
		/// measurement of 112 gives 112, while 60 keeps 80.
		/// </summary>
		private void DetermineLabelWidth(List<string> pLabels)
		{
			//  We need to figure out the larger width of the labels
			int labelWidth = 0;

			labelWidth = TextRenderingUtilities.MeasureMaximumTextWidth (pLabels, false);
			_labelWidth = Math.Max (labelWidth, _labelWidth);
		}

		/// <summary>
		/// Stacks nine views top to bottom with 10-point gaps. TotalFolders and ManageSharedLinks
		/// get no vertical constraint here, so they are hidden.
		/// </summary>
		private void LayoutSessions(NSDictionary pViews)
		{
			var verticalConstraints = NSLayoutConstraint.FromVisualFormat (
				@"V:|[SessionName]-10-[SessionID]-10-[TotalUsers]-10-[TotalFiles]-10-[TotalSpace]-10-[CreationDate]-10-[Version]-10-[Expiration]-10-[ManageNotifications]",
				0,
				null,
				pViews
			);
			AddConstraints (verticalConstraints);

			TotalFolders.Hidden = true;
			ManageSharedLinksButton.Hidden = true;
		}

		private void LayoutProjects(NSDictionary pViews)
		{
			// In the project layout, TotalFolder sits under TotalFiles at standard spacing, with
			// no explicit gap. TotalSpace comes last, below the notification and shared-link
			// buttons.
			var verticalConstraints = NSLayoutConstraint.FromVisualFormat (
				@"V:|[SessionName]-10-[SessionID]-10-[TotalUsers]-10-[TotalFiles]-[TotalFolder]-10-[CreationDate]-10-[ManageNotifications]-10-[TotalSpace]",
				0,
				null,
				pViews
			);
			AddConstraints (verticalConstraints);

			// Version and Expiration are not in this format string, so they are hidden.
			VersionField.Hidden = true;
			ExpirationControl.Hidden = true;

			//  Position the manage shared links button to the right of the manage notifications button
			ConstraintUtilities.SetPositionToRightOfReference (this, ManageNotificationsButton, ManageSharedLinksButton, -10);
			// Centres the shared-links button vertically on the notifications button, so the two
			// sit on one line.
			NSLayoutConstraint centerVConstraint = NSLayoutConstraint.Create (
				ManageSharedLinksButton,
				NSLayoutAttribute.CenterY,
				NSLayoutRelation.Equal,
				ManageNotificationsButton,
				NSLayoutAttribute.CenterY,
				1,
				0
			);
			AddConstraint (centerVConstraint);
		}

		/// <summary>
		/// Detaches the expiration row's handlers so the view model stops calling into this view.
		/// </summary>
		public void Unhook()
		{
			ExpirationControl.Unhook ();
		}

		#endregion

		#region Expiration Date Control

		/// <summary>
		/// A row made of a right-aligned label, an enable checkbox and a date picker. The checkbox
		/// sets ViewModel.Expires, and any change to Expires, from anywhere, enables or disables
		/// the picker through PropertyChanged.
		/// </summary>
		private class ExpirationDateControl : NSView
		{
			#region Constructors

			public ExpirationDateControl (SessionSettingsGeneralViewModel pViewModel, int pLabelWidth)
			{
				TranslatesAutoresizingMaskIntoConstraints = false;
				ViewModel = pViewModel;
				// Removed again in Unhook.
				ViewModel.PropertyChanged += ViewModel_PropertyChanged;
				Checkmark = new CheckmarkLabelView(Mirilix.Apple.Resources.Resources.StrEnabled, ViewModel.Expires, (object sender, EventArgs e) => 
				{
					// Copies the checkbox state into the view model on each toggle; the picker's
					// enabled state then follows through ViewModel_PropertyChanged.
					ViewModel.Expires = Checkmark.State;
				}, new NativeControlFactory());
				Checkmark.TranslatesAutoresizingMaskIntoConstraints = false;
				AddSubview(Checkmark);
				DatePicker = new NSDatePicker();
				DatePicker.TranslatesAutoresizingMaskIntoConstraints = false;
				NSDateFormatter formatter = new NSDateFormatter ();
				formatter.DateStyle = NSDateFormatterStyle.Full;
				formatter.TimeStyle = NSDateFormatterStyle.Full;
				DatePicker.Formatter = formatter;
				DatePicker.DatePickerStyle = NSDatePickerStyle.TextFieldAndStepper;
				// With no expiration date set, the picker starts at the current time, but that
				// default reaches the view model only once the picker is activated.
				DatePicker.DateValue = (NSDate)(ViewModel.ExpirationDate ?? DateTime.Now);
				DatePicker.Bezeled = false;
				DatePicker.BackgroundColor = NSColor.White;
				DatePicker.DrawsBackground = true;
				DatePicker.Activated += DatePicker_Activated;
				// The initial enabled state is read directly here; after that,
				// ViewModel_PropertyChanged keeps it in step.
				DatePicker.Enabled = ViewModel.Expires;
				AddSubview(DatePicker);

				//	Set Labels together
				NSLayoutConstraint centerYConstraint = NSLayoutConstraint.Create (
					Checkmark,
					NSLayoutAttribute.CenterY,
					NSLayoutRelation.Equal,
					this,
					NSLayoutAttribute.CenterY,
					1,
					0
				);
				AddConstraint (centerYConstraint);
				// The picker fills the row's height, while the checkbox and label are centred
				// vertically.
				ConstraintUtilities.ApplyEqualHeightConstraint (this, DatePicker, this);

				Label = new BBLabel(Mirilix.Apple.Resources.Resources.StrExpirationColon);
				Label.TranslatesAutoresizingMaskIntoConstraints = false;
				Label.Alignment = NSTextAlignment.Right;
				AddSubview (Label);
				// Fixed to the outer label column width so this label aligns with the labels of
				// the rows above.
				ConstraintUtilities.SetComponentWidth (this, Label, pLabelWidth);
				NSLayoutConstraint centerYConstraint2 = NSLayoutConstraint.Create (
					Label,
					NSLayoutAttribute.CenterY,
					NSLayoutRelation.Equal,
					this,
					NSLayoutAttribute.CenterY,
					1,
					0
				);
				AddConstraint (centerYConstraint2);

				var views = NSMutableDictionary.FromObjectsAndKeys (new NSObject [] {
						Checkmark,
						DatePicker,
						Label
					},
					new NSObject [] {
						new NSString ("Check"),
						new NSString ("Date"),
						new NSString ("Label")
					});

				// Produces "|[Label]-10-[Check]-10-[Date]"; only the leading edge is pinned.
				var formatString = String.Format ("|[Label]-{0}-[Check]-{0}-[Date]", 10);
				var horizontalConstraints = NSLayoutConstraint.FromVisualFormat (
					formatString,
					0,
					null,
					views
				);
				AddConstraints (horizontalConstraints);
			}

			#endregion

			#region Properties

			public SessionSettingsGeneralViewModel ViewModel
			{
				get;
				private set;
			}

			public CheckmarkLabelView Checkmark
			{
				get;
				private set;
			}

			public NSDatePicker DatePicker
			{
				get;
				private set;
			}

			public BBLabel Label
			{
				get;
				private set;
			}

			#endregion

			#region Methods

			/// <summary>
			/// Handles the DatePicker change event.
			/// </summary>
			private void DatePicker_Activated (object sender, EventArgs e)
			{
				// The picker's NSDate is cast to DateTime and converted to local time before it is
				// stored.
				ViewModel.ExpirationDate = ((DateTime)DatePicker.DateValue).ToLocalTime ();
			}

			public void Unhook()
			{
				DatePicker.Activated -= DatePicker_Activated;
				ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
			}

			#endregion

			#region Events

			/// <summary>
			/// Handles data changes that occur within the view model.
			/// </summary>
			private void ViewModel_PropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
			{
				// Only "Expires" is handled; other property names are ignored.
				switch (e.PropertyName)
				{
					case "Expires":
						DatePicker.Enabled = ViewModel.Expires;
						break;
				}
			}

			#endregion
			
		}

		#endregion
	}
}
