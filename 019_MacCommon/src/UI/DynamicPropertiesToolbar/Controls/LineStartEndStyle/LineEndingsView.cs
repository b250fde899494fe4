using AppKit;
using Mirilix.Core.Graphics;
using static Mirilix.Core.Localization.CoreLocBind;
using ElriLio.PDF.Adapter;
using ElriLio.UIControls;
using Mirilix.PDF.Annotations;
using ValviDor.Model.Core.Enums;
using ValviDor.ViewModel.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Geometry;
using CoreGraphics;
using Mac.Common.Dock.Properties;
using Mac.Common.UI.DockTabs.Properties.Panels.Controls;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Converters;
using Microsoft.Experimental.IO;
using Xamarin.Forms;
using UI.DynamicPropertiesToolbar.Controls.LineStartEndStyle;
using Xamarin.Forms.Mac;
using Mirilix.Tabs.Properties;
using PlatformCommon;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.LineStartEndStyle {
	public class LineEndingsView : DynamicStackView {
		#region Variables

		private readonly BBStyledTextLabel _lineStartText;

		#endregion

		#region Constructors

		public LineEndingsView() {
			_lineStartText = new BBStyledTextLabel();
			_lineStartText.StringValue = Strings.StrStartColon;
			AddArrangedSubview(_lineStartText);
			
			//Create the line start style dropdown and add it to this control
			LineStartStyleDropdown = new LineStartEndStyleDropdownButton();
			LineStartStyleDropdown.ToolTip = Strings.StrLineStart;
			AddArrangedSubview(LineStartStyleDropdown);
			
			//Create the line start scale dropdown and add it to this control
			LineStartScaleDropdown = new BBStyledDropdownButtonDefault();
			LineStartScaleDropdown.ToolTip = Strings.StrStartSize;
			AddArrangedSubview(LineStartScaleDropdown);

			var lineEndText = new BBStyledTextLabel();
			lineEndText.StringValue = Strings.StrEndColon;
			AddArrangedSubview(lineEndText);
			
			//Create the line end style dropdown and add it to this control
			LineEndStyleDropdown = new LineStartEndStyleDropdownButton();
			LineEndStyleDropdown.ToolTip = Strings.StrLineEnd;
			AddArrangedSubview(LineEndStyleDropdown);
			
			//Create the line end scale dropdown and add it to this control
			LineEndScaleDropdown = new BBStyledDropdownButtonDefault();
			LineEndScaleDropdown.ToolTip = Strings.StrEndSize;
			AddArrangedSubview(LineEndScaleDropdown);

			//Create the fill color picker button and add it to this control
			FillColorPickerButton = new BBStyledColorPickerButton();
			// The fill starts clear until a line ending that takes a fill is chosen.
			FillColorPickerButton.SelectedColor = DefaultColors.Singleton.Clear;
			FillColorPickerButton.ToolTip = Strings.StrFillColor;
			FillColorPickerButton.ButtonSize = DynamicPropertiesToolbarControlFactory.DPT_BUTTON_SIZE;
			AddArrangedSubview(FillColorPickerButton);

			// Converters are created after the dropdowns exist, since the fill converter keeps
			// references to them.
			CreateFillVisibilityConverter();
			CreateLineScaleConverter();
		}
		#endregion

		#region public properties

		/// <summary>
		/// The LineStartStyle dropdown button
		/// </summary>
		public LineStartEndStyleDropdownButton LineStartStyleDropdown { get; }
		
		/// <summary>
		/// The LineStart Scale Dropdown to apply a new scale to the start line ending style
		/// </summary>
		public BBStyledDropdownButtonDefault LineStartScaleDropdown { get; }
		
		/// <summary>
		/// The LineEnd Style Dropdown open to apply a new line ending to the end of the line
		/// </summary>
		public LineStartEndStyleDropdownButton LineEndStyleDropdown { get; }
		
		/// <summary>
		/// The LineEnd scale Dropdown to apply a new scale to the end line ending style
		/// </summary>
		public BBStyledDropdownButtonDefault LineEndScaleDropdown { get; }
		
		/// <summary>
		/// The Styled color picker for fill color of the lineendings
		/// </summary>
		public BBStyledColorPickerButton FillColorPickerButton { get; }
		
		/// <summary>
		/// The value converter for the FillColorPicker to show it only if the appropriate
		/// line ending styles have been chosen
		/// </summary>
		public LineEndingFillColorVisibilityConverter FillColorVisibilityConverter { get; private set; }
		
		/// <summary>
		/// The ValueConverter to be used for the LineEndScaleDropdown and LineStartScaleDropdown
		/// It converts based off the indexes so they will appropriately match to the proper scale.
		/// </summary>
		public LineEndingScaleConverter LineEndingScaleConverter { get; private set; }
		#endregion

		#region helpers

        /// <summary>
        /// Create the value converter for the fill color option based off the current line ending styles
		/// used for both Start and End Line Endings
        /// </summary>
        private void CreateFillVisibilityConverter() {
            // Takes both style dropdowns because the fill picker depends on the start and end
            // ending styles together.
            FillColorVisibilityConverter = new LineEndingFillColorVisibilityConverter(LineStartStyleDropdown, LineEndStyleDropdown);
        }

        /// <summary>
        /// Create the line scale converter for both Start and End Line Endings which is based off
        /// the index of the item chosen
        /// </summary>
        private void CreateLineScaleConverter() {
            LineEndingScaleConverter = new LineEndingScaleConverter();
        }

        /// <summary>
        /// Toggle the the start line ending by hiding/showing the appropriate controls
        /// </summary>
        /// <param name="pShowStart"></param>
		public void ToggleStartLineEndingVisibility(bool pShowStart) {
			// Inverts the flag because Hidden means the opposite of showing; the label, style and
			// scale controls for the start always move together.
			bool lCurrentValue = !pShowStart;
			_lineStartText.Hidden = lCurrentValue;
			LineStartScaleDropdown.Hidden = lCurrentValue;
			LineStartStyleDropdown.Hidden = lCurrentValue;
		}

		#endregion
	}
}
