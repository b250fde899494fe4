namespace Mirilix.Core.Image
{
    /// <summary>
    /// A source of images looked up by name.
    /// </summary>
    public interface IImages<T> where T : class
    {
        /// <summary>
        /// The image of that name; null when there is none.
        /// </summary>
        T GetImage(string name);
    }
}
