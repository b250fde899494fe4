namespace SelleTro.Stamp
{
    /// <summary>
    /// Marks a class that holds a stream of "TS" stamp drawing commands (the V1 Acrobat Toolkit
    /// extensions that ATSChannel draws).
    /// </summary>
    public interface ITSStream
    {
    }
}
