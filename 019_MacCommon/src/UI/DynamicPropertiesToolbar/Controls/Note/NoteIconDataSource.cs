/*
 * Builds the dropdown contents for note icons and converts between note icon enum values and those
 * dropdown items for data binding. The constructor walks every note icon enum value except
 * NIE_Unknown, pairing each with a light/dark icon from ConvertIconToImage. Icons come from a
 * static cache shared by all instances, so every data source hands out the same icon objects for a
 * given value. Convert maps an enum value to its matching item in Items, and ConvertBack maps a
 * selected item back to its enum value, falling back to NIE_Unknown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mirilix.Common.Utilities;
using Mirilix.MacCommon.Properties;
using ValviDor.Model.Core.Enums.Annotations;
using Xamarin.Forms;


namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Note
{
	/// <summary>
	/// Data source for the note type.
	/// </summary>
	public class NoteIconDataSource : IValueConverter
	{
		/// <summary>
		/// Keyed by enum value; an entry is added the first time that value is requested and is
		/// never removed, so later requests from any instance reuse the same ThemedIcon.
		/// </summary>
		private static readonly Dictionary<NoteIconEnum, ThemedIcon> _imageCache = new Dictionary<NoteIconEnum, ThemedIcon>();

		/// <summary>
		/// Create a new iconography data store.
		/// </summary>
		public NoteIconDataSource()
		{
			// Items has to exist before LoadNoteIcons runs, because LoadNoteIcons appends to it.
			Items = new List<NoteTypeDropdownListItem>();
			LoadNoteIcons();
		}

		private void LoadNoteIcons()
		{
			// Enum.GetValues returns the values sorted by their underlying numbers, so the
			// dropdown order follows the enum's numeric order rather than the order of the cases
			// below.
			var noteIcons = Enum.GetValues(typeof(NoteIconEnum)).Cast<NoteIconEnum>();
			foreach (var noteIconType in noteIcons)
			{
				// NIE_Unknown is left out so it can never be picked from the dropdown. ConvertBack
				// still produces it as the fallback value.
				if (noteIconType == NoteIconEnum.NIE_Unknown)
					continue;
				// The icon goes through the shared cache, so building a second data source creates
				// no new icons.
				Items.Add(new NoteTypeDropdownListItem(noteIconType, ConvertIconToImage(noteIconType)));
			}
		}

		/// <summary>
		/// Gets the fixed content behind the drop down.
		/// </summary>
		public List<NoteTypeDropdownListItem> Items { get; private set; }

		/// <summary>
		/// Converts the icon type to the corresponding image.
		/// </summary>
		/// <param name="pNoteIconType">The note icon type.</param>
		/// <returns>the <see cref="ThemedIcon"/> of the note icon</returns>
		public static ThemedIcon ConvertIconToImage(NoteIconEnum pNoteIconType)
		{
			// Every case follows the same pattern. It returns the cached icon on a hit; on a miss
			// it builds a dark/light ThemedIcon, stores it, and returns it. A new enum member with
			// no case of its own falls into the default branch below.
			switch (pNoteIconType)
			{
				case NoteIconEnum.NIE_Check:
					if (_imageCache.ContainsKey(pNoteIconType))
					{
						return _imageCache[pNoteIconType];
					}
					var checkImage = new ThemedIcon(ResourcesMac.IconCountCheckmark_Dark, ResourcesMac.IconCountCheckmark_Light);
					_imageCache.Add(pNoteIconType, checkImage);
					return checkImage;
				case NoteIconEnum.NIE_Circle:
					if (_imageCache.ContainsKey(pNoteIconType))
					{
						return _imageCache[pNoteIconType];
					}
					var circleImage = new ThemedIcon(ResourcesMac.IconCountCircle_Dark, ResourcesMac.IconCountCircle_Light);
					_imageCache.Add(pNoteIconType, circleImage);
					return circleImage;
				case NoteIconEnum.NIE_Comment:
					if (_imageCache.ContainsKey(pNoteIconType))
					{
						return _imageCache[pNoteIconType];
					}
					var commentImage = new ThemedIcon(ResourcesMac.IconComment_Dark, ResourcesMac.IconComment_Light);
					_imageCache.Add(pNoteIconType, commentImage);
					return commentImage;
				case NoteIconEnum.NIE_Cross:
					if (_imageCache.ContainsKey(pNoteIconType))
					{
						return _imageCache[pNoteIconType];
					}
					var noteCrossImage = new ThemedIcon(ResourcesMac.IconNoteCross_Dark, ResourcesMac.IconNoteCross_Light );
					_imageCache.Add(pNoteIconType, noteCrossImage);
					return noteCrossImage;
				case NoteIconEnum.NIE_Help:
					if (_imageCache.ContainsKey(pNoteIconType))
					{
						return _imageCache[pNoteIconType];
					}
					var helpImage = new ThemedIcon(ResourcesMac.IconHelp_Dark, ResourcesMac.IconHelp_Light);
					_imageCache.Add(pNoteIconType, helpImage);
					return helpImage;
				case NoteIconEnum.NIE_Insert:
					if (_imageCache.ContainsKey(pNoteIconType))
					{
						return _imageCache[pNoteIconType];
					}
					var noteInsertImage = new ThemedIcon(ResourcesMac.IconNoteInsert_Dark, ResourcesMac.IconNoteInsert_Light);
					_imageCache.Add(pNoteIconType, noteInsertImage);
					return noteInsertImage;
				case NoteIconEnum.NIE_Key:
					if (_imageCache.ContainsKey(pNoteIconType))
					{
						return _imageCache[pNoteIconType];
					}
					var keyImage = new ThemedIcon(ResourcesMac.IconKey_Dark, ResourcesMac.IconKey_Light);
					_imageCache.Add(pNoteIconType, keyImage);
					return keyImage;
				case NoteIconEnum.NIE_NewParagraph:
					if (_imageCache.ContainsKey(pNoteIconType))
					{
						return _imageCache[pNoteIconType];
					}
					var newParagraphImage = new ThemedIcon(ResourcesMac.IconNewParagraph_Dark, ResourcesMac.IconNewParagraph_Light);
					_imageCache.Add(pNoteIconType, newParagraphImage);
					return newParagraphImage;
				case NoteIconEnum.NIE_Note:
					if (_imageCache.ContainsKey(pNoteIconType))
					{
						return _imageCache[pNoteIconType];
					}
					var noteImage = new ThemedIcon(ResourcesMac.IconNote_Dark, ResourcesMac.IconNote_Light);
					_imageCache.Add(pNoteIconType, noteImage); 
					return noteImage;
				case NoteIconEnum.NIE_Paragraph:
					if (_imageCache.ContainsKey(pNoteIconType))
					{
						return _imageCache[pNoteIconType];
					}
					var paragraphImage = new ThemedIcon(ResourcesMac.IconParagraph_Dark, ResourcesMac.IconParagraph_Light);
					_imageCache.Add(pNoteIconType, paragraphImage);
					return paragraphImage;
				case NoteIconEnum.NIE_RightArrow:
					if (_imageCache.ContainsKey(pNoteIconType))
					{
						return _imageCache[pNoteIconType];
					}
					var rightArrowImage = new ThemedIcon(ResourcesMac.IconRightArrow_Dark, ResourcesMac.IconRightArrow_Light);
					_imageCache.Add(pNoteIconType, rightArrowImage);
					return rightArrowImage;
				case NoteIconEnum.NIE_RightPointer:
					if (_imageCache.ContainsKey(pNoteIconType))
					{
						return _imageCache[pNoteIconType];
					}
					var rightPointerImage = new ThemedIcon(ResourcesMac.IconRightPointer_Dark, ResourcesMac.IconRightPointer_Light);
					_imageCache.Add(pNoteIconType, rightPointerImage);
					return rightPointerImage;
				case NoteIconEnum.NIE_Star:
					if (_imageCache.ContainsKey(pNoteIconType))
					{
						return _imageCache[pNoteIconType];
					}
					var starImage = new ThemedIcon(ResourcesMac.IconStar_Dark, ResourcesMac.IconStar_Light);
					_imageCache.Add(pNoteIconType, starImage);
					return starImage;
				case NoteIconEnum.NIE_UpArrow:
					if (_imageCache.ContainsKey(pNoteIconType))
					{
						return _imageCache[pNoteIconType];
					}
					var upArrowImage = new ThemedIcon(ResourcesMac.IconUpArrow_Dark, ResourcesMac.IconUpArrow_Light);
					_imageCache.Add(pNoteIconType, upArrowImage);
					return upArrowImage;
				case NoteIconEnum.NIE_UpLeftArrow:
					if (_imageCache.ContainsKey(pNoteIconType))
					{
						return _imageCache[pNoteIconType];
					}
					var upLeftArrowImage = new ThemedIcon(ResourcesMac.IconUpLeftArrow_Dark, ResourcesMac.IconUpLeftArrow_Light);
					_imageCache.Add(pNoteIconType, upLeftArrowImage);
					return upLeftArrowImage;
				// NIE_Unknown and any value not listed above, such as an integer cast to the enum,
				// get the delete image for both themes. Each distinct value is cached under its
				// own key, so two unlisted values get two separate cache entries that hold equal
				// icons.
				case NoteIconEnum.NIE_Unknown:
				default:
					if (_imageCache.ContainsKey(pNoteIconType))
					{
						return _imageCache[pNoteIconType];
					}
					var xImage = new ThemedIcon(ResourcesMac.MarkupListDelete, ResourcesMac.MarkupListDelete);
					_imageCache.Add(pNoteIconType, xImage);
					return xImage;

			}
		}

		/// <summary>
		/// The data source as a one way converter.
		/// </summary>
		/// <param name="value">The original value being bound.</param>
		/// <param name="targetType">The type of that value.</param>
		/// <param name="parameter">The user-provided binding contextual parameter.</param>
		/// <param name="culture">The culture info whatever that is.</param>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null bound value yields null, which leaves the dropdown with no selected item.
			if (value == null)
				return null;

			// FirstOrDefault returns null when no item matches. For example, NIE_Unknown converts
			// to null because it was skipped when Items was filled.
			NoteIconEnum noteType = (NoteIconEnum)value;
			return Items.FirstOrDefault(dropdownItem => dropdownItem.NoteIconEnum == noteType);
		}

		/// <summary>
		/// Convert a <see cref="NoteTypeDropdownListItem"/> into a <see cref="NoteIconEnum"/>.
		/// </summary>
		/// <param name="value">The value being sent backwards.</param>
		/// <param name="targetType">The type the value should be.</param>
		/// <param name="parameter">The user-provided binding contextual parameter.</param>
		/// <param name="culture">The culture info whatever that is.</param>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Anything that is not a NoteTypeDropdownListItem, including null, converts back to
			// NIE_Unknown rather than null. The source property therefore always receives an enum
			// value.
			return (value as NoteTypeDropdownListItem)?.NoteIconEnum ?? NoteIconEnum.NIE_Unknown;
		}
	}
}
