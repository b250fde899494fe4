using System;
using System.Text;

namespace Mirilix.PDF
{
	public partial class PreferenceKeg
	{
		/// <summary>
		/// The form a cloud account's password or token is written in to the saved account settings: the
		/// Base64 of its UTF-8 text. It keeps the text out of plain sight; it is not encryption.
		/// </summary>
		public string EncodePassword (string pPassword)
		{
			return string.IsNullOrEmpty (pPassword) ? string.Empty : Convert.ToBase64String (Encoding.UTF8.GetBytes (pPassword));
		}

		/// <summary>
		/// Gives back the text EncodePassword wrote.
		/// </summary>
		public string DecodePassword (string pEncoded)
		{
			return string.IsNullOrEmpty (pEncoded) ? string.Empty : Encoding.UTF8.GetString (Convert.FromBase64String (pEncoded));
		}
	}
}
