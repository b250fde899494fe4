/*
 * Collects a stamp's subject, author, size, opacity and colors, and hands them to the stamp
 * creator when OK runs. Size is typed in the application's units and converted through the units
 * manager in both directions: a template's size comes in as points and is shown in units, and the
 * typed size goes out as points. OK's availability is recomputed through a shared requery object,
 * which every change of this view model and of the three text fields raises. On success the
 * created path is kept and the dialog closes; on file errors an alert is shown and the dialog
 * stays open.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Mirilix.Apple.Resources;
using Mirilix.Core.Framework;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.GUI;
using ValviDor.Model.Core.Interfaces;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.Printing;
using PlatformCommon;

namespace ValviDor.ViewModel.Core.Stamps
{
	/// <summary>
	/// Makes a new stamp through the stamp creator. Width and height are typed in the
	/// application's units and must be above zero, the opacity is a percentage up to 100, and the
	/// subject must not be empty. Picking a template takes over its size.
	/// </summary>
	public class CreateStampViewModel : WindowViewModel, ICreateStampViewModel
	{
		/// <summary>
		/// Opacity is edited as a percentage and divided by this on the way out, so 75 becomes
		/// 0.75.
		/// </summary>
		private const float FULL_OPACITY = 100f;

		private readonly IStampCreator _creator;
		private readonly UnitsManager _unitsManager;
		private string _selectedTemplateOption;
		private string _subject;
		private string _author;
		/// <summary>
		/// Both text and line start red.
		/// </summary>
		private BBColor _textColor = BBColor.Red;
		private BBColor _lineColor = BBColor.Red;
		/// <summary>
		/// Shared by the change handlers below and by OkCommand.
		/// </summary>
		private readonly Mirilix.Core.Application.CommandRequery _requery = new Mirilix.Core.Application.CommandRequery();

		public CreateStampViewModel(IStampCreator pCreator, UnitsManager pUnitsManager, string pAuthor)
		{
			_creator = pCreator;
			_unitsManager = pUnitsManager;
			_author = pAuthor;

			TemplateOptions = new ObservableCollection<string>(pCreator.GetTemplateNames());
			Width = new ValidatedFloatText(0, 0);
			Height = new ValidatedFloatText(0, 0);
			Opacity = new ValidatedFloatText(FULL_OPACITY, 0);
			// When templates exist, the first is selected at once and fills width and height with
			// its size; with none, the sizes stay as built.
			if (TemplateOptions.Count > 0)
			{
				SelectedTemplateOption = TemplateOptions[0];
			}

			// OK is asked again whenever the subject or a size or the opacity changes.
			PropertyChanged += (pSender, pArgs) => _requery.Raise();
			Width.PropertyChanged += (pSender, pArgs) => _requery.Raise();
			Height.PropertyChanged += (pSender, pArgs) => _requery.Raise();
			Opacity.PropertyChanged += (pSender, pArgs) => _requery.Raise();
			OkCommand = new RelayCommand(pArgs => CreateStamp(), pArgs => CanCreateStamp, _requery);
			CancelCommand = new RelayCommand(pArgs => Close(BBDialogResult.Cancel));
		}

		public ObservableCollection<string> TemplateOptions { get; private set; }

		/// <summary>
		/// Setting a template sets the width and height to the template's size.
		/// </summary>
		public string SelectedTemplateOption
		{
			get { return _selectedTemplateOption; }
			set
			{
				// SetValue returns false for an unchanged value, so picking the same template
				// again leaves a typed size alone.
				if (!SetValue(ref _selectedTemplateOption, value))
				{
					return;
				}
				float width, height;
				// A name the creator has no size for leaves width and height as they are.
				if (_creator.TryGetTemplateSize(value, out width, out height))
				{
					// Points become application units and are rounded to two places for display.
					Width.Text = Format(_unitsManager.ConvertPointsToUnits(width));
					Height.Text = Format(_unitsManager.ConvertPointsToUnits(height));
				}
			}
		}

		public string UnitTypeName => _unitsManager.ApplicationUnitsName;

		public string Subject
		{
			get { return _subject; }
			set { SetValue(ref _subject, value); }
		}

		public string Author
		{
			get { return _author; }
			set { SetValue(ref _author, value); }
		}

		public IValidatedText Width { get; private set; }

		public IValidatedText Height { get; private set; }

		public IValidatedText Opacity { get; private set; }

		public BBColor TextColor
		{
			get { return _textColor; }
			set { SetValue(ref _textColor, value); }
		}

		public BBColor LineColor
		{
			get { return _lineColor; }
			set { SetValue(ref _lineColor, value); }
		}

		public ICommand OkCommand { get; private set; }

		public ICommand CancelCommand { get; private set; }

		/// <summary>
		/// The path of the stamp made, once OK has made it.
		/// </summary>
		public string CreatedStampPath { get; private set; }

		public bool CanCreateStamp
		{
			get
			{
				// Example: subject "  " fails, width 0 fails, and opacity 150 fails; subject
				// "Approved" with width 2, height 1 and opacity 100 passes when all three texts
				// are valid.
				return !string.IsNullOrWhiteSpace(_subject)
					&& Width.IsValid && WidthValue > 0
					&& Height.IsValid && HeightValue > 0
					&& Opacity.IsValid && OpacityValue <= FULL_OPACITY;
			}
		}

		/// <summary>
		/// The cast holds because the constructor only ever assigns ValidatedFloatText to Width,
		/// Height and Opacity.
		/// </summary>
		private float WidthValue => ((ValidatedFloatText)Width).Value;

		private float HeightValue => ((ValidatedFloatText)Height).Value;

		private float OpacityValue => ((ValidatedFloatText)Opacity).Value;

		private void CreateStamp()
		{
			// Checked again so the creator is never called with a blank subject or an out-of-range
			// size.
			if (!CanCreateStamp)
			{
				return;
			}
			try
			{
				// The subject is trimmed but the author is passed as typed. Only here is the
				// opacity scaled to 0 to 1 and the size converted to points.
				CreatedStampPath = _creator.CreateStamp(_subject.Trim(), _author,
					_unitsManager.ConvertUnitsToPoints(WidthValue), _unitsManager.ConvertUnitsToPoints(HeightValue),
					OpacityValue / FULL_OPACITY, _textColor, _lineColor);
			}
			catch (Exception ex) when (ex is System.IO.IOException || ex is UnauthorizedAccessException)
			{
				// Only I/O and access errors are caught, and any other exception leaves the
				// command. Without a DialogService the error passes silently. Either way the
				// dialog stays open and CreatedStampPath is unchanged.
				DialogService?.ShowAlert(Resources.StrStampError, ex.Message, AlertButtons.OK, AlertIcons.Error);
				return;
			}
			Close(BBDialogResult.OK);
		}

		private static string Format(float pValue)
		{
			// The float is rounded as a double to two decimals and formatted in the current
			// culture, so 2.54678 shows as 2.55, or as 2,55 where the culture uses a decimal
			// comma.
			return Math.Round(pValue, 2).ToString(System.Globalization.CultureInfo.CurrentCulture);
		}
	}
}
