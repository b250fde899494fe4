/*
 * Shows a right-aligned precision label beside a dropdown and turns a dropdown choice into a
 * precision change sent through the owning scale view's presenter. SetPrecisionItems fills the
 * dropdown and SetPrecision selects an entry by its title. When the user picks an item, the
 * exported action fetches the precision list again from the measurement manager and reads the
 * entry at the selected index.
 */
using System;
using Foundation;
using AppKit;
using ObjCRuntime;
using MacUIControls;
using Mirilix.PDF.Measurement;
using Mirilix.Apple.Resources;
using Mac.Common.Application;

namespace Mac.Common
{
    public class PrecisionControl : NSView
    {
		private NSPopUpButton m_oDropDown;
		private BBLabel m_oLabel;
		private ScaleView m_oScaleView;

		public PrecisionControl (ScaleView pScaleView, IControlFactory pControlFactory)
		{
			m_oScaleView = pScaleView;

			TranslatesAutoresizingMaskIntoConstraints = false;

			m_oLabel = new BBLabel (Resources.StrPrecisionColon);
			m_oLabel.Alignment = NSTextAlignment.Right;
			m_oLabel.TextColor = NSColor.White;
			m_oLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			this.AddSubview (m_oLabel);

			CreateDropDown (pControlFactory);

			NSMutableDictionary views = NSMutableDictionary.FromObjectsAndKeys
			(
				new NSObject[]{
					m_oLabel,
					m_oDropDown
				},
				new NSObject[]{
					new NSString("Label"),
					new NSString("Dropdown")
				}
			);

			// The label is LABEL_WIDTH - 4 wide and is followed by a 4 point gap, so the dropdown
			// starts exactly LABEL_WIDTH from the left edge, in the same column as the other scale
			// rows, and then stretches to 4 points from the right edge.
			NSLayoutConstraint[] horizontalConstraints = NSLayoutConstraint.FromVisualFormat(
				string.Format("|[Label(=={0})]-4-[Dropdown]-{1}-|", MeasurementsTab.LABEL_WIDTH - 4, 4),
				0,
				null,
				views
				);
			this.AddConstraints (horizontalConstraints);

			//Match the label height to this view
			ConstraintUtilities.ApplyEqualHeightConstraint (this, m_oLabel, this);

			NSLayoutConstraint vert = NSLayoutConstraint.Create (m_oDropDown, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0);
			AddConstraint (vert);
		}

		#region Properties
		public NSPopUpButton PrecisionDropDown { get{ return m_oDropDown; } }
		#endregion

		#region Methods
		private void CreateDropDown(IControlFactory pControlFactory)
		{
			m_oDropDown = pControlFactory.CreateDropdownButton();
			m_oDropDown.TranslatesAutoresizingMaskIntoConstraints = false;
			// The selector string must match the Export name on PrecisionItemSelected, or the
			// dropdown's action will not reach this view.
			m_oDropDown.Action = new Selector ("PrecisionItemSelected");
			m_oDropDown.Target = this;
			AddSubview (m_oDropDown);
		}

		public void SetPrecisionItems(APrecision[] pItems)
		{
			m_oDropDown.RemoveAllItems ();

			foreach (APrecision x in pItems)
			{
				m_oDropDown.AddItem (x.Display);
			}
		}

		public void SetPrecision(string pPrecision)
		{
			m_oDropDown.SelectItem (pPrecision);
		}

		[Export("PrecisionItemSelected")]
		public void PrecisionItemSelected()
		{
			MeasureUnit targetUnit = AApplicationMac.Core.MeasurementManager.PageScale != null ?
				AApplicationMac.Core.MeasurementManager.PageScale.TargetUnits :
				AApplicationMac.Core.MeasurementManager.CurrentTargetUnit;
			// The selected index only picks the right precision if this list holds the same items,
			// in the same order, as those last passed to SetPrecisionItems; the unit is the page
			// scale's target unit when a page scale exists, otherwise the current target unit.
			APrecision[] convertiblePrecision = AApplicationMac.Core.MeasurementManager.GetPrecisionItems (targetUnit);

			APrecision precision = convertiblePrecision [m_oDropDown.IndexOfSelectedItem];

			m_oScaleView.Presenter.DoScaleEdited (
				() => AApplicationMac.Core.MeasurementManager.CurrentTargetUnit.Precision = precision,
				precision);
		}
			
		#endregion
    }
}
