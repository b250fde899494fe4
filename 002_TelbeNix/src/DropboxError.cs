using Foundation;
using Newtonsoft.Json;

namespace TelbeNix
{
	/// <summary>
	/// A reply that carries an "error" text instead of the data asked for.
	/// </summary>
	[Preserve(AllMembers = true)]
	public class DropboxError
	{
		[JsonProperty("error")]
		public string Error { get; set; }
	}
}
