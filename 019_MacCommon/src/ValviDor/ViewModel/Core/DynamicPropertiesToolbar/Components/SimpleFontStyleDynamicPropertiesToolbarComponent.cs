namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The bold, italic, underline and strike-through buttons of a markup's text.
    /// </summary>
    public class SimpleFontStyleDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public object CanEditSource { get; set; }

        public string IsBoldPath { get; set; }

        public string IsItalicPath { get; set; }

        public string IsStrikeThroughPath { get; set; }

        public string IsUnderlinedPath { get; set; }

        public string IsVisiblePath { get; set; }
    }
}
