namespace MacUIControls
{
	/// <summary>
	/// Label whose tooltip is its whole text, for texts that may be cut short in the label.
	/// </summary>
	public class BBLabelWithTooltip : BBLabel
	{
		public BBLabelWithTooltip(string pTitle) : base(pTitle)
		{
			ToolTip = pTitle;
		}
	}
}
