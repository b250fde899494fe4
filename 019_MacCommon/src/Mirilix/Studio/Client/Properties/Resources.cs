// The Studio client's texts are not here: each property gives back its own key.
namespace Mirilix.Studio.Client.Properties
{
    /// <summary>
    /// The Studio client's strings. No resource table ships with them, so every text is its own key.
    /// </summary>
    public class Resources
    {
        protected Resources()
        {
        }

        public static string ErrStrTheRequestedOperationFailed
        {
            get { return "ErrStrTheRequestedOperationFailed"; }
        }
    }
}
