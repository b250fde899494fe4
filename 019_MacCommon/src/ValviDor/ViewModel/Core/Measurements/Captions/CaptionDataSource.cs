/*
 * Holds the options a measurement caption offers, copied into its own list.
 */
using System.Collections.Generic;

namespace ValviDor.ViewModel.Core.Measurements.Captions
{
    /// <summary>
    /// The options a measurement's caption offers.
    /// </summary>
    public class CaptionDataSource
    {
        public CaptionDataSource(IEnumerable<ICaptionOption> pCaptionOptions)
        {
            // The copy means later changes to the given sequence do not reach CaptionOptions, and
            // a null sequence makes the List constructor throw ArgumentNullException.
            CaptionOptions = new List<ICaptionOption>(pCaptionOptions);
        }

        public List<ICaptionOption> CaptionOptions { get; }
    }
}
