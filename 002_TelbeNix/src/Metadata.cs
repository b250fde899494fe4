using System;
using System.Collections.Generic;
using Foundation;
using Newtonsoft.Json;

namespace TelbeNix
{
	/// <summary>
	/// An entry as the version 1 metadata reply gives it; a folder's reply lists its children in
	/// Contents.
	/// </summary>
	[Preserve(AllMembers = true)]
	public class Metadata
	{
		[JsonProperty("path")]
		public string Path { get; set; }

		[JsonProperty("is_dir")]
		public bool IsDirectory { get; set; }

		[JsonProperty("is_deleted")]
		public bool IsDeleted { get; set; }

		[JsonProperty("modified", NullValueHandling = NullValueHandling.Ignore)]
		public DateTime Modified { get; set; }

		[JsonProperty("bytes")]
		public long Bytes { get; set; }

		[JsonProperty("rev")]
		public string Rev { get; set; }

		[JsonProperty("contents")]
		public List<Metadata> Contents { get; set; }
	}
}
