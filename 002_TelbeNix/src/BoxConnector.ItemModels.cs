/*
 * Plain data classes that Newtonsoft.Json fills from Box file and folder metadata responses, each
 * property bound to a JSON field by its JsonProperty name. A file or folder holds nested creator,
 * modifier, owner and parent objects that all share BaseFolderEntry's fields. A folder also
 * carries an ItemCollection whose entries have that same shape. Preserve(AllMembers = true) keeps
 * every member from being stripped by the linker, so reflection-based deserialization still finds
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using Foundation;
using TelbeNix.OAuth;

namespace TelbeNix
{
	#region BoxFileModel

	/// <summary>
	/// Object which represents what is contained in a Box file metadata response
	/// </summary>
	[Preserve(AllMembers = true)]
	public class BoxFileModel
	{
		#region public Properties

		[JsonProperty("type")]
		public string Type { get; set; }

		[JsonProperty("id")]
		public string ID { get; set; }

		[JsonProperty("sequence_id")]
		public string SequenceID { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("description")]
		public string Description { get; set; }

		/// <summary>
		/// A long holds file sizes beyond the int range.
		/// </summary>
		[JsonProperty("size")]
		public long Size { get; set; }

		[JsonProperty("path")]
		public string Path { get; set; }

		[JsonProperty("path_id")]
		public string PathID { get; set; }
		
		/// <summary>
		/// With NullValueHandling.Ignore a JSON null is skipped, so the non-nullable DateTime keeps
		/// default(DateTime) instead of deserialization failing on the null.
		/// </summary>
		[JsonProperty("created_at", NullValueHandling = NullValueHandling.Ignore)]
		public DateTime CreatedAt { get; set; }

		[JsonProperty("modified_at", NullValueHandling = NullValueHandling.Ignore)]
		public DateTime ModifiedAt { get; set; }

		[JsonProperty("shared_link_enabled")]
		public bool SharedLinkEnabled { get; set; }

		[JsonProperty("sha1")]
		public string Sha1Hash { get; set; }

		[JsonProperty("created_by")]
		public CreatedBy CreatedBy { get; set; }

		[JsonProperty("modified_by")]
		public ModifiedBy ModifiedBy { get; set; }

		[JsonProperty("owned_by")]
		public OwnedBy OwnedBy { get; set; }

		[JsonProperty("parent")]
		public ParentFolder Parent { get; set; }

#endregion
	}

	[Preserve(AllMembers = true)]
	public class BaseFolderEntry
	{
		#region public Properties

		[JsonProperty("type")]
		public string Type { get; set; }

		[JsonProperty("id")]
		public string ID { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("path")]
		public string Path { get; set; }

		[JsonProperty("size")]
		public long Size { get; set; }
		
		[JsonProperty("modified_at", NullValueHandling = NullValueHandling.Ignore)]
		public DateTime ModifiedAt { get; set; }

#endregion
	}

	/// <summary>
	/// Each empty subclass gives one nested role its own type while reading exactly the fields
	/// declared on BaseFolderEntry.
	/// </summary>
	[Preserve(AllMembers = true)]
	public class CreatedBy : BaseFolderEntry { }

	[Preserve(AllMembers = true)]
	public class ModifiedBy : BaseFolderEntry { }

	[Preserve(AllMembers = true)]
	public class OwnedBy : BaseFolderEntry { }
	
	[Preserve(AllMembers = true)]
	public class ParentFolder : BaseFolderEntry { }

	[Preserve(AllMembers = true)]
	public class BoxFolderItem : BaseFolderEntry { }

	#endregion

	#region BoxFolderModel

	/// <summary>
	/// Properties are set as the JSON gives them; Entries has no initializer, so it stays null when
	/// the response has no entries field.
	/// </summary>
	[Preserve(AllMembers = true)]
	public class ItemCollection
	{
		[JsonProperty("total_count")]
		public int TotalCount { get; set; }

		[JsonProperty("offset")]
		public int Offset { get; set; }

		[JsonProperty("entries")]
		public List<BoxFolderItem> Entries { get; set; }
	}

	/// <summary>
	/// Size and ModifiedAt are declared again with the same JSON names, hiding the BaseFolderEntry
	/// properties, so code holding the object as a BaseFolderEntry reads the base properties
	/// instead.
	/// </summary>
	[Preserve(AllMembers = true)]
	public class BoxFolder : BaseFolderEntry
	{
		#region public Properties

		[JsonProperty("sequence_id")]
		public string SequenceID { get; set; }

		[JsonProperty("created_at", NullValueHandling = NullValueHandling.Ignore)]
		public DateTime CreatedAt { get; set; }
		
		[JsonProperty("modified_at", NullValueHandling = NullValueHandling.Ignore)]
		public DateTime ModifiedAt { get; set; }

		[JsonProperty("description")]
		public string Description { get; set; }

		[JsonProperty("size")]
		public long Size { get; set; }
		
		[JsonProperty("created_by")]
		public CreatedBy CreatedBy { get; set; }

		[JsonProperty("modified_by")]
		public ModifiedBy ModifiedBy { get; set; }
		
		[JsonProperty("parent")]
		public ParentFolder Parent { get; set; }

		/// <summary>
		/// Children are read from the nested item_collection object rather than from fields on the
		/// folder itself.
		/// </summary>
		[JsonProperty("item_collection")]
		public ItemCollection Items { get; set; }
		
#endregion
	}

	#endregion
}
