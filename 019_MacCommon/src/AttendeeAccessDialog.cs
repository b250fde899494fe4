/*
 * Shows session information above an attendee access list in one panel that has a Cancel button.
 * OK first has the view commit the attendee changes, then hands over to the base panel. When the
 * dialog is closed, the view model it shares with the view and the table source is disposed.
 */
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModels.Studio;
using SelleTro.Framework;
using Foundation;
using ObjCRuntime;
using System;

namespace Mac.Common
{
    public class AttendeeAccessDialog : MacUIControls.BBPanel
    {
        #region Constructors
        public AttendeeAccessDialog(AttendeeAccessViewModel pViewModel)
            : base(Resources.StrAttendeeAccess)
        {
            ViewModel = pViewModel;
            SetupUI();
        }
        #endregion

        #region Public Properties

        public AttendeeAccessViewModel ViewModel
        {
            get;
            private set;
        }

        public AttendeeAccessView AttendeeAccessView
        {
            get;
            private set;
        }

        public SessionInfoControl InfoControl
        {
            get;
            private set;
        }

        #endregion

        #region Set Up
        private void SetupUI()
        {
            InfoControl = new SessionInfoControl(ViewModel.Model, ViewModel.CopyInvitationCommand);

            // The returned section is the upper reference for the attendee section added below,
            // which is also given ButtonStrip.
            MacUIControls.SectionView infoSection = AddSection(InfoControl, Resources.StrSessionInformation, TitleField, 80, null, true);

            AttendeeAccessView = new AttendeeAccessView(ViewModel);

            AddSection(AttendeeAccessView, Resources.StrAttendeeAccess, infoSection, 0, ButtonStrip);
        }

        #endregion

        #region Event Handlers
        public override void OkPressed()
        {
            // Saving runs before base.OkPressed, so the attendee changes are committed before the
            // panel's own OK handling.
            AttendeeAccessView.SaveChanges();
            base.OkPressed();
        }
        #endregion

        #region Window Delegate

        /// <summary>
        /// Holds the dialog only through a weak reference, so this delegate does not keep it alive.
        /// When the window becomes key, it scrolls the attendee table to its first row; when the
        /// window closes, it forwards to HandleWillClose.
        /// </summary>
        private class WindowDelegate : NSWindowDelegate
        {
            private WeakReference<AttendeeAccessDialog> m_oDialogRef;

            public WindowDelegate(AttendeeAccessDialog pTable)
            {
                m_oDialogRef = new WeakReference<AttendeeAccessDialog>(pTable);
            }

            public AttendeeAccessDialog Dialog
            {
                get
                {
                    return m_oDialogRef.GetTarget();
                }
            }

            public override void DidBecomeKey(NSNotification notification)
            {
                Dialog.AttendeeAccessView.AttendeesTable.TableView.ScrollRowToVisible(0);
            }

            public override void WillClose(NSNotification notification)
            {
                Dialog.HandleWillClose(null, EventArgs.Empty);
            }
        }
        #endregion

        protected override bool HasCancelButton
        {
            get
            {
                return true;
            }
        }

        protected override void DialogClosed()
        {
            ViewModel.Dispose();
        }

    }
}
