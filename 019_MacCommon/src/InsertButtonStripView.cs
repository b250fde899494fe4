/*
 * Lays out a bold label, taken from StrInsertColon, followed by a strip of four buttons titled
 * from the page number, date, Bates number and file data resources, in a row 30 points high. The
 * constructor creates the label and measures its text once, then creates the buttons and sets
 * constraints that fix each part's size and place the strip next to the label. HFButtonStripView
 * gives every button at least 90 points. IntrinsicContentSize adds the label width and the gap to
 * the strip width so a container can size the whole row.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Mirilix.Apple.Resources;
using CoreGraphics;
using MacUIControls;
using Math = System.Math;

namespace Mac.Common
{
    /// <summary>
    /// Class to manage the display of buttons, labels, and layout for the InsertStripButtonView
    /// </summary>
    public class InsertButtonStripView : NSView
    {
        private const int PADDING = 20;
        private const int HEIGHT = 30;
        private const int GAP = 5;
        private const int LABEL_HEIGHT = 20;
        private const int LABEL_DISTANCE_FROM_TOP = 4;
        private const int MIN_BUTTON_WIDTH = 90;
        
        /// <summary>
        /// Holds the measured text width plus the 20-point PADDING. The width constraint and
        /// IntrinsicContentSize both use this value, so they agree.
        /// </summary>
        private int _labelWidth;

        public InsertButtonStripView ()
        {
            TranslatesAutoresizingMaskIntoConstraints = false;

            Initialize ();
            SetConstraints ();
        }

        #region Properties

        public HFButtonStripView ButtonStrip
        {
            get;
            private set;
        }

        public BBLabel Label
        {
            get;
            private set;
        }

        public NSButton PageNumberButton
        {
            get;
            private set;
        }

        public NSButton DateButton
        {
            get;
            private set;
        }

        public NSButton BatesNumberButton
        {
            get;
            private set;
        }

        public NSButton FileDataButton
        {
            get;
            private set;
        }

        public override CGSize IntrinsicContentSize
        {
            get
            {
                // For example, text measuring 60 gives a label width of 80. With a 380-point strip
                // the size is 80 + 5 + 380 = 465 by 30.
                return new CGSize( (float)(_labelWidth + GAP + (int)ButtonStrip.IntrinsicContentSize.Width), (float)HEIGHT );
            }
        }

        #endregion

        #region Private Methods

        private void Initialize()
        {
            Label = new BBLabel( Resources.StrInsertColon );
            Label.TranslatesAutoresizingMaskIntoConstraints = false;
            Label.Font = NSFont.BoldSystemFontOfSize(11.5f);
            // The label is measured after its font is set, since the text width depends on that
            // font.
            _labelWidth = (int)TextRenderingUtilities.MeasureText(Label.StringValue, Label.Font).Width + PADDING;
            AddSubview( Label );

            InitializeButtons();
            AddSubview( ButtonStrip );
        }

        private void InitializeButtons()
        {
            // The strip uses the EqualWidths layout type and a 90-point minimum, which
            // HFButtonStripView.GetButtonWidth applies.
            ButtonStrip = new HFButtonStripView( ButtonLayoutTypeEnum.EqualWidths, MIN_BUTTON_WIDTH );

            var factory = new NativeControlFactory();
            var buttons = new List<NSButton>();
            
            PageNumberButton = factory.CreateButton();
            PageNumberButton.Title = Resources.StrPageNumber;
            buttons.Add( PageNumberButton );

            DateButton = factory.CreateButton();
            DateButton.Title = Resources.StrDate;
            buttons.Add( DateButton );

            BatesNumberButton = factory.CreateButton();
            BatesNumberButton.Title = Resources.StrBatesNumber;
            buttons.Add( BatesNumberButton );

            FileDataButton = factory.CreateButton();
            FileDataButton.Title = Resources.StrFileData;
            buttons.Add( FileDataButton );

            // The order of the list sets the order of the buttons in the strip.
            ButtonStrip.SetButtons( buttons );
        }

        private void SetConstraints()
        {
            ConstraintUtilities.SetComponentHeight( this, Label, LABEL_HEIGHT );
            ConstraintUtilities.SetComponentWidth( this, Label, _labelWidth );
            ConstraintUtilities.SetPositionFromTop( this, Label, LABEL_DISTANCE_FROM_TOP );

            ConstraintUtilities.SetComponentHeight( this, ButtonStrip, HEIGHT );
            // The strip's width is read from its intrinsic size once, at construction.
            ConstraintUtilities.SetComponentWidth( this, ButtonStrip, (int)ButtonStrip.IntrinsicContentSize.Width );
            // The strip is placed relative to the label, with the gap passed as -GAP.
            ConstraintUtilities.SetPositionToRightOfReference( this, Label, ButtonStrip, -GAP );
        }

        #endregion

        #region ButtonStrip
        public class HFButtonStripView : ButtonStripView
        {
            private int _minButtonWidth;

            public HFButtonStripView (ButtonLayoutTypeEnum pType, int pMinButtonWidth) : base (pType)
            {
                _minButtonWidth = pMinButtonWidth;
            }

            /// <summary>
            /// Each button gets the larger of its natural width and the minimum, truncated to int.
            /// A button needing 60 gets 90, and one needing 110 keeps 110.
            /// </summary>
            public override int GetButtonWidth(NSButton pButton)
            {
                return (int) Math.Max(pButton.IntrinsicContentSize.Width, _minButtonWidth);
            }
        }
        #endregion
    }
}
