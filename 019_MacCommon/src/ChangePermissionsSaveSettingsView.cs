/*
 * Lays out a single row with a label, a pop-up of saved settings, and Save and Delete buttons. The
 * host dialog fills and observes these controls through the public properties. InitComponents
 * creates the controls and measures the label, and SetConstraints then positions them using that
 * width. IntrinsicContentSize reports a size from the same constants, which the dialog uses to
 * size itself.
 */
using AppKit;
using Foundation;
using CoreGraphics;
using MacUIControls;
using Mirilix.Apple.Resources;
using static Mirilix.Apple.Resources.Resources;

namespace Mac.Common
{
    public class ChangePermissionsSaveSettingsView : NSView
    {
        #region Constants

        const int COMPONENT_HEIGHT = 20;
        const int POPUP_WIDTH = 200;
        const int SAVE_WIDTH = 100;
        const int DELETE_WIDTH = 100;
        const int CONTENT_PADDING = 5;
        /// <summary>
        /// Extra width added to the measured label text. It is added a second time to the intrinsic
        /// width.
        /// </summary>
        const int TEXT_PADDING = 15;
        const int NUM_OF_WIDTH_CONTENT = 3;
        /// <summary>
        /// Offset from the top shared by all four controls, which keeps them on one line.
        /// </summary>
        const int TOP_PADDING = 1;

        #endregion


        #region Members

        /// <summary>
        /// Measured label width plus padding, set in InitComponents before SetConstraints and
        /// IntrinsicContentSize use it.
        /// </summary>
        int _labelWidth;

        #endregion


        #region Constructor

        public ChangePermissionsSaveSettingsView()
        {
            InitComponents();
            SetConstraints();
        }

        #endregion


        #region Properties

        public NSTextField Label
        {
            get;
            private set;
        }

        public NSPopUpButton PopUpButton
        {
            get;
            private set;
        }

        public NSButton SaveButton
        {
            get;
            private set;
        }

        public NSButton DeleteButton
        {
            get;
            private set;
        }

        #endregion


        #region Methods

        private void InitComponents()
        {
            _labelWidth = (int)TextRenderingUtilities.MeasureText(StrSaveSettings).Width + TEXT_PADDING;
            Label = new NSTextField();
            Label.TranslatesAutoresizingMaskIntoConstraints = false;
            Label.StringValue = StrSaveSettings;
            Label.Editable = false;
            Label.Bezeled = false;
            Label.DrawsBackground = false;
            AddSubview(Label);

            PopUpButton = new NSPopUpButton();
            PopUpButton.TranslatesAutoresizingMaskIntoConstraints = false;
            AddSubview(PopUpButton);

            // The initial frame is sized from the same constants, but constraints set the final
            // size.
            SaveButton = new NSButton(new CGRect(0, 0, SAVE_WIDTH, COMPONENT_HEIGHT));
            SaveButton.TranslatesAutoresizingMaskIntoConstraints = false;
            SaveButton.Title = StrSave;
            SaveButton.BezelStyle = NSBezelStyle.Rounded;
            AddSubview(SaveButton);

            DeleteButton = new NSButton(new CGRect(0, 0, DELETE_WIDTH, COMPONENT_HEIGHT));
            DeleteButton.TranslatesAutoresizingMaskIntoConstraints = false;
            DeleteButton.Title = StrDelete;
            DeleteButton.BezelStyle = NSBezelStyle.Rounded;
            AddSubview(DeleteButton);
        }

        private void SetConstraints()
        {
            // Each control gets the same top offset and a fixed size. From the pop-up onward, each
            // control is positioned relative to the one before it.
            ConstraintUtilities.SetPositionFromTop(this, Label, TOP_PADDING);
            ConstraintUtilities.SetComponentWidth(this, Label, _labelWidth);
            ConstraintUtilities.SetComponentHeight(this, Label, COMPONENT_HEIGHT);

            ConstraintUtilities.SetPositionFromTop(this, PopUpButton, TOP_PADDING);
            ConstraintUtilities.SetPositionToRightOfReference(this, Label, PopUpButton, -CONTENT_PADDING);
            ConstraintUtilities.SetComponentWidth(this, PopUpButton, POPUP_WIDTH);
            ConstraintUtilities.SetComponentHeight(this, PopUpButton, COMPONENT_HEIGHT);

            ConstraintUtilities.SetPositionFromTop(this, SaveButton, TOP_PADDING);
            ConstraintUtilities.SetComponentWidth(this, SaveButton, SAVE_WIDTH);
            ConstraintUtilities.SetComponentHeight(this, SaveButton, COMPONENT_HEIGHT);
            ConstraintUtilities.SetPositionToRightOfReference(this, PopUpButton, SaveButton, -CONTENT_PADDING);

            ConstraintUtilities.SetPositionFromTop(this, DeleteButton, TOP_PADDING);
            ConstraintUtilities.SetComponentWidth(this, DeleteButton, DELETE_WIDTH);
            ConstraintUtilities.SetComponentHeight(this, DeleteButton, COMPONENT_HEIGHT);
            ConstraintUtilities.SetPositionToRightOfReference(this, SaveButton, DeleteButton, -CONTENT_PADDING);
        }

        /// <summary>
        /// Computed from constants and the measured label rather than from the live layout. For
        /// example, a label measuring 85 gives _labelWidth 100 and a width of 100+200+100+100+15 =
        /// 515. The height is 20+1 = 21.
        /// </summary>
        public override CGSize IntrinsicContentSize
        {
            get
            {
                int width = _labelWidth + POPUP_WIDTH + SAVE_WIDTH + DELETE_WIDTH + TEXT_PADDING;
                int height = COMPONENT_HEIGHT + TOP_PADDING;
                return new CGSize(width, height);
            }
        }

        #endregion
    }
}
