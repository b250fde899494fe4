/*
 * Declares a property attribute that takes column names as a params list and adds header and label
 * settings.
 */
using System;

namespace SelleTro.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class TableAttribute : Attribute
    {
        private string[] m_oColumns;

        /* Constructors */
        public TableAttribute (params string[] pColumns)
        {
            // The array is kept as given, so calling the constructor with no arguments leaves
            // Columns as an empty array.
            m_oColumns = pColumns;
        }

        public string[] Columns { get { return m_oColumns; } }
        public bool ShowHeader { get; set; }
        public string Label { get; set; }
    }
}
