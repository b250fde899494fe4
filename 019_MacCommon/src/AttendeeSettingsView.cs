/*
 * Hosts an attendee-access settings panel inside a plain view. The panel adds a button that runs
 * the view model's group command, and it sends the base view's add action to the email command.
 * The outer view builds the inner one and stretches it with 10-point horizontal padding and an
 * equal-height constraint.
 */
using AppKit;
using System.Collections.Generic;
using Mirilix.Apple.Resources;
using MacUIControls;
using Mirilix.Core.Application.ViewModels.Studio;
using ObjCRuntime;
using Foundation;
using Mirilix.Studio.Client.SDK;

namespace Mac.Common
{
	public class AttendeeSettingsView : NSView
	{
		public AttendeeSettingsView(AttendeeAccessViewModel pViewModel)
		{
			ViewModel = pViewModel;
			AttendeeAccessView = new AttendeeAccessSettingsView(pViewModel);
			AddSubview(AttendeeAccessView);
			ConstraintUtilities.ApplyHorizontalPaddingConstraint(this, AttendeeAccessView, 10);
			ConstraintUtilities.ApplyEqualHeightConstraint(this, AttendeeAccessView, this);
		}

		public AttendeeAccessViewModel ViewModel { get; private set; }
		AttendeeAccessSettingsView AttendeeAccessView { get; set; }

		class AttendeeAccessSettingsView : AttendeeAccessView
		{
			public AttendeeAccessSettingsView(AttendeeAccessViewModel pViewModel) : base(pViewModel) { }

			List<StudioGroup> _groups;

			public NSButton AddGroupButton { get; private set; }

			protected override List<NSButton> CreateButtons()
			{
				var buttons = base.CreateButtons();
				// The selector string must match the Export name below, or a click reaches no
				// method; Target is set to this nested view because it carries that export.
				AddGroupButton = CreateButton(Resources.StrAddGroup, new Selector("AddGroupsAction"));
				AddGroupButton.Target = this;
				buttons.Add(AddGroupButton);

				return buttons;
			}

			[Export("AddGroupsAction")]
			protected virtual void AddGroupsAction()
			{
				ViewModel.GroupCommand.Execute(null);
			}


			protected override void Add()
			{
				ViewModel.AddEmailCommand.Execute(null);
			}
		}
	}
}
