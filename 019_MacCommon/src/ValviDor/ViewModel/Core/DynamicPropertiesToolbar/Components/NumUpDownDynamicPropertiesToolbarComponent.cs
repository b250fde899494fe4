namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// A number field with a stepper, bound to one value.
    /// </summary>
    public class NumUpDownDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public NumUpDownDynamicPropertiesToolbarComponent()
        {
            Factor = 1;
        }

        public NumUpDownDynamicPropertiesToolbarComponent(object pSourceObject, string pBindingPath, string pToolTipText, string pCanEditPath,
            decimal pMinimumValue, decimal pMaximumValue, double pIncrement, bool pValueWraps, int pPrecision,
            object pTransactionManager, string pStringFormat, int pFactor)
        {
            SourceObject = pSourceObject;
            BindingPath = pBindingPath;
            ToolTipText = pToolTipText;
            CanEditPath = pCanEditPath;
            MinimumValue = pMinimumValue;
            MaximumValue = pMaximumValue;
            Increment = pIncrement;
            ValueWraps = pValueWraps;
            Precision = pPrecision;
            TransactionManager = pTransactionManager;
            StringFormat = pStringFormat;
            Factor = pFactor;
        }

        public string BindingPath { get; set; }

        /// <summary>
        /// The shown value is the stored value times this.
        /// </summary>
        public int Factor { get; set; }

        public double Increment { get; set; }

        public decimal MaximumValue { get; set; }

        public decimal MinimumValue { get; set; }

        /// <summary>
        /// The number of decimals shown.
        /// </summary>
        public int Precision { get; set; }

        /// <summary>
        /// The text around the number, with {0} where it goes.
        /// </summary>
        public string StringFormat { get; set; }

        public object TransactionManager { get; set; }

        public bool ValueWraps { get; set; }
    }
}
