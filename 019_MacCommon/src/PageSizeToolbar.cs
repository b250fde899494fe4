/*
 * A layer-backed toolbar view whose only content is a white label filling the view. Refresh sets
 * the label to the active page's size in the application's units, or clears it when no page is
 * active.
 */
using System;
using AppKit;
using Mirilix.Core.Application;
using Mirilix.PDF;
using MacUIControls;

namespace Mac.Common
{
    public class PageSizeToolbar : BBViewLayerBacked
    {
        #region ctor(s)

        public PageSizeToolbar()
        {
            SetupUI();
        }
        #endregion

        #region Public Interface

        public BBLabel PageSizeLabel { get; private set; }

        /// <summary>
        /// Width and height are converted from points and formatted to two decimals. With inches as
        /// the unit, a 612 x 792 point page shows "8.50 x 11.00" followed by the unit abbreviation.
        /// </summary>
        public void Refresh()
        {
            var activeDocumentContext = Application.AApplicationMac.Core.ActiveDocumentContext;
            // The null-conditional operator covers a missing document context, so that case also
            // reaches the empty-label branch.
            var page = activeDocumentContext?.ActivePage;

            var hasActivePage = page != null;

            if (hasActivePage)
            {
                PageSizeLabel.StringValue = $"{Application.AApplicationMac.Core.UnitsManager.ConvertPointsToUnits(page.Width).ToString("0.00")} x {Application.AApplicationMac.Core.UnitsManager.ConvertPointsToUnits(page.Height).ToString("0.00")} {APreferences.UnitsEnuToStringAbbreviated(APreferences.Keg.ApplicationUnits)}";
            }
            else
            {
                PageSizeLabel.StringValue = String.Empty;
            }
        }

        #endregion

        #region private methods

        private void SetupUI()
        {
            PageSizeLabel = new BBLabel(String.Empty);
            PageSizeLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            PageSizeLabel.TextColor = NSColor.White;
            AddSubview(PageSizeLabel);
            // The label is constrained to fill the toolbar, so the toolbar's size sets the area
            // the text can use.
            ConstraintUtilities.ApplyFillConstraint(this, PageSizeLabel, this);
        }
        #endregion
    }
}
