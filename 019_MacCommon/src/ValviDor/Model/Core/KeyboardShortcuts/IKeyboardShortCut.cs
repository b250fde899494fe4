namespace ValviDor.Model.Core.KeyboardShortcuts
{
	/// <summary>
	/// One key combination; the platform type adds the modifier and key values it stores.
	/// </summary>
	public interface IKeyboardShortCut
	{
		/// <summary>
		/// The modifiers as glyphs followed by the key, as shown in menus and the shortcut editor.
		/// </summary>
		string DisplayString { get; }
	}
}
