using SelleTro;

namespace Platform.Common
{
	/// <summary>
	/// Fixed choices the property panels offer.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// The note icons in the order the icon list shows them: the names PDF gives a note's icon.
		/// </summary>
		public static readonly string[] NOTE_ICONS =
		{
			"Comment", "Key", "Note", "Help", "NewParagraph", "Paragraph", "Insert",
			"Check", "Circle", "Cross", "RightArrow", "RightPointer", "Star", "UpArrow", "UpLeftArrow"
		};

		/// <summary>
		/// A NOTE_ICONS entry to the icon name stored on the note, and back. The names are their own keys.
		/// </summary>
		public static readonly BiDirectionalDictionary<string, string> ICON_KEYS = CreateIconKeys();

		/// <summary>
		/// The font sizes offered, in points; each is a whole number.
		/// </summary>
		public static readonly string[] SUPPORTED_FONT_SIZES =
		{
			"6", "7", "8", "9", "10", "11", "12", "14", "16", "18", "20", "24", "28", "32", "36", "48", "72"
		};

		private static BiDirectionalDictionary<string, string> CreateIconKeys()
		{
			BiDirectionalDictionary<string, string> oKeys = new BiDirectionalDictionary<string, string>();
			foreach (string sIcon in NOTE_ICONS)
			{
				oKeys.Add(sIcon, sIcon);
			}
			return oKeys;
		}
	}
}
