using System.Collections.Generic;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Types.Core.Enums;
using ValviDor.Model.Core.Interfaces;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.Printing
{
	/// <summary>
	/// The print settings: pages fit the paper and are centred until the user chooses otherwise;
	/// the custom scale is a percent (more than 0) and the custom offset is in the application's
	/// units. Rotation is 0, 90, 180 or 270 degrees.
	/// </summary>
	public class PrintConfigurationViewModel : BaseViewModel, IPrintConfigurationViewModel
	{
		private PrintScaleTypes _printScaleType = PrintScaleTypes.FitToPaper;
		private PrintAlignmentTypes _printAlignmentType = PrintAlignmentTypes.CenterOnPaper;
		private object _selectedPrintRotation;

		public PrintConfigurationViewModel(IAppUnitConverter pConverter)
		{
			UnitTypeName = pConverter.ApplicationUnitsName;
			Scale = new ValidatedFloatText(100f, float.Epsilon);
			X = new ValidatedFloatText(0f, float.MinValue);
			Y = new ValidatedFloatText(0f, float.MinValue);
			PrintRotationOptions = new List<object> { 0, 90, 180, 270 };
			_selectedPrintRotation = PrintRotationOptions[0];
		}

		public PrintScaleTypes PrintScaleType
		{
			get { return _printScaleType; }
			set { _printScaleType = value; NotifyPropertyChanged(nameof(PrintScaleType)); }
		}

		public PrintAlignmentTypes PrintAlignmentType
		{
			get { return _printAlignmentType; }
			set { _printAlignmentType = value; NotifyPropertyChanged(nameof(PrintAlignmentType)); }
		}

		public IValidatedText Scale { get; private set; }

		public IValidatedText X { get; private set; }

		public IValidatedText Y { get; private set; }

		public string UnitTypeName { get; private set; }

		public List<object> PrintRotationOptions { get; private set; }

		public object SelectedPrintRotation
		{
			get { return _selectedPrintRotation; }
			set { _selectedPrintRotation = value; NotifyPropertyChanged(nameof(SelectedPrintRotation)); }
		}
	}
}
