namespace ValviDor.Model.Core
{
	/// <summary>
	/// An entry of a drop-down list: the value it stands for and the text shown for it.
	/// </summary>
	public class DropDownItem<T>
	{
		public DropDownItem(T pValue, string pText)
		{
			Value = pValue;
			Text = pText;
		}

		public T Value { get; private set; }

		public string Text { get; private set; }

		public override string ToString()
		{
			return Text;
		}
	}
}
