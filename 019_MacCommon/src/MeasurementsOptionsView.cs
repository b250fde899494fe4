/*
 * Options panel with two checkmarks bound to the MeasurementManager's MakeAnnotation and
 * SnapOrthogonal flags, laid out by OptionsView.
 */
using AppKit;
using Mirilix.Common;

namespace Mac.Common
{
	public class MeasurementsOptionsView : OptionsView
	{
		#region Constructors

		public MeasurementsOptionsView()
		{
			TranslatesAutoresizingMaskIntoConstraints = false;

			// The initial checkmark state is read once here. The handler inverts the manager's
			// current flag rather than reading the checkmark.
			MakeAnnotation = AddOption(Mirilix.Apple.Resources.Resources.StrMakeAnnotation, Application.AApplicationMac.Core.MeasurementManager.MakeAnnotation, (sender, e) =>
			{
				Application.AApplicationMac.Core.MeasurementManager.MakeAnnotation = !Application.AApplicationMac.Core.MeasurementManager.MakeAnnotation;
			});

			SnapOrthogonal = AddOption(Mirilix.Apple.Resources.Resources.StrSnapOrthogonal, Application.AApplicationMac.Core.MeasurementManager.SnapOrthogonal, (sender, e) =>
			{
				Application.AApplicationMac.Core.MeasurementManager.SnapOrthogonal = !Application.AApplicationMac.Core.MeasurementManager.SnapOrthogonal;
			});

			// Must run after every AddOption, because only options already added are laid out.
			// LABEL_WIDTH becomes each option's left inset, and the frame is 2 × (15 + 5) = 40
			// tall.
			AddOptions(MeasurementsTab.LABEL_WIDTH);
		}

		#endregion

		#region Public Properties

		public CheckmarkLabelView MakeAnnotation
		{
			get;
			private set;
		}

		public CheckmarkLabelView SnapOrthogonal
		{
			get;
			private set;
		}

		#endregion
	}
}
