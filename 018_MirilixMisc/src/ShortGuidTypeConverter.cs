/*
 * Lets code that converts through TypeConverter turn strings into ShortGuid values and back.
 * Strings are parsed with ShortGuid.TryParse, and a ShortGuid becomes text through its ToString.
 * Any other source or destination type falls through to the base TypeConverter, which handles or
 * rejects it.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Mirilix.Misc
{
  /// <summary>
  /// Converts a ShortGuid to and from its text (either the 22-char short form or standard Guid text).
  /// </summary>
  public class ShortGuidTypeConverter : TypeConverter
  {
    public override Boolean CanConvertFrom( ITypeDescriptorContext context, Type sourceType )
    {
      return sourceType == typeof( String ) || base.CanConvertFrom( context, sourceType );
    }

    public override Object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, Object value )
    {
      var text = value as String;
      // Any input that is not a string, null included, goes to the base class, which throws
      // NotSupportedException for a type it cannot convert.
      if( text == null )
        return base.ConvertFrom( context, culture, value );
      // A string that does not parse throws FormatException with the text quoted in the message;
      // no default ShortGuid is returned.
      if( !ShortGuid.TryParse( text, out ShortGuid shortGuid ) )
        throw new FormatException( $"'{text}' is not a ShortGuid." );
      return shortGuid;
    }

    public override Object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType )
    {
      // Only the pair ShortGuid to String is handled here; every other pair, including a null
      // value, goes to the base.
      if( destinationType == typeof( String ) && value is ShortGuid shortGuid )
        return shortGuid.ToString();
      return base.ConvertTo( context, culture, value, destinationType );
    }
  }
}
