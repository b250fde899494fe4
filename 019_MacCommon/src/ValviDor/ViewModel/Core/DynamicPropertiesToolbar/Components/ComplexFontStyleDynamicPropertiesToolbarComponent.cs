namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The font style buttons of rich text, with scripts, line spacing and margins.
    /// </summary>
    public class ComplexFontStyleDynamicPropertiesToolbarComponent : SimpleFontStyleDynamicPropertiesToolbarComponent
    {
        public bool EnableLineSpacingAndMargins { get; set; }

        public bool EnableVerticalAlignment { get; set; }

        public string IsSubScriptPath { get; set; }

        public string IsSuperScriptPath { get; set; }

        public string LineSpacingPath { get; set; }

        public string MarginPath { get; set; }
    }
}
