using System;
using System.Reactive;
using AppKit;
using Foundation;
using MacUIControls;
using PlatformCommon;
using Mirilix.PDF;
using Mirilix.Apple.Resources;
using Mac.Common.Application;
using Mirilix.Core.PDF;
using CoreGraphics;

namespace Mac.Common
{
	/// <summary>
	/// A base dialog for dialogs that have a page size field and a page count field
	/// </summary>
	public class InsertPageBaseDialog : BBPanel
	{
		#region Members

		#endregion

		#region Ctors/Dtor

		/// <summary>
		/// Convenience constructor to give us a shell of a dialog
		/// </summary>
		/// <param name="pTitle">The dialog title</param>
		public InsertPageBaseDialog (string pTitle) : base (pTitle)
		{
			// Setup the controls
			this.SetupControls (pTitle);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Document the page is being inserted into
		/// </summary>
		/// <value>The document.</value>
		public Document Document { get; protected set; }

		#endregion

		#region Protected Properties

		/// <summary>
		/// Field for page width
		/// </summary>
		/// <value>The width field.</value>

		protected NSTextField WidthField { get; set; }

		/// <summary>
		/// Field for page height
		/// </summary>
		/// <value>The height field</value>
		protected NSTextField HeightField { get; set; }

		/// <summary>
		/// Field for page count
		/// </summary>
		/// <value>The page count field.</value>
		protected BBNumericUpDown PageCountField { get; set; }

		/// <summary>
		/// A radio to select portrait or landscape
		/// </summary>
		/// <value>The portrait landscape radio.</value>
		protected NSMatrix PortraitLandscapeRadio { get; set; }

		/// <summary>
		/// Gets the width of the dialog.
		/// </summary>
		/// <value>The width.</value>
		protected override int Width {
			get { return 400; }
		}

		/// <summary>
		/// Gets the height of the dialog.
		/// </summary>
		/// <value>The height.</value>
		protected override int Height {
			get { return 200; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance has cancel button.
		/// </summary>
		/// <value><c>true</c> if this instance has cancel button; otherwise, <c>false</c>.</value>
		protected override bool HasCancelButton {
			get { return true; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Setups the controls.
		/// </summary>
		/// <param name="pTitle">The title of the dialog.</param>
		private void SetupControls (string pTitle)
		{
			#region Width

			var oWidthLabel = new BBLabel (Resources.StrWidthColon);
			oWidthLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			ContentView.AddSubview (oWidthLabel);

			var oHeightLabel = new BBLabel (Resources.StrHeightColon);
			oHeightLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			ContentView.AddSubview (oHeightLabel);

			var oUnitLabel = new BBLabel (APreferences.UnitsEnuToString (APreferences.Keg.ApplicationUnits));
			oUnitLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			ContentView.AddSubview (oUnitLabel);

			// Setup field formatter
			var f = new NSNumberFormatter ();
			f.NumberStyle = NSNumberFormatterStyle.Decimal;
			f.MaximumFractionDigits = 4;

			WidthField = new NSTextField ();
			WidthField.TranslatesAutoresizingMaskIntoConstraints = false;
			var defaultWidth = APreferences.Keg.DefaultPageWidth;
			// Dividing by 1/72 is multiplying by 72, so the stored default is read as inches and
			// turned into points. A default width of 8.5 becomes 612 points before conversion into
			// the display units.
			var defaultWidthUnits = (defaultWidth / (1.0f / 72.0f));
			WidthField.FloatValue = AApplicationMac.Core.UnitsManager.ConvertPointsToUnits (defaultWidthUnits);
			ContentView.AddSubview (WidthField);
			// One formatter is shared by both size fields, so changing its fraction digits affects
			// width and height together.
			WidthField.Formatter = f;

			HeightField = new NSTextField ();
			HeightField.TranslatesAutoresizingMaskIntoConstraints = false;
			var defaultHeight = APreferences.Keg.DefaultPageHeight;
			// Same inches-to-points step as the width: a height of 11 becomes 792 points.
			var defaultHeightUnits = (defaultHeight / (1.0f / 72.0f));
			HeightField.FloatValue = AApplicationMac.Core.UnitsManager.ConvertPointsToUnits (defaultHeightUnits);
			ContentView.AddSubview (HeightField);
			HeightField.Formatter = f;

			#endregion

			#region Count

			var oCountLabel = new BBLabel (Resources.StrPageCountColon);
			oCountLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			ContentView.AddSubview (oCountLabel);

			PageCountField = new BBNumericUpDown (new CGRect (0, 0, 60, 20));
			PageCountField.TranslatesAutoresizingMaskIntoConstraints = false;
			// The count is kept between 1 and 1000 and starts at 1. ValidateFields still rejects a
			// count of zero or less in case the control returns such a value.
			PageCountField.Min = 1;
			PageCountField.Max = 1000;
			PageCountField.SetValue (1);
			ContentView.AddSubview (PageCountField);

			#endregion

			#region Portrait/Landscape

			var oCell = new NSButtonCell ();
			oCell.SetButtonType (NSButtonType.Radio);

			// One row, two columns: cell 0 is portrait and cell 1 is landscape. RadioSelected
			// compares by title, so the titles must stay distinct.
			PortraitLandscapeRadio = new NSMatrix (new CGRect (0, 0, 119, 20), NSMatrixMode.Radio, oCell, 1, 2);
			PortraitLandscapeRadio.CellSize = new CGSize (119, 20);
			PortraitLandscapeRadio.TranslatesAutoresizingMaskIntoConstraints = false;
			PortraitLandscapeRadio.Cells [0].Title = Resources.StrPortrait;
			PortraitLandscapeRadio.Cells [1].Title = Resources.StrLandscape;
			// The selector string must match the Export name on RadioSelected, or clicks will not
			// reach the handler.
			PortraitLandscapeRadio.Action = new ObjCRuntime.Selector ("RadioSelected");	
			ContentView.AddSubview (PortraitLandscapeRadio);

			#endregion

			#region AutoLayout

			// Setup the Visual Format Layout Constraints for the labels and their corresponding fields
			var lcwl = NSLayoutConstraint.Create (oWidthLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, TitleField, NSLayoutAttribute.Bottom, 1, 20);
			var lchl = NSLayoutConstraint.Create (oHeightLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, oWidthLabel, NSLayoutAttribute.Top, 1, 0);

			var cswf = NSLayoutConstraint.Create (WidthField, NSLayoutAttribute.Top, NSLayoutRelation.Equal, oWidthLabel, NSLayoutAttribute.Top, 1, 0);
			var cshf = NSLayoutConstraint.Create (HeightField, NSLayoutAttribute.Top, NSLayoutRelation.Equal, oWidthLabel, NSLayoutAttribute.Top, 1, 0);

			var cvpcf = NSLayoutConstraint.Create (PageCountField, NSLayoutAttribute.Top, NSLayoutRelation.Equal, PortraitLandscapeRadio, NSLayoutAttribute.Bottom, 1, 20);
			var cvpcl = NSLayoutConstraint.Create (oCountLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, PageCountField, NSLayoutAttribute.Top, 1, 0);

			// The radio sits 20 points below the width label, and the page count sits 20 points
			// below the radio. This gives the vertical order size, orientation, count.
			var cvrpl = NSLayoutConstraint.Create (PortraitLandscapeRadio, NSLayoutAttribute.Top, NSLayoutRelation.Equal, oWidthLabel, NSLayoutAttribute.Bottom, 1, 20);
			// A multiplier of 0 ignores the label's height, which fixes the radio's height at 20.
			var cvrpr = NSLayoutConstraint.Create (PortraitLandscapeRadio, NSLayoutAttribute.Height, NSLayoutRelation.Equal, oWidthLabel, NSLayoutAttribute.Height, 0, 20);

			var cpuc = NSLayoutConstraint.Create (oUnitLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, TitleField, NSLayoutAttribute.Bottom, 1, 20);

			ContentView.AddConstraints (new [] {
				lcwl, lchl, 
				cswf, cshf,
				cvpcf, cvpcl,
				cvrpl, cvrpr, cpuc});

			// Setup the Visual Format Layout Constraints for the normal view width
			NSDictionary<NSString,NSView> dicDim = NSMutableDictionary<NSString,NSView>.FromObjectsAndKeys (new NSView[] { oWidthLabel, oHeightLabel, WidthField, HeightField, PortraitLandscapeRadio, oUnitLabel }, new NSString[] { new NSString ("WidthLabel"), new NSString ("HeightLabel"), new NSString ("WidthField"), new NSString ("HeightField"), new NSString ("PortraitRadio"), new NSString ("UnitsLabel") });
			// The units label follows the height field, so the entered values are read in the
			// application's current units.
			var cvhdim = NSLayoutConstraint.FromVisualFormat ("|-60-[WidthLabel(==50)]-5-[WidthField(==60)]-20-[HeightLabel(==50)]-5-[HeightField(==60)]-4-[UnitsLabel]", 0, null, dicDim);
			ContentView.AddConstraints (cvhdim);

			// Setup the Visual Format Layout Constraints for the PageCount label
			NSDictionary<NSString,NSView> dicPageCount = NSMutableDictionary<NSString,NSView>.FromObjectsAndKeys (new NSView[] { oCountLabel, PageCountField }, new NSString[] { new NSString ("PageCountLabel"), new NSString ("PageCountField") });
			var cvhdimPageCount = NSLayoutConstraint.FromVisualFormat ("|-60-[PageCountLabel(==90)]-5-[PageCountField(==60)]", 0, null, dicPageCount);
			ContentView.AddConstraints (cvhdimPageCount);

			// Setup the layout constraints for horizontally positioning the portrait / landscape selectors
			var cPortraitLandscape = NSLayoutConstraint.FromVisualFormat ("|-60-[PortraitRadio]|", 0, null, dicDim);
			ContentView.AddConstraints (cPortraitLandscape);

			#endregion
		}

		/// <summary>
		/// Handles the Radio Button Selected action
		/// </summary>
		[Export ("RadioSelected")]
		void RadioSelected ()
		{
			// Validation runs first, so an invalid field shows an error and leaves the values as
			// they were.
			if (ValidateFields ()) {
				var width = WidthField.FloatValue;
				var height = HeightField.FloatValue;

				var min = Math.Min (width, height);
				var max = Math.Max (width, height);

				// Portrait puts the smaller side as width; landscape puts the larger side first.
				// For 612 by 792, landscape gives 792 by 612.
				if (PortraitLandscapeRadio.SelectedCell.Title == Resources.StrPortrait) {
					WidthField.FloatValue = min;
					HeightField.FloatValue = max;
				} else {
					WidthField.FloatValue = max;
					HeightField.FloatValue = min;
				}
			}
		}

		/// <summary>
		/// Validates the fields.
		/// </summary>
		/// <returns><c>true</c>, if fields were validated, <c>false</c> otherwise.</returns>
		public bool ValidateFields ()
		{
			// The negated comparison also rejects NaN, since NaN > 0 is false.
			if (!(WidthField.FloatValue > 0)) {
				AApplicationMac.Core.ShowErrorAlert (Resources.StrError, Resources.StrEnterValidWidth);
				return false;
			}

			if (!(HeightField.FloatValue > 0)) {
				AApplicationMac.Core.ShowErrorAlert (Resources.StrError, Resources.StrEnterValidHeight);
				return false;
			}

			var iPageCount = (int)PageCountField.GetValue ();
			if (iPageCount <= 0) {
				AApplicationMac.Core.ShowErrorAlert (Resources.StrError, Resources.StrEnterValidPageCount);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Gets the width text as a float of inches from a text box that is in the current units
		/// </summary>
		/// <returns>The width in inches.</returns>
		protected float GetWidthInInches ()
		{
			// Units are converted to points and then divided by 72 points per inch. For example,
			// 612 points gives 8.5 inches.
			return AApplicationMac.Core.UnitsManager.ConvertUnitsToPoints (WidthField.FloatValue) * (1.0f / 72.0f);
		}

		/// <summary>
		/// Gets the height text as a float of inches from a text box that is in the current units
		/// </summary>
		/// <returns>The height in inches.</returns>
		protected float GetHeightInInches ()
		{
			// Height takes the same path as width: 792 points gives 11 inches.
			return AApplicationMac.Core.UnitsManager.ConvertUnitsToPoints (HeightField.FloatValue) * (1.0f / 72.0f);
		}

		#endregion
	}
}
