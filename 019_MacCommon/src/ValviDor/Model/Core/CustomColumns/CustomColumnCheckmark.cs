namespace ValviDor.Model.Core.CustomColumns
{
	/// <summary>
	/// A checkmark custom column. A checkmark column keeps a true/false value per markup, so its
	/// default value is either of the two.
	/// </summary>
	public class CustomColumnCheckmark
	{
		public enum CheckmarkValue
		{
			Unchecked,
			Checked
		}
	}
}
