namespace ValviDor.Model.Core.Enums.Annotations
{
	/// <summary>
	/// How a hyperlink markup is drawn. Invisible hides its colour; None and UnderlineTextBottom
	/// have no line thickness.
	/// </summary>
	public enum HyperlinkStyleEnum
	{
		None,
		Invisible,
		UnderlineTextBottom
	}
}
