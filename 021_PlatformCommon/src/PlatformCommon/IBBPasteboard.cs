/*
 * Pasteboard abstraction that stores byte data keyed by type strings, plus text and an image.
 * AddItems takes several typed payloads at once with an optional image, and Contains accepts one
 * or more type names.
 */
using System.Collections.Generic;
using Mirilix.Apple.PDF;

namespace PlatformCommon
{
	public interface IBBPasteboard
	{
		byte[] DataForType(string pType);
		IBBImage Image { get; set;}
		void SetData(byte[] pData, string pType);
		bool Contains(params string[] pTypes);
		void SetText(string pText);
		string GetText();
		bool ContainsText();
		void AddItems(Dictionary<string, byte[]> pData, IBBImage pImage = null);
	}
}
