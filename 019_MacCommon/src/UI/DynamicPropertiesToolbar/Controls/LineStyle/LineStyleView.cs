/*
 * Lays out the line-style section of the toolbar: a line style dropdown and a flyout button whose
 * icon has dark and light variants. A converter returns true when the bound value does not
 * implement ILineStyleOptions, so bindings can hide the flyout for styles without options; it
 * works in one direction only.
 */
using Mirilix.MacCommon.Properties;
using ElriLio.UIControls;
using ValviDor.Model.Core.Enums;
using ValviDor.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Xamarin.Forms;
using Xamarin.Forms.Mac;
using static Mirilix.Core.Localization.CoreLocBind;
using PlatformCommon;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.LineStyle {
    public class LineStyleView : DynamicStackView {
		#region Constructors

		public LineStyleView(){            
            LineStyleDropdown = new LineStyleDropdownButton();
			AddArrangedSubview (LineStyleDropdown);

            // The flyout wraps an icon button built from the cloud icons with a null third
            // argument; only its BaseControl joins the stack, not the FlyoutControl itself.
            LineStyleOptions = new Flyout.FlyoutControl(new InvertibleIconButton(new ThemedIcon(ResourcesMac.IconCloudStyle_Dark, ResourcesMac.IconCloudStyle_Light, null))
            {
               ShowsLayerBorder = true,
               ShowsSelection = false,
               ToolTip = Strings.StrCloudSizeAndInvert,
               ButtonSize = DynamicPropertiesToolbarControlFactory.DPT_BUTTON_SIZE
            });
            AddArrangedSubview(LineStyleOptions.BaseControl);

            CreateLineStyleOptionsVisibilityConverter();
		}				
		#endregion
		
		#region public properties
        public LineStyleDropdownButton LineStyleDropdown { get; }
        public Flyout.FlyoutControl LineStyleOptions { get; }
        public IValueConverter LineStyleOptionsVisibilityConverter { get; private set; }
        #endregion
		
		#region helpers

        /// <summary>
        /// Disable LineStyleOptions if the LineStyle doesn't have LineStyleOptions
        /// </summary>
        private void CreateLineStyleOptionsVisibilityConverter() {
            // Example: a value implementing ILineStyleOptions gives false, while null or any other
            // object gives true; converting back always throws NotSupportedException.
            LineStyleOptionsVisibilityConverter = new GenericValueConverter(
                pValueToDisplay: obj => obj is ILineStyleOptions ? false : true,
				//this is for ConvertBack but it is for the most part never needed
				pValueToModel: obj => throw new System.NotSupportedException()
			);
        }
        #endregion
    }
}
