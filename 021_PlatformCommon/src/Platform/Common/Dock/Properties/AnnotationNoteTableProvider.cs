namespace Platform.Common.Dock.Properties
{
    using Mirilix.Tabs.Properties;

    /// <summary>
    /// Table provider for Note Annotations Properties Data
    /// </summary>
    public class AnnotationNoteTable : PropertiesTable<IPropertiesTableItems<IPropertiesTableItem>>
    {
        /// <summary>
        /// Constructor to Note properties provider.
        /// </summary>
        public AnnotationNoteTable()
        {
            // The table starts with an empty item collection, filled later.
            Data = new AnnotationNoteItems<IPropertiesTableItem>();
        }
    }

    /// <summary>
    /// Note Annotations Properties Data
    /// </summary>
    public class AnnotationNoteItems<T> : PropertiesTableItems<T> where T : IPropertiesTableItem
    {
        /// <summary>
        /// Constructor for Note Annotation Properties Data.
        /// </summary>
        public AnnotationNoteItems()
        {
            // Items start as an empty list so it is never null before items are added.
            Items = new System.Collections.Generic.List<T>();
        }
    }
}
