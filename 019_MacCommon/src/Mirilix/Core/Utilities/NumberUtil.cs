using System.Globalization;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Number formatting shared by the protocol code.
    /// </summary>
    public static class NumberUtil
    {
        /// <summary>
        /// Invariant number format: '.' decimal separator, no grouping, whatever the user's locale.
        /// </summary>
        public static readonly NumberFormatInfo NFI = CultureInfo.InvariantCulture.NumberFormat;
    }
}
