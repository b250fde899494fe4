namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The flyout with a local or network file's name, page count, author, dates and size.
    /// </summary>
    public class LocalOrNetworkPDFDocumentInfoComponent : BaseDynamicPropertiesToolbarComponent
    {
        public string FileNamePath { get; set; }

        public string PageCountPath { get; set; }

        public string AuthorPath { get; set; }

        public string CreatedPath { get; set; }

        public string LastModifiedPath { get; set; }

        public string SizePath { get; set; }
    }
}
