/*
 * Holds the ordered list of titled sections that the measurements panel displays, each section
 * pairing a heading with the view shown beneath it.
 */
using System;
using System.Collections.Generic;

using AppKit;
using Foundation;


using Mirilix.Apple.Resources;

using PlatformCommon;
using Mac.Common.ToolStrip;
using SelleTro;
using SD = System.Drawing;
using Mac.Common.Application;
using MacUIControls;
using Mirilix.PDF.Measurement;

namespace Mac.Common
{
    public class MeasurementsModel
    {
        #region Constructor
        public MeasurementsModel()
        {
            Sections = new List<MeasurementSection>();
        }
        #endregion

        #region Properties
        public List<MeasurementSection> Sections { get; private set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Sections are kept in the order they are added.
        /// </summary>
        public void Add(MeasurementSection pSection)
        {
            Sections.Add(pSection);
        }
        #endregion
    }

    /// <summary>
    /// MeasurementSection derives from NSObject so an instance can be passed as an item through
    /// AppKit's outline view data source and delegate APIs.
    /// </summary>
    public class MeasurementSection : NSObject
    {
        #region Constructor
        public MeasurementSection(String pTitle, NSView pView)
        {
            Title = pTitle;
            View = pView;
        }
        #endregion

        #region Properties
        public String Title { get; private set; }
        public NSView View { get; private set; }
        #endregion
    }
}
