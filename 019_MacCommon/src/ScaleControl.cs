/*
 * Builds the two scale rows: a base amount field and its unit dropdown on the first row, and an
 * equals sign, a target amount field and its unit dropdown below; user changes are forwarded to
 * the owning scale view's presenter. The unit dropdowns are filled from the measurement manager's
 * base and target unit lists, and a selection is mapped back by index into those same lists. Text
 * edits work as a begin/end pair: the text a field holds when editing starts is cached for that
 * field, and when editing ends the new text and the cached old text go to the presenter together.
 * The base field also has quote characters stripped on each change.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using System.Linq;
using MacUIControls;
using System.Collections.Generic;
using Mirilix.PDF.Measurement;
using Mac.Common.Application;
using Mirilix.Apple.Resources;

namespace Mac.Common
{
	public class ScaleControl : NSView
	{
		/// <summary>
		/// Gap in points between neighbouring controls in the layout format strings; it is also
		/// used to size the row labels.
		/// </summary>
		public const int CONTROL_SPACING = 3;

		private NSTextField m_oBaseScaleBox;
		private NSTextField m_oTargetScaleBox;
		private NSPopUpButton m_oBaseUnitsDropDown;
		private NSPopUpButton m_oTargetUnitsDropDown;
		private BBLabel m_oEqualsSign;
		private ScaleView m_oScaleView;
		private BBLabel m_oScaleLabel;
		private NSLayoutConstraint[] m_oHorizontalConstraints;
		private NSLayoutConstraint[] m_oVerticalConstraints;

		/// <summary>
		/// Text each field held when its editing last began; an end-of-editing event is forwarded
		/// only when its field has an entry here, and the entry stays until the next edit begins.
		/// </summary>
		private Dictionary<NSTextField, string> m_oCachedText;

		public ScaleControl(ScaleView pScaleView, IControlFactory pControlFactory)
		{
			// Marks constraints for update whenever this view's own frame changes, because the
			// observer is registered with this view as the notification object.
			NSNotificationCenter.DefaultCenter.AddObserver (NSView.FrameChangedNotification, FrameChanged, this);
			m_oCachedText = new Dictionary<NSTextField, string> ();

			m_oScaleView = pScaleView;

			TranslatesAutoresizingMaskIntoConstraints = false;

			#region "Subviews"

			m_oBaseScaleBox = pControlFactory.CreateTextField();
            m_oBaseScaleBox.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oBaseScaleBox.EditingEnded += BaseScaleHandleEditingEnded;
			// Only the base field listens to Changed, which strips quote characters as the user
			// types.
			m_oBaseScaleBox.Changed += BaseScaleBoxChanged;
			m_oBaseScaleBox.EditingBegan += TextFieldEditBegan;
			AddSubview (m_oBaseScaleBox);

			m_oTargetScaleBox = pControlFactory.CreateTextField();
            m_oTargetScaleBox.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oTargetScaleBox.EditingEnded += TargetScaleHandleEditingEnded;
			m_oTargetScaleBox.EditingBegan += TextFieldEditBegan;
			AddSubview (m_oTargetScaleBox);

			m_oEqualsSign = new BBLabel (Resources.EqualSign);
			m_oEqualsSign.TranslatesAutoresizingMaskIntoConstraints = false;
			m_oEqualsSign.TextColor = NSColor.White;
			m_oEqualsSign.Alignment = NSTextAlignment.Right;
			AddSubview (m_oEqualsSign);

			m_oScaleLabel = new BBLabel (Resources.StrScaleColon);
			m_oScaleLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			m_oScaleLabel.TextColor = NSColor.White;
			m_oScaleLabel.Alignment = NSTextAlignment.Right;
			AddSubview (m_oScaleLabel);

			CreateBaseUnitDropdown (pControlFactory);
			CreateTargetUnitDropdown (pControlFactory);

			#endregion


			CreateConstraints ();
		}

		/// <summary>
		/// Detaches the same handlers the constructor attached, three on the base field and two on
		/// the target field, so the fields no longer call into this control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			this.m_oBaseScaleBox.EditingEnded -= BaseScaleHandleEditingEnded;
			this.m_oBaseScaleBox.Changed -= BaseScaleBoxChanged;
			this.m_oBaseScaleBox.EditingBegan -= TextFieldEditBegan;

			this.m_oTargetScaleBox.EditingEnded -= TargetScaleHandleEditingEnded;
			this.m_oTargetScaleBox.EditingBegan -= TextFieldEditBegan;

			base.Dispose (disposing);
		}

		private void CreateConstraints()
		{
			#region "Horizontal Constraints"
			//Align the tops of the views for each object in the scale
			//section
			NSLayoutConstraint baseVert = NSLayoutConstraint.Create(m_oBaseScaleBox, NSLayoutAttribute.Top, NSLayoutRelation.Equal, this, NSLayoutAttribute.Top, 1, 0);
			NSLayoutConstraint baseDropdownVert = NSLayoutConstraint.Create (m_oBaseUnitsDropDown, NSLayoutAttribute.Top, NSLayoutRelation.Equal, this, NSLayoutAttribute.Top, 1, 0);

			// The equals sign hangs directly from the bottom of the base field, so it sits on the
			// second row beside the target field.
			NSLayoutConstraint equalsVert = NSLayoutConstraint.Create (m_oEqualsSign, NSLayoutAttribute.Top, NSLayoutRelation.Equal, m_oBaseScaleBox, NSLayoutAttribute.Bottom, 1, 0);
			NSLayoutConstraint scaleLabelVert = NSLayoutConstraint.Create (m_oScaleLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, this, NSLayoutAttribute.Top, 1, 0);

			NSLayoutConstraint[] baseScaleVert = new NSLayoutConstraint[] { baseVert, baseDropdownVert , equalsVert, scaleLabelVert};

			NSLayoutConstraint targetVert = NSLayoutConstraint.Create(m_oTargetScaleBox, NSLayoutAttribute.Top, NSLayoutRelation.Equal, this, NSLayoutAttribute.Top, 1, 0);
			NSLayoutConstraint targetDropDownVert = NSLayoutConstraint.Create (m_oTargetUnitsDropDown, NSLayoutAttribute.Top, NSLayoutRelation.Equal, this, NSLayoutAttribute.Top, 1, 0);

			NSLayoutConstraint[] targetParts = new NSLayoutConstraint[] { targetVert, targetDropDownVert };

			//The target scale box and its units sit below the base scale box
			NSLayoutConstraint dropDownBelowBaseScale = NSLayoutConstraint.Create(m_oTargetScaleBox, NSLayoutAttribute.Top, NSLayoutRelation.Equal, m_oBaseScaleBox, NSLayoutAttribute.Bottom, 1, 6);
			// Both second-row controls start 6 points below the base field's bottom, which gives
			// the target row its offset.
			NSLayoutConstraint dropDownBelowTargetScale = NSLayoutConstraint.Create (m_oTargetUnitsDropDown, NSLayoutAttribute.Top, NSLayoutRelation.Equal, m_oBaseScaleBox, NSLayoutAttribute.Bottom, 1, 6);
			NSLayoutConstraint[] belowBase = new NSLayoutConstraint[] { dropDownBelowBaseScale, dropDownBelowTargetScale };

			//Size the heights of the two labels
			NSLayoutConstraint equalsSignConstraint = NSLayoutConstraint.Create (m_oEqualsSign, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, 0.5f, 6);
			NSLayoutConstraint labelConstraint = NSLayoutConstraint.Create (m_oScaleLabel, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, 0.5f, -6);

			this.AddConstraint (equalsSignConstraint);
			this.AddConstraint (labelConstraint);

			NSMutableDictionary views = NSMutableDictionary.FromObjectsAndKeys
			(
				new NSObject[]{
					m_oBaseScaleBox,
					m_oTargetScaleBox,
					m_oBaseUnitsDropDown,
					m_oTargetUnitsDropDown,
					m_oEqualsSign,
					m_oScaleLabel
				},
				new NSObject[]{
					new NSString("BaseScale"),
					new NSString("TargetScale"),
					new NSString("BaseUnits"),
					new NSString("TargetUnits"),
					new NSString("Equals"),
					new NSString("ScaleLabel")
				}
			);

			this.m_oHorizontalConstraints = NSLayoutConstraint.FromVisualFormat(
				string.Format("|[BaseScale(==60)]-{0}-[BaseUnits]-{0}-[Equals]-{0}-[TargetScale(==60)]-{0}-[TargetUnits]", ScaleControl.CONTROL_SPACING),
				0,
				null,
				views
			);

			m_oHorizontalConstraints = m_oHorizontalConstraints.Concat (baseScaleVert)
				.Concat (targetParts)
				.ToArray ();

			#endregion

			#region "Vertical Constraints"

			// Without a V: prefix these formats lay out each row left to right. The label is
			// LABEL_WIDTH - 6 wide and followed by a 6 point gap, so the amount field starts at
			// LABEL_WIDTH like the precision dropdown. Then come a 3 point gap, an 80 point unit
			// dropdown and 4 points to the right edge, and the amount field takes whatever width
			// is left.
			NSLayoutConstraint[] scaleLabel = NSLayoutConstraint.FromVisualFormat(
				string.Format("|[ScaleLabel(=={1})]-6-[BaseScale]-{0}-[BaseUnits(=={2})]-{3}-|", 
					ScaleControl.CONTROL_SPACING, 
					MeasurementsTab.LABEL_WIDTH - CONTROL_SPACING*2, 
					ScaleView.BUTTON_WIDTH,
					4
					),
				0,
				null,
				views
			);

			NSLayoutConstraint[] message = NSLayoutConstraint.FromVisualFormat(
				string.Format("|[Equals(=={1})]-6-[TargetScale]-{0}-[TargetUnits(=={2})]-{3}-|", 
					ScaleControl.CONTROL_SPACING,
					MeasurementsTab.LABEL_WIDTH - CONTROL_SPACING*2,
					ScaleView.BUTTON_WIDTH,
					4
					),
				0,
				null,
				views
			);

			// The two row layouts are combined with the top-edge, equals-sign and second-row
			// offsets, and all of them are installed together.
			m_oVerticalConstraints = scaleLabel.Concat (message)
				.Concat (baseScaleVert)
				.Concat (belowBase)
				.ToArray();

			AddConstraints (m_oVerticalConstraints);

			#endregion
		}

		#region Properties

		public void FrameChanged(NSNotification pNotification)
		{
			// Only flags the constraints as needing an update; the next layout pass recomputes
			// positions from the installed constraints.
			NeedsUpdateConstraints = true;
		}

		private void TextFieldEditBegan(object sender, EventArgs e)
		{
			// The field is taken from the notification's Object; a null field is ignored by
			// SetCachedTextForField, which leaves any earlier cached value in place.
			NSTextField textField = (sender as NSNotification).Object as NSTextField;
			SetCachedTextForField(textField);
		}

		public void SetCachedTextForField(NSTextField pField)
		{
			// Overwrites any earlier entry for the same field, so only the text from the latest
			// edit start is kept.
			if (pField != null)
				m_oCachedText[pField] = pField.StringValue;
		}

		public void BaseScaleHandleEditingEnded(object sender, EventArgs e)
		{
			String oldValue;

			// No entry means editing never began on this field, so nothing is forwarded; ScaleView
			// also calls this method directly with a null sender, which is never read.
			if (m_oCachedText.TryGetValue (m_oBaseScaleBox, out oldValue))
			{
				BaseScaleEdited (m_oBaseScaleBox.StringValue, oldValue);
			}
		}

		private void BaseScaleBoxChanged(object sender, EventArgs e)
		{
			RemoveIllegalCharacters ();
		}

		public void RemoveIllegalCharacters()
		{
			// Double and single quotes are removed, so typing 12'6" leaves 126 in the field.
			if (m_oBaseScaleBox.StringValue.Contains("\""))
			{
				m_oBaseScaleBox.StringValue = m_oBaseScaleBox.StringValue.Replace ("\"", string.Empty);
			}

			if (m_oBaseScaleBox.StringValue.Contains ("'"))
			{
				m_oBaseScaleBox.StringValue = m_oBaseScaleBox.StringValue.Replace ("'", string.Empty);
			}
		}

		public void TargetScaleHandleEditingEnded(object sender, EventArgs e)
		{
			String oldValue;

			// Same rule as the base field: the edit is forwarded only once a cached start value
			// exists.
			if (m_oCachedText.TryGetValue (m_oTargetScaleBox, out oldValue)) 
			{
				TargetScaleEdited (m_oTargetScaleBox.StringValue, oldValue);
			}
		}

		public NSTextField BaseScale { get{ return m_oBaseScaleBox; } }
		public NSTextField TargetScale { get{ return m_oTargetScaleBox; } }
		public NSPopUpButton BaseUnits { get { return m_oBaseUnitsDropDown; } }
		public NSPopUpButton TargetUnits { get { return m_oTargetUnitsDropDown; } }

		#endregion

		#region Methods

		private void CreateBaseUnitDropdown(IControlFactory pControlFactory)
		{
			m_oBaseUnitsDropDown = pControlFactory.CreateDropdownButton();
            m_oBaseUnitsDropDown.TranslatesAutoresizingMaskIntoConstraints = false;
			m_oBaseUnitsDropDown.Action = new Selector ("BaseUnitsChanged");
			m_oBaseUnitsDropDown.Target = this;

			// Items are added in list order using each unit's ToString text. BaseUnitsChanged maps
			// the selected index back into this same list, and ScaleView.SelectedBaseUnit matches
			// by this title, so both the order and the text must stay stable.
			foreach (MeasureUnit x in AApplicationMac.Core.MeasurementManager.MeasureUnitManager.MeasureUnitsBase)
			{
				m_oBaseUnitsDropDown.AddItem (x.ToString());
			}

			AddSubview (m_oBaseUnitsDropDown);
		}

        private void CreateTargetUnitDropdown(IControlFactory pControlFactory)
		{
			m_oTargetUnitsDropDown = pControlFactory.CreateDropdownButton();
            m_oTargetUnitsDropDown.TranslatesAutoresizingMaskIntoConstraints = false;
			// The selector string must match the Export name on TargetUnitsChanged for the action
			// to arrive.
			m_oTargetUnitsDropDown.Action = new Selector ("TargetUnitsChanged");
			m_oTargetUnitsDropDown.Target = this;

			foreach (var x in AApplicationMac.Core.MeasurementManager.MeasureUnitManager.MeasureUnitsTarget)
			{
				m_oTargetUnitsDropDown.AddItem (x.ToString());
			}

			AddSubview (m_oTargetUnitsDropDown);
		}

		[Export("BaseUnitsChanged")]
		void BaseUnitsChanged()
		{
			// Relies on dropdown index i being MeasureUnitsBase[i], as set up in
			// CreateBaseUnitDropdown.
			var unit = AApplicationMac.Core.MeasurementManager.MeasureUnitManager.MeasureUnitsBase[(int)m_oBaseUnitsDropDown.IndexOfSelectedItem];
			m_oScaleView.Presenter.BaseUnitsItemSelected(unit);
		}

		[Export("TargetUnitsChanged")]
		void TargetUnitsChanged()
		{
			MeasureUnit unit = AApplicationMac.Core.MeasurementManager.MeasureUnitManager.MeasureUnitsTarget [(int)m_oTargetUnitsDropDown.IndexOfSelectedItem];
			m_oScaleView.Presenter.TargetUnitItemSelected (unit);
		}

		void BaseScaleEdited(string pNewValue, string pOldValue)
		{
			// Both the new text and the text cached at edit start are passed on unchanged.
			m_oScaleView.Presenter.BaseScaleEdited (pNewValue, pOldValue);
		}

		void TargetScaleEdited(string pNewValue, string pOldValue)
		{
			m_oScaleView.Presenter.TargetScaleEdited (pNewValue, pOldValue);
		}

		#endregion
	}
}
