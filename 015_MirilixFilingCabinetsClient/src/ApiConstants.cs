/*
 * Holds relative API paths and the JSON media type as compile-time string constants.
 */
namespace Mirilix.FilingCabinets.Client
{
    internal class ApiConstants
    {
        internal const string FilingCabinetApiUri = "api";
        internal const string UserUri = "api/users";
        internal const string CabinetUri = "api/FilingCabinets";
        internal const string JsonContentType = "application/json";
    }
}
