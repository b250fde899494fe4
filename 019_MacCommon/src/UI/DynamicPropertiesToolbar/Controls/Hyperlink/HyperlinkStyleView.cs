/*
 * Assembles the hyperlink section of the toolbar: a style label, a style dropdown, a color picker,
 * a caller-supplied thickness control and an Edit button, plus two converters for bindings. The
 * Edit button reads the active annotation through the getter passed in, opens the link action
 * dialog, and applies the chosen action inside a batch that is either ended or cancelled. One
 * converter maps between HyperlinkStyleEnum and its name; the other decides when thickness is
 * hidden.
 */
using System;
using static Mirilix.Core.Localization.CoreLocBind;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Views;
using ElriLio.UIControls;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Annotations;
using ValviDor.Model.Core.Enums.Annotations;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.NumericUpDown;
using Xamarin.Forms;
using Xamarin.Forms.Mac;
using PlatformCommon;
using Mirilix.Types.Core.Geometry;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Hyperlink {
	public class HyperlinkStyleView : DynamicStackView {

		/// <summary>
		/// The thickness control comes from the caller, so it keeps whatever configuration it was
		/// given; the document getter is called on each click, not once here.
		/// </summary>
		public HyperlinkStyleView(NumericUpDownView pHyperlinkLineThicknessUpDown, IBatchAnnotationManager pBatchAnnotationManager, Func<IDocumentContext> pActiveDocumentContextGetter) {

            BBStyledTextLabel hyperlinkStyleLabel = new BBStyledTextLabel();
			hyperlinkStyleLabel.StringValue = Strings.StrStyleColon;
			AddArrangedSubview(hyperlinkStyleLabel);

			HyperlinkStyleDropdown = new BBStyledDropdownButtonDefault ();
			AddArrangedSubview (HyperlinkStyleDropdown);

			HyperlinkColorPicker = new BBStyledColorPickerButton(DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle, false);
			HyperlinkColorPicker.ButtonSize = DynamicPropertiesToolbarControlFactory.DPT_BUTTON_SIZE;
			AddArrangedSubview (HyperlinkColorPicker);

			HyperlinkLineThicknessUpDown = pHyperlinkLineThicknessUpDown;
            AddArrangedSubview(HyperlinkLineThicknessUpDown);

            EditActionButton = new BBStyledButton {
                Title = Strings.StrEditEllipses
            };
            EditActionButton.Activated += (sender, e) => {
                // A click does nothing unless the active annotation is an AnnotationHyperlink.
                var annLink = pActiveDocumentContextGetter().ActiveAnnotation as AnnotationHyperlink;
                if (annLink == null) {
                    return;
                }

                // The existing action is passed to the dialog as its starting value.
                var action = annLink.ActionClick;

                AddLinkPolicyMac policy = new AddLinkPolicyMac();
                policy.LaunchActionDialog(annLink.Document, pAction => {
                    try {
                        // Begin runs before the null check so the finally block can always pair
                        // it: a null action reaches Cancel, any other action reaches End.
                        pBatchAnnotationManager.Begin(annLink.Document, Strings.StrEditHyperlinkAction);
                        if (pAction == null) {
                            return;
                        }
                        // Edit and Rebuild bracket the assignment, all inside the open batch.
                        annLink.Edit();
                        annLink.ActionClick = pAction;
                        annLink.Rebuild();
                    } finally {
                        // If Edit, the assignment or Rebuild throws, End still runs, because
                        // pAction is non-null on that path.
                        if (pAction != null) {
                            pBatchAnnotationManager.End(annLink.Document);
                        } else {
                            pBatchAnnotationManager.Cancel(annLink.Document);
                        }
                    }
                }, action);
            };
			AddArrangedSubview(EditActionButton);

			//Create the converters
			CreateHyperlinkStyleConverter();
			CreateLineThicknessHiddenConverter();
		}
		
		#region public properties
		public BBStyledDropdownButtonDefault HyperlinkStyleDropdown { get; }
		public BBStyledColorPickerButton HyperlinkColorPicker { get; }
		public NumericUpDownView HyperlinkLineThicknessUpDown { get; }
		public BBStyledButton EditActionButton { get; }
		
		public IValueConverter HyperlinkStyleConverter { get; private set; }		
		public IValueConverter LineThicknessHiddenConverter { get; private set; }
		#endregion
		
		#region helpers
        /// <summary>
		/// Create the ValueConverter for converting from the enum HyperlinkStyleEnum to the human readable
		/// string specified in the two-way converter and vice-versa.
		/// </summary>
		private void CreateHyperlinkStyleConverter() {
			// Example: None displays as "None" and "None" parses back to None; a string that is
			// not a member name makes Enum.Parse throw.
			HyperlinkStyleConverter = new GenericValueConverter(
				pValueToDisplay: obj => ((HyperlinkStyleEnum)obj).ToString(),
				pValueToModel: obj => Enum.Parse(typeof(HyperlinkStyleEnum), (string)obj)
			);
		}
		/// <summary>
		/// Implement the Converter to hide the line thickness results if the Hyperlink Style is None
		/// or UnderlineTextBottom
		/// </summary>
		private void CreateLineThicknessHiddenConverter() {
			// Example: None and UnderlineTextBottom give true; every other style gives false.
			LineThicknessHiddenConverter = new global::Mac.Common.Converters.ViewHiddenConverter<HyperlinkStyleEnum>(
					enu => 
						enu == HyperlinkStyleEnum.None 
						|| enu == HyperlinkStyleEnum.UnderlineTextBottom
				);
		}
		#endregion
    }
}
