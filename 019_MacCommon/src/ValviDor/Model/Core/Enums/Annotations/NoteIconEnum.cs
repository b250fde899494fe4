namespace ValviDor.Model.Core.Enums.Annotations
{
	/// <summary>
	/// The icon a note markup shows. The note dropdown lists every value but NIE_Unknown, in this
	/// order.
	/// </summary>
	public enum NoteIconEnum
	{
		NIE_Unknown,
		NIE_Check,
		NIE_Circle,
		NIE_Comment,
		NIE_Cross,
		NIE_Help,
		NIE_Insert,
		NIE_Key,
		NIE_NewParagraph,
		NIE_Note,
		NIE_Paragraph,
		NIE_RightArrow,
		NIE_RightPointer,
		NIE_Star,
		NIE_UpArrow,
		NIE_UpLeftArrow
	}
}
