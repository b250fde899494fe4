using System;
using Mirilix.Common.Utilities;
using Mirilix.MacCommon.Properties;
using ValviDor.Model.Core.Enums.Annotations;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Note
{
	/// <summary>
	/// The note dropdown list item.
	/// </summary>
	public class NoteTypeDropdownListItem : IEquatable<NoteTypeDropdownListItem>
	{
		/// <summary>
		/// Create a new dropdown item backed by the specified note type enum.
		/// </summary>
		/// <param name="pNoteIconEnum"> The backing note type icon.</param>
		/// <param name="pIcon"> The icon shape.</param>
		public NoteTypeDropdownListItem(
			NoteIconEnum pNoteIconEnum,
			ThemedIcon pIcon)
		{
			// The icon may be null.
			NoteIconEnum = pNoteIconEnum;
			Icon = pIcon;

		}

		/// <summary>
		/// Gets the backing icon associated with the dropdown item.
		/// </summary>
		public ThemedIcon Icon { get; set; }

		/// <summary>
		/// Gets the note icon enum this dropdown item represents.
		/// </summary>
		public NoteIconEnum NoteIconEnum { get; }

		/// <summary>
		/// Indicates whether the current object is equal to another object of the same type.
		/// </summary>
		/// <param name="other">An object to compare with this object.</param>
		public bool Equals(NoteTypeDropdownListItem other)
		{
			// Equality depends only on the enum value, so two items with different icons are
			// equal.
			if (other == null)
				return false;
			if (ReferenceEquals(this, other))
				return true;
			return this.NoteIconEnum == other.NoteIconEnum;
		}

		/// <summary>
		/// Override for GetHashCode
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// Hashes the same value that Equals compares, so equal items give equal hashes.
			return NoteIconEnum.GetHashCode();
		}
	}
}
