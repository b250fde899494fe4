using System.ComponentModel;
using System.Globalization;

namespace ValviDor.Model.Core.CustomColumns
{
	/// <summary>
	/// One item of a choice column: the text offered, the subject it is offered for (empty: every
	/// subject), an optional number it stands for and whether it is the column's default.
	/// </summary>
	public class ChoiceItem : INotifyPropertyChanged
	{
		private string m_sItem;
		private string m_sSubject;
		private bool m_bHasNumericValue;
		private float m_fNumericValue;
		private bool m_bDefault;

		public ChoiceItem(string pItem, string pSubject)
		{
			m_sItem = pItem;
			m_sSubject = pSubject;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public string Item
		{
			get { return m_sItem; }
			set { SetField(ref m_sItem, value, nameof(Item)); }
		}

		public string Subject
		{
			get { return m_sSubject; }
			set { SetField(ref m_sSubject, value, nameof(Subject)); }
		}

		public bool HasNumericValue
		{
			get { return m_bHasNumericValue; }
			set { SetField(ref m_bHasNumericValue, value, nameof(HasNumericValue)); }
		}

		public float NumericValue
		{
			get { return m_fNumericValue; }
			set
			{
				if (SetField(ref m_fNumericValue, value, nameof(NumericValue)))
					OnPropertyChanged(nameof(NumericValueDisplayString));
			}
		}

		/// <summary>
		/// The number as the table shows it, in the current culture.
		/// </summary>
		public string NumericValueDisplayString
		{
			get { return m_fNumericValue.ToString(CultureInfo.CurrentCulture); }
		}

		public bool Default
		{
			get { return m_bDefault; }
			set { SetField(ref m_bDefault, value, nameof(Default)); }
		}

		private bool SetField<T>(ref T pField, T pValue, string pPropertyName)
		{
			if (Equals(pField, pValue))
				return false;

			pField = pValue;
			OnPropertyChanged(pPropertyName);
			return true;
		}

		private void OnPropertyChanged(string pPropertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pPropertyName));
		}
	}
}
