using System;
using System.Globalization;
using Mirilix.Core.Application.ViewModel;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.Printing
{
	/// <summary>
	/// A number the user types: valid when the text reads as a number (in the user's culture) no
	/// smaller than the minimum. Value is the last valid number.
	/// </summary>
	public class ValidatedFloatText : BaseViewModel, IValidatedText
	{
		private readonly float _minimum;
		private string _text;
		private bool _isValid;

		public ValidatedFloatText(float pValue, float pMinimum)
		{
			_minimum = pMinimum;
			Value = pValue;
			_text = pValue.ToString(CultureInfo.CurrentCulture);
			_isValid = true;
		}

		public event EventHandler IsValidChanged;

		public float Value { get; private set; }

		public string Text
		{
			get { return _text; }
			set
			{
				_text = value;
				float parsed;
				bool valid = float.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out parsed) && parsed >= _minimum;
				if (valid)
					Value = parsed;
				NotifyPropertyChanged(nameof(Text));
				if (valid != _isValid)
				{
					_isValid = valid;
					NotifyPropertyChanged(nameof(IsValid));
					IsValidChanged?.Invoke(this, System.EventArgs.Empty);
				}
			}
		}

		public bool IsValid
		{
			get { return _isValid; }
		}
	}
}
