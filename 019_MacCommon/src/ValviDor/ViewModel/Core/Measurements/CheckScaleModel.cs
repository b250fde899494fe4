namespace ValviDor.ViewModel.Core.Measurements
{
    /// <summary>
    /// Checks that what is about to be measured has a scale, and asks for one when it has not.
    /// </summary>
    public abstract class CheckScaleModel : ViewModel
    {
        /// <summary>
        /// True when the scale is set and nothing had to be asked; pAlwaysAsk asks even then
        /// (the set-scale command).
        /// </summary>
        public abstract bool CheckScale(bool pAlwaysAsk);
    }
}
