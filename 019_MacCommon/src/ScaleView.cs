/*
 * Assembles the measurement scale panel: the scale-entry control, the precision control, a
 * calibrate/recalculate button pair and a store-scale-in-page checkbox, stacked top to bottom and
 * all wired to one presenter. The presenter and control factory are stored before PopulateView
 * runs, because the child controls receive this view and read Presenter and ControlFactory while
 * they are built. The nested button view forwards its button clicks to the presenter, and the
 * selected-unit properties turn the unit dropdowns' titles back into measure units.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using PlatformCommon;
using ObjCRuntime;
using MacUIControls;
using Mirilix.PDF.Measurement;
using Mac.Common.Application;
using Mirilix.Apple.Resources;

namespace Mac.Common
{
    public class ScaleView : NSView
    {
		/// <summary>
		/// Fixed width, in points, of the unit dropdowns in the scale control's rows.
		/// </summary>
		public const int BUTTON_WIDTH = 80;

		private PrecisionControl m_oPrecision;
		private ScaleControl m_oScaleControl;
		private CheckmarkLabelView m_oStoreScaleInPage;

        public ScaleView (MeasurementsPanelPresenter pPresenter, IControlFactory pControlFactory)
        {
      		ControlFactory = pControlFactory; 
			Presenter = pPresenter;
			// Initial size before constraints apply; its 150 point height holds the 135 points
			// that the vertical stack needs.
			Frame = new CGRect (0,0,100,150);
			PopulateView ();
        }

		#region Properties

		public MeasureUnit SelectedBaseUnit
		{
			// Matches units by title rather than by index; when no unit's ToString equals the
			// selected title, List.Find returns the default value.
			get{ return AApplicationMac.Core.MeasurementManager.MeasureUnitManager.MeasureUnitsBase.Find (unit => unit.ToString () == m_oScaleControl.BaseUnits.TitleOfSelectedItem) ; }
		}

		public MeasureUnit SelectedTargetUnit
		{
			get{ return AApplicationMac.Core.MeasurementManager.MeasureUnitManager.MeasureUnitsTarget.Find (unit => unit.ToString () == m_oScaleControl.TargetUnits.TitleOfSelectedItem) ; }
		}

		public CheckmarkLabelView StoreScaleInPage{get{return m_oStoreScaleInPage;}}
		public ScaleControl ScaleControl { get{ return m_oScaleControl; } }
		public PrecisionControl PrecisionControl { get{ return m_oPrecision; } } 
		public NSButton CalibrateButton { get; private set; }
		public NSButton ReCalculateButton { get; private set; }
		public MeasurementsPanelPresenter Presenter { get; private set; }
		public IControlFactory ControlFactory { get; private set; }

		#endregion

        #region Methods

		private void PopulateView()
		{
			m_oStoreScaleInPage = new CheckmarkLabelView (
				Resources.StrStoreScaleInPage, 
				false, 
				(sender, e) => 
				{
					// Runs both end-of-editing handlers, target then base, so text still being
					// typed reaches the presenter before the checkbox change does; each handler
					// forwards only if its field has a cached start value.
					ScaleControl.TargetScaleHandleEditingEnded(null, EventArgs.Empty);
					ScaleControl.BaseScaleHandleEditingEnded(null, EventArgs.Empty);
					Presenter.StoreScaleInPageValueChanged();
				}, 
				new DarkControlFactory());

			m_oStoreScaleInPage.TextColor = NSColor.White;
			m_oStoreScaleInPage.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview (m_oStoreScaleInPage);

			m_oScaleControl = new ScaleControl (this, ControlFactory);
			AddSubview (m_oScaleControl);

			m_oPrecision = new PrecisionControl (this, new DarkControlFactory ());
			AddSubview (m_oPrecision);

			CalibrateRecalculateButton buttons = new CalibrateRecalculateButton (Presenter, ControlFactory);
			AddSubview (buttons);

			CalibrateButton = buttons.CalibrateButton;
			ReCalculateButton = buttons.ReCalculateButton;

			NSMutableDictionary views = NSMutableDictionary.FromObjectsAndKeys
				(
					new NSObject[]{
						m_oStoreScaleInPage, 
						m_oScaleControl,
						m_oPrecision,
						buttons
					},
					new NSObject[]{
						new NSString("StoreScale"),
						new NSString("ScaleControl"),
						new NSString("Precision"),
						new NSString("Calibrate")
					}
				);

			// Stacks the rows from the top: 4 + 50 + 6 + 24 + 6 + 24 + 6 + 15 = 135 points, and
			// the bottom is left unpinned.
			NSLayoutConstraint[] verticalConstraints = NSLayoutConstraint.FromVisualFormat(
				"V:|-4-[ScaleControl(==50)]-6-[Precision(==24)]-6-[Calibrate(==24)]-6-[StoreScale(==15)]",
				0,
				null,
				views
			);
			AddConstraints (verticalConstraints);

			// Width is pinned for the three stacked controls; the checkbox is placed by its left
			// edge instead, below.
			ConstraintUtilities.ApplyEqualWidthConstraint (this, m_oScaleControl, this);
			ConstraintUtilities.ApplyEqualWidthConstraint (this, m_oPrecision, this);
			ConstraintUtilities.ApplyEqualWidthConstraint (this, buttons, this);

			// Insets the checkbox by LABEL_WIDTH so it starts in the same column as the precision
			// dropdown, the amount fields and the calibrate button.
			NSLayoutConstraint storeScaleLeft = NSLayoutConstraint.Create (m_oStoreScaleInPage, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1, Common.MeasurementsTab.LABEL_WIDTH);
			AddConstraint (storeScaleLeft);
		}

        #endregion
		/// <summary>
		/// Holds the Calibrate and Recalculate buttons side by side, targets their actions at
		/// itself and forwards the clicks to the presenter.
		/// </summary>
		private class CalibrateRecalculateButton : NSView
		{
			public CalibrateRecalculateButton(MeasurementsPanelPresenter pPresenter, IControlFactory pFactory)
			{
				ControlFactory = pFactory; 

				TranslatesAutoresizingMaskIntoConstraints = false;

				Presenter = pPresenter;

				CalibrateButton = BuildCalibrateButton ();
				ReCalculateButton = BuildRecalculateButton ();

				// Vertical constraints
				NSLayoutConstraint calibrateVert = NSLayoutConstraint.Create (CalibrateButton, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0);
				NSLayoutConstraint recalculateVert = NSLayoutConstraint.Create (ReCalculateButton, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0);
				AddConstraints (new NSLayoutConstraint[]{calibrateVert, recalculateVert});

				NSMutableDictionary views = NSMutableDictionary.FromObjectsAndKeys
					(
						new NSObject[]{
							CalibrateButton, 
							ReCalculateButton
						},
						new NSObject[]{
							new NSString("Calibrate"),
							new NSString("Recalculate")
						}
					);

				// After a LABEL_WIDTH inset the two buttons share the remaining width equally,
				// with a 4 point gap and a 4 point right margin, so each button is (width -
				// LABEL_WIDTH - 8) / 2 points wide.
				NSLayoutConstraint[] horizontalConstraints = NSLayoutConstraint.FromVisualFormat(
					string.Format("|-{0}-[Calibrate(==Recalculate)]-4-[Recalculate]-{2}-|", MeasurementsTab.LABEL_WIDTH, BUTTON_WIDTH, 4),
					0,
					null,
					views
				);
				AddConstraints (horizontalConstraints);
			}


			#region Properties
			public NSButton CalibrateButton { get; private set; }
			public NSButton ReCalculateButton { get; private set; }
			public MeasurementsPanelPresenter Presenter { get; private set; }
			public IControlFactory ControlFactory { get; private set; }
			#endregion

			#region Methods

		    private NSButton BuildCalibrateButton()
			{
                var theButton = ControlFactory.CreateButton();
                theButton.TranslatesAutoresizingMaskIntoConstraints = false;

				theButton.BezelStyle = NSBezelStyle.Rounded;
				theButton.Title = Resources.StrFeatureMeasureCalibrate;
				// The action selectors here and in BuildRecalculateButton must match the Export
				// names below.
				theButton.Action = new Selector ("Calibrate");
				theButton.Target = this;

				AddSubview (theButton);
				return theButton;
			}

			private NSButton BuildRecalculateButton()
			{
                var theButton = ControlFactory.CreateButton();
                theButton.TranslatesAutoresizingMaskIntoConstraints = false;

				theButton.BezelStyle = NSBezelStyle.Rounded;
				theButton.Title = Resources.StrRecalculate;
				theButton.Action = new ObjCRuntime.Selector ("Recalculate");
				theButton.Target = this;

				AddSubview (theButton);

				return theButton;
			}

			[Export ("Calibrate")]
			private void Calibrate()
			{
				Presenter.Calibrate ();
			}

			[Export ("Recalculate")]
			private void Recalculate()
			{
                // Taking first responder away from any text field still being edited ends that
                // edit, so its end-of-editing handler forwards the typed value before the
                // recalculation runs.
                AApplicationMac.Core.MainViewController.Window.MakeFirstResponder(this);
				Presenter.Recalculate ();
			}
			#endregion
		}
    }
}
