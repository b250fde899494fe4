/*
 * Declares two property attributes for text box settings: the base class holds multiline and label
 * flags, both false by default, and the units variant sets HasLabel to true in its constructor.
 */
using System;

namespace SelleTro.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class TextBoxAttribute : Attribute
    {

        /* Constructors */
        public TextBoxAttribute()
        {
        }

        public bool MultiLine { get; set; }
        public bool HasLabel { get; set; }
    }


    [AttributeUsage(AttributeTargets.Property)]
    public class TextUnitsBoxAttribute : TextBoxAttribute
    {

        /* Constructors */
        public TextUnitsBoxAttribute()
            : base()
        {
            HasLabel = true;
        }
    }
}
