namespace ValviDor.Model.Core
{
    /// <summary>
    /// The running measurement totals. Each kind has the value of the measurement being taken
    /// now (Current…) and the sum of the finished ones (Total…); the values are in the units of
    /// the measure they were taken with, angles in degrees.
    /// </summary>
    public class MeasurementTotalsModel
    {
        public float CurrentLength { get; set; }
        public float TotalLength { get; set; }

        public float CurrentPolylength { get; set; }
        public float TotalPolylength { get; set; }

        public float CurrentPerimeter { get; set; }
        public float TotalPerimeter { get; set; }

        public float CurrentArea { get; set; }
        public float TotalArea { get; set; }

        public float CurrentVolume { get; set; }
        public float TotalVolume { get; set; }

        public float CurrentRadius { get; set; }
        public float TotalRadius { get; set; }

        public float CurrentAngle { get; set; }
        public float TotalAngle { get; set; }

        public int CurrentCount { get; set; }
        public int TotalCount { get; set; }
    }
}
