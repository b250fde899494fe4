/*
 * Draws one row of the project file tree as an NSView: a status icon, the item's icon, its name
 * and a sync toggle icon, laid out in one horizontal row with Auto Layout. The cell listens to
 * PropertyChanged on its ItemNode and to mouse hover, and redraws only the affected part: the
 * name's font and color, the icon's opacity for cut items, or the sync icon. UpdateSyncIcon
 * chooses the sync icon from two hover flags. One is set by the cell's own tracking area and the
 * other by its SyncImageView child. Click reads the same flags and toggles the node's sync
 * inclusion through the view model. Other actions and menu items pass the node to
 * StudioProjectViewModel commands, and subclasses change the main icon and the first column's
 * width through SmallImageWidth.
 */
using System;
using System.ComponentModel;

using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

using PlatformCommon;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Registration;
using Mirilix.Core.Utilities;
using Mirilix.MacCommon.Properties;
using Mirilix.Framework.Menu;
using Mirilix.Framework.Util;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using MacUIControls;

namespace Mac.Common 
{
    public class ProjectFileCell : NSView 
    {
		/// <summary>
		/// Each image is loaded once and shared by every cell, and SetStatusIcon assigns these same
		/// instances to FirstImageView.
		/// </summary>
		protected static NSImage checkedImage = ImageUtilities.GetImage(ResourcesMac.CheckedFileIcon);
		protected static NSImage lockedImage = ImageUtilities.GetImage(ResourcesMac.LockedFileIcon);
		protected static NSImage checkedOutByOtherUserImage = ImageUtilities.GetImage(ResourcesMac.UserCheckedOutIcon);
		protected static NSImage sessionImage = ImageUtilities.GetImage(ResourcesMac.StudioSessionIcon);
		protected static NSImage rogueEditImage = ImageUtilities.GetImage(ResourcesMac.RogueEditIcon);
		protected static NSImage conflictImage = ImageUtilities.GetImage(ResourcesMac.ConflictIcon);
		
		/// <summary>
		/// Fixed widths in points used by SetConstraints: IMAGE_WIDTH for the item icon column and
		/// OFFLINE_IMAGE_WIDTH for the sync icon column.
		/// </summary>
		public const int IMAGE_WIDTH = 20;
		public const int OFFLINE_IMAGE_WIDTH = 16;
		public const int STATUS_ICON_IMAGE_WIDTH = 16;

		public ProjectFileCell(StudioProjectViewModel pViewModel, string pName, ProjectFileTreeViewItem pFileNode, bool pEnableSyncIcon = true)
		{
			// EnableSyncIcon and ViewModel are set before the sync image is chosen below, because
			// that choice reads both.
			EnableSyncIcon = pEnableSyncIcon;
			ViewModel = pViewModel;
			ItemNode = pFileNode;

			FirstImageView = new NSImageView();
			// Starts with the same image that SetStatusIcon uses for an unmatched type, and keeps
			// it until SetStatusIcon is called.
			FirstImageView.Image = ImageUtilities.GetImage(string.Empty);
		    FirstImageView.TranslatesAutoresizingMaskIntoConstraints = false;
		    AddSubview(FirstImageView);

			SecondImageView = new NSImageView();
			SecondImageView.Image = ImageUtilities.GetSystemFileIcon(pName);
		    SecondImageView.TranslatesAutoresizingMaskIntoConstraints = false;
		    AddSubview(SecondImageView);

			LabelView = new BBLabel(pName);
		    LabelView.TranslatesAutoresizingMaskIntoConstraints = false;
			// Only a ProjectFileNode can show as open (bold), so folders and other items always
			// get the regular font; UpdateLabelView makes the same choice again when IsOpen
			// changes.
			if(pFileNode is ProjectFileNode && (pFileNode as ProjectFileNode).IsOpen)
				LabelView.Font = NSFont.BoldSystemFontOfSize(11.5f);
			else
				LabelView.Font = NSFont.SystemFontOfSize(11.5f);

			LabelView.TextColor = NSColor.White;
			
			AddSubview(LabelView);
			
			// NoSyncImage is an empty image, so a hidden sync icon keeps its view and its 16-point
			// slot in the layout instead of collapsing the row.
			IncludeSyncImage = ImageUtilities.GetImage(ResourcesMac.OfflineUseIcon);
			ExcludeSyncImage = ImageUtilities.GetImage(ResourcesMac.EditDelete);
			NoSyncImage = new NSImage();
			// The child view receives this cell so its hover events can set MouseIsOverSyncImage
			// and call UpdateSyncIcon.
			SyncImageView = new SyncImageView(this);
			// Sets the image of the sync image view based on whether or not the file node is to be synced.
			SyncImageView.Image = EnableSyncIcon && ItemNode != null && ItemNode.IncludeInSync && ViewModel.SyncingEnabled ? IncludeSyncImage : NoSyncImage;
			SyncImageView.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview(SyncImageView);
			
			// SetConstraints reads the virtual SmallImageWidth, so a subclass override already
			// applies here even though the subclass constructor has not run; overrides must not
			// depend on subclass fields.
			SetConstraints();
			
			// Assigning the same node again makes the setter detach and then reattach
			// HandlePropertyChanged, so the node still holds a single subscription from this cell.
			ItemNode = pFileNode;
			UpdateImage();
			// CGRect.Empty works because InVisibleRect makes AppKit track the view's visible rect
			// instead; the area is added only in UpdateTrackingAreas.
			_trackingArea = new NSTrackingArea(CGRect.Empty, (NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect), this, null);
		}

		public bool EnableSyncIcon {get;set;}
		/// <summary>
		/// Width and height of the status icon column; the header cell, for example, returns 1,
		/// which collapses that column to a single point.
		/// </summary>
		protected virtual int SmallImageWidth
		{
			get
			{
				return 16;
			}
		}
		
		protected StudioProjectViewModel ViewModel { get; set; }
		public NSImageView FirstImageView {get; private set;}
		public NSImageView SecondImageView {get; private set;}
		public NSImageView SyncImageView {get; private set;}
		public BBLabel LabelView {get; private set;}
		
		private ProjectFileTreeViewItem _itemNode;
		public ProjectFileTreeViewItem ItemNode
		{
			get
			{
				return _itemNode;
			}
			set
			{
				// Detaching from the old node first stops a reassigned cell from reacting to that
				// node's changes; null is accepted on either side.
				if(_itemNode != null)
					_itemNode.PropertyChanged -= HandlePropertyChanged;
				
				_itemNode = value;
				
				if(_itemNode != null)
				_itemNode.PropertyChanged += HandlePropertyChanged;
			}
		}
		
		public ProjectFolderNode ParentFolder { get; set; }
		
		public NSImage IncludeSyncImage {get; set;}
		public NSImage ExcludeSyncImage {get; set;}
		public NSImage NoSyncImage {get; set;}
		
		private NSTrackingArea _trackingArea;

		/// <summary>
		/// Set by the child SyncImageView on hover and read by Click and UpdateSyncIcon.
		/// </summary>
		public bool MouseIsOverSyncImage {get; set;}
		
		/// <summary>
		/// Set by this cell's own tracking area and used only by UpdateSyncIcon, to show the
		/// include hint on unsynced rows.
		/// </summary>
		public bool MouseIsOverCell {get; set;}

		#region Event Handlers
		/// <summary>
		/// Handles the property changed.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event arguments.</param>
		async void HandlePropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			// The switch runs in a delegate given to MainThreadInvoker.ExecuteOnMainThread, not
			// inline. Any property other than IsOpen or IsCut, such as IncludeInSync, falls to the
			// default branch and rebuilds the sync icon.
			MainThreadInvoker.ExecuteOnMainThread(delegate {
				switch (e.PropertyName) 
				{
				case "IsOpen":
				    UpdateLabelView();
					NeedsDisplay = true;
					break;
				case "IsCut":
				    UpdateImage();
					NeedsDisplay = true;
					break;
				default:
				    UpdateSyncIcon();
					NeedsDisplay = true;
					break;
				}
			}, false);
        }

		public async void UpdateImage()
		{
			if (ItemNode == null)
				return;

			// The icon is made layer-backed before its AlphaValue changes; a cut item draws at
			// half opacity, and the icon returns to 1 when the cut is cleared.
			SecondImageView.WantsLayer = true;
			if (ItemNode.IsCut)
			{
				SecondImageView.AlphaValue = 0.50f;
			}
			else
			{
				SecondImageView.AlphaValue = 1;
			}
		}

		public async void UpdateLabelView()
		{
		    ProjectFileNode projectFileNode = ItemNode as ProjectFileNode;
			if (projectFileNode != null)
			{
			    if (projectFileNode.IsOpen)
				    LabelView.Font = NSFont.BoldSystemFontOfSize(11.5f);
				else
				    LabelView.Font = NSFont.SystemFontOfSize(11.5f);

				// Gray marks a file that cannot be opened now: the project is offline and the view
				// model reports no local working copy, which is the same test OpenFileAction uses.
				// The working-copy check is awaited only when offline, and because the method is
				// async void, the color can change after the caller has returned.
				if (!ViewModel.Project.Online() && !await ViewModel.HasLocalWorkingCopy(projectFileNode))
					LabelView.TextColor = NSColor.Gray;
				else
					LabelView.TextColor = NSColor.White;

			    LabelView.NeedsDisplay = true;
			}
		}

		public async System.Threading.Tasks.Task UpdateStatusIcon()
		{
		    ProjectFileNode projectFileNode = ItemNode as ProjectFileNode;
			if (projectFileNode == null)
				return;

			// Items that are not files return early and keep their current status icon; for files,
			// the view model supplies the type asynchronously and SetStatusIcon applies it.
			var type = await ViewModel.GetFileIconType(projectFileNode);
			SetStatusIcon(type);
		}

		public void SetStatusIcon(ProjectFileCellIconType pType)
		{
			switch (pType)
			{
			case ProjectFileCellIconType.CheckedInBySelf:
				FirstImageView.Image = checkedImage;
				break;
			case ProjectFileCellIconType.CheckedIn: //-- File checked in
				FirstImageView.Image = lockedImage;
				break;
			case ProjectFileCellIconType.CheckedOutBySelf:
				FirstImageView.Image = checkedOutByOtherUserImage;
				break;
			case ProjectFileCellIconType.Conflict:
				FirstImageView.Image = conflictImage;
				break;
			case ProjectFileCellIconType.RogueEdit:
				FirstImageView.Image = rogueEditImage;
				break;
			case ProjectFileCellIconType.Session:
				FirstImageView.Image = sessionImage;
				break;
			// Any type without a case here falls back to the same image the constructor starts
			// with.
			default:
				FirstImageView.Image = ImageUtilities.GetImage(string.Empty);
				break;
			}

			NeedsDisplay = true;
		}
		#endregion

		#region Implementation
		public void SetConstraints()
		{
			// The keys in this dictionary are the view names used in the visual format strings
			// below.
			NSMutableDictionary viewsDictionary = NSMutableDictionary.FromObjectsAndKeys(new NSView[] {FirstImageView, SecondImageView, LabelView, SyncImageView}, new NSString[] {new NSString("Image1"), new NSString("Image2"), new NSString("Label"), new NSString("SyncImage")});
			
			// Horizontal row with fixed gaps. Worked example for a file cell: 16 + 0 + 20 + 4 +
			// label + 4 + 16 + 10 = 70 points plus the label, so the label takes whatever width
			// the cell has left.
			NSLayoutConstraint[] dynamicConstraints = NSLayoutConstraint.FromVisualFormat (string.Format("|[Image1(=={0})]-0-[Image2(=={1})]-4-[Label]-4-[SyncImage(=={2})]-10-|", SmallImageWidth, IMAGE_WIDTH, OFFLINE_IMAGE_WIDTH), NSLayoutFormatOptions.None, null, viewsDictionary);
			AddConstraints(dynamicConstraints);
			
			
			// Vertically, only the status icon is sized, with its height equal to SmallImageWidth
			// and 2 points above the bottom edge; the item icon and the sync icon are centered on
			// the cell.
			NSLayoutConstraint[] dynamicConstraints2 = NSLayoutConstraint.FromVisualFormat (string.Format("V:[Image1(=={0})]-2-|", SmallImageWidth), NSLayoutFormatOptions.None, null, viewsDictionary);
			AddConstraints(dynamicConstraints2);
			
			
			var iconConstraint = NSLayoutConstraint.Create(SecondImageView, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0);
			AddConstraint(iconConstraint);
			
			var syncImageConstraint = NSLayoutConstraint.Create(SyncImageView, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0);
			AddConstraint(syncImageConstraint);
			
		}
		#endregion
		
		#region Actions

		/// <summary>
		/// A click toggles sync only when the pointer is on the sync icon. When Project is null
		/// those checks are skipped, and the click is then ignored.
		/// </summary>
		public void Click()
		{
			//Syncing not enabled...
			if (ViewModel.Project != null)
			{
				// With a project loaded, the click must land on the sync icon while syncing and
				// the icon are enabled.
				if (!ViewModel.SyncingEnabled || !MouseIsOverSyncImage || !EnableSyncIcon)
					return;
			}
			
			// A click while offline is also ignored, which matches UpdateSyncIcon showing no icon
			// in that state.
			if (ViewModel.Project == null || !ViewModel.Project.Online())
				return;
			
			if (ItemNode == null)
				return;
			
			// Toggle the sync include status.
			var args = new SetSyncIncludeArgs(ItemNode, !ItemNode.IncludeInSync);
			// The new value is the inverse of the current one: an included node gets args with
			// false and an excluded node gets true. The cell does not redraw itself here.
			ViewModel.SetSyncIncludeCommand.Execute(args);
		}
		
		/// <summary>
		/// Handles the MouseEntered
		/// </summary>
		/// <param name="pEvent">Mouse Event.</param>
		public override void MouseEntered (NSEvent pEvent)
		{
		    // Tracks hover over the whole row, separately from the sync icon's own flag, so an
		    // unsynced row shows the include hint while the pointer is anywhere on it.
		    MouseIsOverCell = true;
			UpdateSyncIcon();
		}
		
		/// <summary>
		/// Handles the MouseExited
		/// </summary>
		/// <param name="pEvent">Mouse Event.</param>
		public override void MouseExited (NSEvent pEvent)
		{
		    MouseIsOverCell = false;
			UpdateSyncIcon();
		}
		
		/// <summary>
		/// Picks the image from the node state and the two hover flags. An included node with the
		/// pointer on the icon shows ExcludeSyncImage, which is what a click would do. An included
		/// node otherwise shows IncludeSyncImage. An excluded node shows IncludeSyncImage only
		/// while the pointer is on the row, and nothing otherwise.
		/// </summary>
		public void UpdateSyncIcon()
		{
			// If any of these conditions fails, the icon and tooltip are blanked; Project is
			// checked for null before Online() is called on it.
			if (ViewModel.Project == null || !ViewModel.SyncingEnabled || ItemNode == null || !EnableSyncIcon || !ViewModel.Project.Online())
			{
				SyncImageView.Image = NoSyncImage;
				SyncImageView.ToolTip = string.Empty;
				NeedsDisplay = true;
				return;
			}

			// If the file item is set to be synced,
			if (ItemNode.IncludeInSync)
			{
				// If the mouse if over the sync image,
				if (MouseIsOverSyncImage)
				{
				    SyncImageView.Image = ExcludeSyncImage;
					SyncImageView.ToolTip = Mirilix.Apple.Resources.Resources.StrSyncExclude;
				}
				// If mouse is not over the sync image,
				else
				{
					SyncImageView.Image = IncludeSyncImage;
					SyncImageView.ToolTip = Mirilix.Apple.Resources.Resources.StrSyncInclude;
				}
			}
			// If the file node is not set to be synced,
			else
			{
				// If the mouse is not over the cell,
				if(!MouseIsOverCell)
				{
					// Don't display anything.
					SyncImageView.Image = NoSyncImage;
					SyncImageView.ToolTip = string.Empty;
				}
				// If the mouse is over the cell,
				else
				{
					SyncImageView.Image = IncludeSyncImage;
					SyncImageView.ToolTip = Mirilix.Apple.Resources.Resources.StrSyncInclude;
				}
			}
			NeedsDisplay = true;
        }
        
        public override void UpdateTrackingAreas()
        {
	        base.UpdateTrackingAreas();
	        // AppKit calls this method again as the view's geometry changes, and the IndexOf check
	        // stops the single tracking area from being added more than once.
	        if (Array.IndexOf (TrackingAreas(), _trackingArea) == -1) 
	        {
	            AddTrackingArea(_trackingArea);
	        }
	    }
		#endregion
		
		#region Action Methods
		public bool CanExecuteRogueEditAction
		{
		    get
		    {
		        // Only file nodes can be edited offline, so folders and the header return false
		        // without asking the view model.
		        ProjectFileNode projectFileNode = ItemNode as ProjectFileNode;
                if (projectFileNode == null)
		            return false;

				return ViewModel.EditOfflineCommandCanExecute(projectFileNode);
		    }
		}

		public void RogueEditAction()
		{
			// This method does not consult CanExecuteRogueEditAction; it only skips items that are
			// not files.
			ProjectFileNode projectFileNode = ItemNode as ProjectFileNode;
			if (projectFileNode == null)
				return;

			ViewModel.EditOfflineCommand.Execute(projectFileNode);
		}
		
		public void DiscardChangesAction()
		{
			ProjectFileNode projectFileNode = ItemNode as ProjectFileNode;
			if(projectFileNode == null)
				return;
				
			ViewModel.DiscardChangesCommand.Execute(projectFileNode);
		}

		public async void OpenFileAction()
		{
			ProjectFileNode projectFileNode = ItemNode as ProjectFileNode;
			if (projectFileNode == null)
				return;

			// An online project opens the file directly; offline, the file opens only if a local
			// working copy exists, so a gray label (see UpdateLabelView) does nothing on open.
			bool hasLocalCopy = ViewModel.Project.Online() || await ViewModel.HasLocalWorkingCopy(projectFileNode);

			if (!hasLocalCopy)
				return;

			// The command is awaited before the tab lookup, so the lookup sees the result of
			// opening the file.
			await ViewModel.OpenProjectFileCommand.ExecuteAsync(projectFileNode);

            //-- Activate the tab with the project filename
			var tabs = Mac.Common.Application.AApplicationMac.Core.ActiveViewManager.DocumentTabs;
			// A file without a working copy path gets no tab switch, and a path with no matching
			// tab is ignored too.
			if (projectFileNode.WorkingCopyPath != null)
			{
				var tab = tabs.GetTabForPath(projectFileNode.WorkingCopyPath);
				if (tab != null)
					Mac.Common.Application.AApplicationMac.Core.ActiveViewManager.ActiveTab = tab;
			}
		}
		
		public void ShowPropertiesAction()
		{
			var projectFileNode = ItemNode as ProjectFileNode;
			PropertiesArgs args;
			// A file in a session gets the session variant of the properties arguments, and any
			// other file gets plain file properties.
			if (projectFileNode.InSession)
				args = new FileInSessionPropertiesArgs(projectFileNode);
			else
				args = new FilePropertiesArgs(projectFileNode);

			ViewModel.PresentPropertiesCommand.Execute(args);
		}
		
		public void SaveAsAction()
		{
			// The node is passed as is, without the ProjectFileNode cast the other actions use,
			// and the returned task is not awaited.
			ViewModel.PresentSaveFileAsDialogCommand.ExecuteAsync(ItemNode);
		}

		public IMenuItem CreateCheckinFileMenuItem()
		{
			// The menu item's action runs the check-in command. The inner delegate is the
			// completion callback in CheckinFileArgs: it starts a refresh of this cell's status
			// icon without awaiting it, then returns the input manager to its default interaction.
			return Redline.Factory.GetMenuItem(ViewModel.CheckinString, ResourcesMac.CheckinFileIcon, null, delegate
			{
				// For an item that is not a file, the cast gives null, and the command receives
				// that null.
				ViewModel.CheckinFileCommand.Execute(new CheckinFileArgs(ParentFolder, ItemNode as ProjectFileNode, delegate
				{
				    //--Update the status icon
					UpdateStatusIcon();
						//--Make sure we reset the input targets
					var inputManager = PlatformCommon.AApplicationBase.Core.InputManagerInterface;
						//--Restore to object tool
					inputManager.SetDefaultInteraction();
					return;
				}, null));
				});
		}

		public IMenuItem CreatePropertiesMenuItem()
		{
			// Wraps ShowPropertiesAction in a menu item with the properties icon.
			return Redline.Factory.GetMenuItem(Mirilix.Apple.Resources.Resources.StrProperties, ResourcesMac.Properties, null, delegate
			{
				ShowPropertiesAction();
			});
		}
		#endregion
        
    }
}
