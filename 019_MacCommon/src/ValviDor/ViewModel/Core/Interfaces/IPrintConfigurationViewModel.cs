using System.Collections.Generic;
using System.ComponentModel;
using Mirilix.Types.Core.Enums;

namespace ValviDor.ViewModel.Core.Interfaces
{
	/// <summary>
	/// The print settings the print panel's accessory shows: how pages are scaled and placed on
	/// the paper, the custom scale (percent) and offset (in the application's units), and the
	/// rotation.
	/// </summary>
	public interface IPrintConfigurationViewModel : INotifyPropertyChanged
	{
		PrintScaleTypes PrintScaleType { get; set; }

		PrintAlignmentTypes PrintAlignmentType { get; set; }

		IValidatedText Scale { get; }

		IValidatedText X { get; }

		IValidatedText Y { get; }

		string UnitTypeName { get; }

		/// <summary>
		/// The rotations offered, in degrees.
		/// </summary>
		List<object> PrintRotationOptions { get; }

		object SelectedPrintRotation { get; set; }
	}
}
