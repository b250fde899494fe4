namespace Mirilix.FilingCabinets.Client
{
    /// <summary>
    /// Which sheet versions an offline package holds; its name goes into the package URLs as
    /// written. The names the service accepts are not known from the code.
    /// </summary>
    public enum PackageOption
    {
    }
}
