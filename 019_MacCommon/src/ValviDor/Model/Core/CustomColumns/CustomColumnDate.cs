namespace ValviDor.Model.Core.CustomColumns
{
	/// <summary>
	/// A date custom column. Its default is either none or a custom date the user picks.
	/// </summary>
	public class CustomColumnDate
	{
		public enum DefaultStyle
		{
			None,
			Custom
		}
	}
}
