namespace ValviDor.Model.Core.CustomColumns
{
	/// <summary>
	/// Base of the custom columns that hold a number (number, formula, choice values). A number is
	/// shown plain, as a percentage or as an amount of a currency. No list of currency symbols
	/// ships with the program, so Currency has no values.
	/// </summary>
	public abstract class ACustomColumnNumeric
	{
		public enum Currency
		{
		}

		public enum NumberFormat
		{
			Number,
			Currency,
			Percentage
		}
	}
}
