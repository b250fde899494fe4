namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// A named group of Studio users that can be invited or given rights together.
    /// </summary>
    public class StudioGroup
    {
        public string Name { get; set; }
    }
}
