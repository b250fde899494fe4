namespace Mirilix.Core.Registration
{
    /// <summary>
    /// A product code, as the numbers the callers pass (807 on this platform). The first commit
    /// names none of them, so no member is declared.
    /// </summary>
    public enum ProductCodeEnum
    {
    }
}
