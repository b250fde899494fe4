/*
 * Converts between a Guid and a 22-character text form: the constructor base64-encodes the Guid's
 * 16 bytes, and TryParse reverses that while also accepting standard Guid strings. Implicit
 * conversions let a ShortGuid stand in for a String or a Guid.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;

namespace Mirilix.Misc
{
  [TypeConverter( typeof( ShortGuidTypeConverter ) )]
  public class ShortGuid
  {
    /// <summary>
    /// 16 bytes need 128 bits but 22 base64 characters hold 132, so the last character's low 4 bits
    /// are zero, allowing only the values 0, 16, 32 and 48.
    /// </summary>
    private static readonly IEnumerable<Char> validLastChars = new List<Char>{ 'A', 'Q', 'g', 'w' };
    private readonly Guid guid;
    private readonly String value;

    public ShortGuid( Guid guid )
    {
      this.guid = guid;
      // 16 bytes encode to 24 characters ending in "=="; dropping that padding and swapping '/'
      // and '+' gives text usable in URLs.
      this.value = Convert.ToBase64String( guid.ToByteArray() ).Substring( 0, 22 ).Replace( "/", "_" ).Replace( "+", "-" );
    }

    public override String ToString()
    {
      return this.value;
    }

    public Guid ToGuid()
    {
      return this.guid;
    }

    public static Boolean TryParse( String shortGuid, out Guid guid )
    {
      guid = Guid.Empty;
      if( Guid.TryParse( shortGuid, out guid ) )
        // it is a standard guid
        return true;

      if( String.IsNullOrWhiteSpace( shortGuid ) || shortGuid.Length != 22 || !validLastChars.Contains( shortGuid[21] ) )
        return false;
      Byte[] buffer;
      try
      {
        // Undoes the character swaps and restores the padding the constructor removed.
        buffer = Convert.FromBase64String( shortGuid.Replace( "_", "/" ).Replace( "-", "+" ) + "==" );
      }
      catch( FormatException )
      {
        return false;
      }
      guid = new Guid( buffer );
      return true;
    }

    public static Boolean TryParse( String shortGuidString, out ShortGuid shortGuid )
    {
      shortGuid = new ShortGuid( Guid.Empty );
      if ( !ShortGuid.TryParse( shortGuidString, out Guid guid ) )
        return false;
      shortGuid = new ShortGuid( guid );
      return true;
    }

    public static implicit operator String( ShortGuid guid )
    {
      return guid.ToString();
    }

    public static implicit operator Guid( ShortGuid shortGuid )
    {
      return shortGuid.guid;
    }

    public static ShortGuid NewShortGuid()
    {
      return new ShortGuid( Guid.NewGuid() );
    }
  }
}
