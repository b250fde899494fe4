/*
 * Builds one row of a folder permission list: a label with the folder's name, the folder's numeric
 * ID, and a pop-up button whose Activated event goes to the handler the caller passes in.
 */
using System;

using AppKit;

using MacUIControls;

namespace Mac.Common
{
	public class FolderPermissionCell : NSView
	{
		public FolderPermissionCell(string folderName, int folderID, EventHandler activatedEventHandler)
		{
			FolderName=new BBLabel(folderName);
			FolderID=folderID;
			FolderPermissionDropDown=CreateFolderPermissionDropdown(activatedEventHandler);
		}

		public BBLabel FolderName {get; private set;}
		public int FolderID {get; private set;}

		public NSPopUpButton FolderPermissionDropDown {get; private set;}

		private NSPopUpButton CreateFolderPermissionDropdown(EventHandler activatedEventHandler)
		{
			NativeControlFactory factory=new NativeControlFactory();
			var dropdown=factory.CreateDropdownButton();
			dropdown.Font=NSFont.MessageFontOfSize(10);
			// Turned off so the dropdown's size and position come only from Auto Layout
			// constraints, not from its frame.
			dropdown.TranslatesAutoresizingMaskIntoConstraints=false;
			dropdown.Activated+=activatedEventHandler;
			return dropdown;
		}
	}
}
