/*
 * Base panel for one-line text prompts. It lays out a right-aligned leading label, an input field
 * and a trailing label in a row under the panel title. The constructor creates the labels and then
 * calls its virtual hooks in a fixed order: CreateTextField, AddAdditionalComponents,
 * SetupConstraints and SetUpTextBoxRightConstraint. Subclasses can use these hooks to swap the
 * field type, add views or replace the layout. The overrides run before the subclass constructor
 * body, so they must not rely on state that body sets. Both label widths default to 0, so a label
 * stays collapsed unless a subclass overrides its width.
 */
using AppKit;
using CoreGraphics;

namespace Mac.Common
{
	public class TextInputDialog: MacUIControls.BBPanel
	{
		#region Constructors

        public TextInputDialog(string pTitle): base(pTitle)
        {
            LeadingLabel = new NSTextField();
            LeadingLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            LeadingLabel.Editable = false;
            LeadingLabel.Bezeled = false;
            LeadingLabel.BackgroundColor = NSColor.Clear;
            LeadingLabel.Alignment = NSTextAlignment.Right; 
            ContentView.AddSubview(LeadingLabel);

            TrailingLabel = new NSTextField();
            TrailingLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            TrailingLabel.Editable = false;
            TrailingLabel.Bezeled = false;
            TrailingLabel.BackgroundColor = NSColor.Clear;
            ContentView.AddSubview(TrailingLabel);

            // CreateTextField must assign InputTextField, because the next line uses it right
            // away.
            CreateTextField();
            InputTextField.TranslatesAutoresizingMaskIntoConstraints = false;
            ContentView.AddSubview(InputTextField);

            // Extra views are added before any constraints are built, so SetupConstraints can
            // refer to them.
            AddAdditionalComponents();
			SetupConstraints();
            // The field's right edge is set apart from SetupConstraints, so a subclass that
            // replaces the layout still keeps it.
            SetUpTextBoxRightConstraint();
            DefaultButtonCell = OKButton.Cell;
        }

        protected virtual void AddAdditionalComponents()
        {
            //Intentionally empty
        }

		/// <summary>
		/// Every row element sits 10 points below TitleField. The leading label is inset 20 points
		/// from the left and the trailing label 20 points from the right. A multiplier of 0 on the
		/// content view's size makes each width or height a fixed constant. For example, with
		/// LeadingLabelWidth at 40 the field starts 20 + 40 + 10 = 70 points from the left edge.
		/// </summary>
		protected virtual void SetupConstraints()
		{
            NSLayoutConstraint labelTop = NSLayoutConstraint.Create(InputTextField, NSLayoutAttribute.Top, NSLayoutRelation.Equal, TitleField, NSLayoutAttribute.Bottom, 1.0f, 10);
            NSLayoutConstraint labelLeft = NSLayoutConstraint.Create(InputTextField, NSLayoutAttribute.Left, NSLayoutRelation.Equal, LeadingLabel, NSLayoutAttribute.Right, 1.0f, 10);
            // Despite its name, this fixes the field height at 20 points.
            NSLayoutConstraint labelRight = NSLayoutConstraint.Create(InputTextField, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0.0f, 20);

            NSLayoutConstraint leadingLabelTop = NSLayoutConstraint.Create(LeadingLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, TitleField, NSLayoutAttribute.Bottom, 1.0f, 10);
            NSLayoutConstraint leadingLabelWidth = NSLayoutConstraint.Create(LeadingLabel, NSLayoutAttribute.Width, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Width, 0.0f, LeadingLabelWidth);
            NSLayoutConstraint leadingLabelLeft = NSLayoutConstraint.Create(LeadingLabel, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Left, 1.0f, 20);
            NSLayoutConstraint leadingLabelHeight = NSLayoutConstraint.Create(LeadingLabel, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0.0f, 20);

            NSLayoutConstraint trailingLabelTop = NSLayoutConstraint.Create(TrailingLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, TitleField, NSLayoutAttribute.Bottom, 1.0f, 10);
            NSLayoutConstraint trailingLabelRight = NSLayoutConstraint.Create(TrailingLabel, NSLayoutAttribute.Right, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Right, 1.0f, -20);
            NSLayoutConstraint trailingLabelWidth = NSLayoutConstraint.Create(TrailingLabel, NSLayoutAttribute.Width, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Width, 0.0f, TrailingLabelWidth);
            NSLayoutConstraint trailingLabelHeight = NSLayoutConstraint.Create(TrailingLabel, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0.0f, 20);

            ContentView.AddConstraints(new NSLayoutConstraint[]{ labelTop, labelLeft, labelRight, leadingLabelTop, leadingLabelLeft, leadingLabelWidth, leadingLabelHeight, trailingLabelTop, trailingLabelRight, trailingLabelWidth, trailingLabelHeight});
		}

		#endregion

        #region Properties

        /// <summary>
        /// The setter is protected so that CreateTextField overrides can supply a different field
        /// type.
        /// </summary>
        public NSTextField InputTextField { get; protected set; }
        protected NSTextField LeadingLabel { get; set; }
        protected NSTextField TrailingLabel { get; set; }
        protected override int Height => 100;
        protected override int Width => 400;
        protected virtual int LeadingLabelWidth => 0;
        protected virtual int TrailingLabelWidth => 0;

        #endregion

        #region Protected Methods

        protected virtual void CreateTextField()
        {
            InputTextField = new NSTextField();
        }

        /// <summary>
        /// The field ends 10 points left of the trailing label. With TrailingLabelWidth at 100, it
        /// ends 20 + 100 + 10 = 130 points from the content view's right edge.
        /// </summary>
        protected virtual void SetUpTextBoxRightConstraint()
        {
            NSLayoutConstraint labelRight = NSLayoutConstraint.Create(InputTextField, NSLayoutAttribute.Right, NSLayoutRelation.Equal, TrailingLabel, NSLayoutAttribute.Left, 1.0f, -10);
            ContentView.AddConstraint(labelRight);
        }

        #endregion
	}
}
