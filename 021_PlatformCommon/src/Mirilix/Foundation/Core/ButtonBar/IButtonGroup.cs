/*
 * Declares an ordered group of button items inside a bar, addressable by index or by key. It
 * supports append, insert and remove by position, and carries a title, a tab size and a visibility
 * flag.
 */
using System.Collections.Generic;
using Mirilix.Core.Graphics;

namespace Mirilix.Foundation.Core.ButtonBar
{
	public interface IButtonGroup : IEnumerable<IButtonItem>
	{
		IButtonItem Add (IButtonItem pButtonItem);
		void AddRange (IButtonItem[] pButtonItems);
		void Insert (int pIndex, IButtonItem pButtonItem);
		void InsertRange (int pIndex, IButtonItem[] pButtonItems);
		void RemoveAt (int pIndex);
		int IndexOf (IButtonItem pButtonItem);
		IButtonItem FirstOrDefault ();
		/// <summary>
		/// Redeclares the typed enumerator with new, hiding the inherited declaration.
		/// </summary>
		new IEnumerator<IButtonItem> GetEnumerator ();
		string Key { get; }
		IButtonBar ButtonBar { get; }
		BBSize TabSize { get; }
		string Title { get; }
		bool Visible { get; set; }
		int Count { get; }
		IButtonItem this [int pIndex] { get; }
		IButtonItem this [string pKey] { get; }
	}
}
