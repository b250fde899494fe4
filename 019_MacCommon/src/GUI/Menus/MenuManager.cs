/*
 * Builds the app's context menus, mostly by asking the feature manager for items by key and
 * appending them in a fixed order, with separators between groups. A few entries are submenus
 * built here from the active document's state: status choices from the document's state models,
 * layer choices from its optional content order tree, capture choices from which capture features
 * are visible, and tool chest targets from the tool sets that accept the selected annotations. All
 * state is read from Application.AApplicationMac.Core when a menu is built, so a menu reflects the
 * selection at that moment. Every Create method that builds a context menu stores it in
 * m_oActiveMenu before returning it, except CreateLayerMarkupListMenu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework.Menu;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mirilix.Framework.Util;
using Mirilix.IOS.Common.MarkupMode;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Annotations.Status;
using Mirilix.PDF.OptionalContent;
using PlatformCommon;
using PlatformCommon.ToolChest;

namespace Mac.Common.GUI.Menus
{
	/// <summary>
	/// Factory class for creating menus
	/// </summary>
	public class MenuManager : IMenuManager
	{
		#region Private Fields

		/// <summary>
		/// Holds the most recent context menu returned by a factory method that assigns it; each
		/// such call overwrites the previous value.
		/// </summary>
		private IMenuWindow m_oActiveMenu;

		#endregion

		#region IMenuManager implementation

		public IMenu CreateMenu(string pTitle)
		{
			return new Menu(pTitle);
		}

		public IMenuWindow CreateDropDownMenu()
		{
			return new Toolbars.ButtonBarDropDown();
		}

		/// <summary>
		/// Builds the markup context menu for the current selection, and the order of the calls
		/// below is the order shown. Lock and check items read the selection's combined state once,
		/// here, so a menu built before the selection changes keeps the old marks.
		/// </summary>
		public IMenuWindow CreateAnnotationContextMenu()
		{
			IMenuWindow oMenu = Mirilix.Framework.Redline.Factory.GetContextMenu();
			var oPropertyManager = Application.AApplicationMac.Core.AnnotationPropertyManager;
			Mirilix.Foundation.Core.Features.IFeatureManager oFeatures = Application.AApplicationMac.Core.FeatureManager;

			//Main Feature controlled menu items.
			oMenu.BBMenu.AddMenuItem(oFeatures["Edit.Cut"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["Edit.Copy"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["Edit.Paste"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["Delete"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["DeleteItemFromGroup"].BuildMenuItemAllowInvisible());
			oMenu.BBMenu.AddMenuItem(Mirilix.Framework.Redline.Factory.GetMenuSeparator());
			oMenu.BBMenu.AddMenuItem(oFeatures["ResumeCount"].BuildMenuItemAllowInvisible());
			oMenu.BBMenu.AddMenuItem(Mirilix.Framework.Redline.Factory.GetMenuSeparator());
			oMenu.BBMenu.AddMenuItem(oFeatures["Control.Point"].BuildMenuItemAllowInvisible());
			oMenu.BBMenu.AddMenuItem(oFeatures["Convert.To.Arc"].BuildMenuItemAllowInvisible());
			oMenu.BBMenu.AddMenuItem(oFeatures["Cutout.Delete"].BuildMenuItemAllowInvisible());
			oMenu.BBMenu.AddMenuItem(oFeatures["AutosizeTextBox"].BuildMenuItemAllowInvisible());
			oMenu.BBMenu.AddMenuItem(oFeatures["Add.Leader"].BuildMenuItemAllowInvisible());
			oMenu.BBMenu.AddMenuItem(oFeatures["Delete.Leader"].BuildMenuItemAllowInvisible());
			oMenu.BBMenu.AddMenuItem(oFeatures["ResumeSequence"].BuildMenuItemAllowInvisible());
			oMenu.BBMenu.AddMenuItem(Mirilix.Framework.Redline.Factory.GetMenuSeparator());
			oMenu.BBMenu.AddMenuItem(GetLayerMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["Order"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["Align"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(GetCaptureMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["Markup.Flatten"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["Markup.Group"].BuildMenuItemAllowInvisible());
			oMenu.BBMenu.AddMenuItem(oFeatures["Markup.UnGroup"].BuildMenuItemAllowInvisible());

			// GetLockState gives a CheckState over the active annotations, and GetMenuState turns
			// it into a mark: one locked and one unlocked annotation gives Either, shown as Mixed.
			IMenuItem toggleLockMenu = oFeatures["Markup.ToggleLock"].BuildMenuItem();
			toggleLockMenu.State = GetMenuState(oPropertyManager.GetLockState(Application.AApplicationMac.Core.ActiveDocumentContext.ActiveAnnotations));
			oMenu.BBMenu.AddMenuItem(toggleLockMenu);

			oMenu.BBMenu.AddMenuItem(Mirilix.Framework.Redline.Factory.GetMenuSeparator());
			oMenu.BBMenu.AddMenuItem(oFeatures["Markup.Reply"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(GetSetStatusMenuItem());

			CheckState eCheckState = oPropertyManager.GetCheckState(Application.AApplicationMac.Core.ActiveDocumentContext.ActiveAnnotations);
			// Check is offered when the selection is all unchecked or mixed, and Uncheck when it is
			// all checked or mixed. A mixed selection therefore shows both.
			if (eCheckState == CheckState.Either || eCheckState == CheckState.Unchecked)
			{
				oMenu.BBMenu.AddMenuItem(oFeatures["Markup.Check"].BuildMenuItem());
			}

			if (eCheckState == CheckState.Either || eCheckState == CheckState.Checked)
			{
				oMenu.BBMenu.AddMenuItem(oFeatures["Markup.Uncheck"].BuildMenuItem());
			}

			oMenu.BBMenu.AddMenuItem(Mirilix.Framework.Redline.Factory.GetMenuSeparator());
			// The same active annotation list is passed on and later captured by the tool chest
			// click handlers.
			oMenu.BBMenu.AddMenuItem(GetAddToToolChestMenuItem(Application.AApplicationMac.Core.ActiveDocumentContext.ActiveAnnotations));
			oMenu.BBMenu.AddMenuItem(oFeatures["Markup.SetAsDefault"].BuildMenuItemAllowInvisible());
			oMenu.BBMenu.AddMenuItem(oFeatures["ApplyToAllPages"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["ShowPropertiesTab"].BuildMenuItem());

			m_oActiveMenu = oMenu;
			return oMenu;
		}

		/// <summary>
		/// Maps the three-valued CheckState to a menu mark. Checked, and any value not listed,
		/// falls through to On.
		/// </summary>
		public MenuItemStateEnu GetMenuState(CheckState pState)
		{
			switch (pState)
			{
				case CheckState.Unchecked:
					return MenuItemStateEnu.Off;

				case CheckState.Either:
					return MenuItemStateEnu.Mixed;

				case CheckState.Checked:
				default:
					return MenuItemStateEnu.On;
			}
		}

		/// <summary>
		/// Page menu order is paste and add actions, then page navigation, then selection commands,
		/// split by two separators.
		/// </summary>
		public IMenuWindow CreatePageContextMenu()
		{
			IMenuWindow oMenu = Mirilix.Framework.Redline.Factory.GetContextMenu();
			Mirilix.Foundation.Core.Features.IFeatureManager oFeatures = Application.AApplicationMac.Core.FeatureManager;

			oMenu.BBMenu.AddMenuItem(oFeatures["Edit.Paste"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["AddNote"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["AddBookmark"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(Mirilix.Framework.Redline.Factory.GetMenuSeparator());
			oMenu.BBMenu.AddMenuItem(oFeatures["View.PageNext"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["View.PagePrevious"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(Mirilix.Framework.Redline.Factory.GetMenuSeparator());
			oMenu.BBMenu.AddMenuItem(oFeatures["SelectAll"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["Edit.SelectAllText"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["Edit.DeselectAllText"].BuildMenuItem());

			m_oActiveMenu = oMenu;
			return oMenu;
		}

		/// <summary>
		/// Text selection menu offers only copy and paste.
		/// </summary>
		public IMenuWindow CreateTextContextMenu()
		{
			IMenuWindow oMenu = Mirilix.Framework.Redline.Factory.GetContextMenu();
			Mirilix.Foundation.Core.Features.IFeatureManager oFeatures = Application.AApplicationMac.Core.FeatureManager;

			oMenu.BBMenu.AddMenuItem(oFeatures["Edit.Copy"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["Edit.Paste"].BuildMenuItem());

			m_oActiveMenu = oMenu;
			return oMenu;
		}
	    
		/// <summary>
		/// Returns an empty list when there is no active document or commenting is not allowed.
		/// With exactly one state model, its states become top-level items in section 0. With
		/// several, each model becomes a titled submenu and the section counts models: models A and
		/// B give A's states in section 0 and B's in section 1.
		/// </summary>
		public List<IMenuItem> GetStatusMenuItems()
		{
			List<IMenuItem> oItems = new List<IMenuItem>();
			if (Application.AApplicationMac.Core.ActiveDocumentContext != null && Application.AApplicationMac.Core.ActiveAnnotationsStateProvider.DocSecurityFlags.CanComment)
			{
				var oModels = Application.AApplicationMac.Core.ActiveDocumentContext.Document.StateModels;

				int iSection = 0;
				foreach (var oModel in oModels)
				{
					//If there is only a single state model in the document, build out the models states as menu items without placing them within a sub menu
					if (oModels.Count == 1)
					{
						// Replaces the list rather than appending, which is fine because this
						// branch runs only when the loop has a single pass.
						oItems = GetStateMenuItems(oModel, iSection);
					}
					else //Otherwise, build out a submenu with the models states within for this model
					{
						oItems.Add(BuildStateMenuItem(oModel, iSection));
						iSection++;					
					}
				}
			}
			return oItems;
		}

		/// <summary>
		/// Flattens the document's layer tree into one list for the selection: a None item, then
		/// layers depth-first. The list stays empty if there is no active document, commenting is
		/// blocked, the markup is locked or read-only, nothing is selected, or the document has no
		/// optional content order.
		/// </summary>
		public List<IMenuItem> GetLayerMenuItems()
		{
			List<IMenuItem> oItems = new List<IMenuItem>();
			var canEdit = Application.AApplicationMac.Core.ActiveAnnotationsStateProvider.CanComment && !Application.AApplicationMac.Core.ActiveAnnotationsStateProvider.IsLocked && !Application.AApplicationMac.Core.ActiveAnnotationsStateProvider.IsReadOnly;

			if (Application.AApplicationMac.Core.ActiveDocumentContext != null && canEdit && Application.AApplicationMac.Core.ActiveDocumentContext.ActiveAnnotation != null)
			{
				// The descriptor's refresh callback pushes the document display refresh onto the
				// main thread, so layer changes can redraw from any thread.
				var oDescriptor = new LayerDescriptor
									  {
										  RefreshDocument = () => MainThreadInvoker.ExecuteOnMainThread(Application.AApplicationMac.Core.RefreshDocumentDisplay, false)
									  };

				// Collects one entry per selected annotation that has a layer. Duplicates are
				// kept, so the count can be compared with the selection size.
				List<OCGroup> oGroup = new List<OCGroup>();
				foreach (var oAnnot in Application.AApplicationMac.Core.ActiveDocumentContext.ActiveAnnotations)
				{
					OCGroup oAnnotOCGroup = oAnnot.GetOptionalContentGroup() as OCGroup;

					if (oAnnotOCGroup != null)
					{
						oGroup.Add(oAnnotOCGroup);
					}
				}

				// Guards against documents without optional content properties;
				// DefaultConfiguration itself is used without a check.
				var oRootOrder = Application.AApplicationMac.Core.ActiveDocumentContext.Document.DocCatalog.OCProperties != null ? Application.AApplicationMac.Core.ActiveDocumentContext.Document.DocCatalog.OCProperties.DefaultConfiguration.Order : null;
				if (oRootOrder != null)
				{
					var oLayer = new LayerModel(oRootOrder, oDescriptor);

					oItems.Add(Redline.Factory.GetMenuItem(Resources.StrNone, string.Empty, null, (sender, e) => AddMarkupToLayer(null)));
					// Ticks None when some selected annotation has no layer. For example, three
					// selected annotations with two on layers gives 3 > 2.
					if (Application.AApplicationMac.Core.ActiveDocumentContext.ActiveAnnotations.Count > oGroup.Count)
					{
						oItems[0].Toggled = true;
					}

					// Layer items start after None, so None is always index 0 when the order
					// exists.
					oItems.AddRange(BuildLayerMenuItem(oLayer, 0, oGroup));
				}
			}
			return oItems;
		}

		/// <summary>
		/// Makes one item per state, in the model's order. Section and row form an IndexPath that
		/// each click handler captures through its own local and passes, with a null first
		/// argument, to the markup list's status column editor. The second state of the only model
		/// gets (0, 1).
		/// </summary>
		private List<IMenuItem> GetStateMenuItems(AStateModel pModel, int pSection)
		{
			List<IMenuItem> oItems = new List<IMenuItem>();
			int iRow = 0;
			foreach (string sState in pModel.States)
			{
				var oIndexPath = new IndexPath(pSection, iRow);
				var oMenu = Redline.Factory.GetMenuItem(pModel.LookupUIText(sState), string.Empty, null, (sender, e) => Application.AApplicationMac.Core.MarkupList.StatusColumn.EditColumnValue(null, oIndexPath));
				oItems.Add(oMenu);
				iRow++;
			}

			return oItems;
		}

		/// <summary>
		/// Recursively turns the layer tree into a flat item list in depth-first order: a child's
		/// item is followed directly by its descendants. A child without an OCGroup gets no item,
		/// and its subtree is skipped, because the recursion sits inside the non-null branch.
		/// </summary>
		private List<IMenuItem> BuildLayerMenuItem(LayerModel pModel, int pSection, List<OCGroup> pGroups)
		{
			List<IMenuItem> oItems = new List<IMenuItem>();

			foreach (LayerModel oChild in pModel.Children)
			{
				IMenuItem oItem = null;
				// The document's currently active layer is marked with the layer icon; other
				// layers get no icon.
				if (oChild.Layer.OCGroup != null && Application.AApplicationMac.Core.ActiveDocument.ActiveOCGroup == oChild.Layer.OCGroup)
				{
					oItem = Redline.Factory.GetMenuItem(oChild.Title, ResourcesMac.MarkupLayerIcon, null, (sender, e) => AddMarkupToLayer(oChild.Layer));
				}
				else if (oChild.Layer.OCGroup != null)
				{
					oItem = Redline.Factory.GetMenuItem(oChild.Title, string.Empty, null, (sender, e) => AddMarkupToLayer(oChild.Layer));
				}

				if (oItem != null)
				{
					// Ticks every layer holding at least one selected annotation, so a mixed
					// selection can tick several layers.
					if (pGroups.Contains(oChild.Layer.OCGroup))
					{
						oItem.Toggled = true;
					}

					if (oChild.Layer.OCGroup == null)
					{
						oItem.Enabled = false;
					}

					oItems.Add(oItem);

					if (oChild.Children.Count > 0)
					{
						oItems.AddRange(BuildLayerMenuItem(oChild, pSection, pGroups));
					}
					pSection++;
				}
			}

			return oItems;
		}

		/// <summary>
		/// The None items pass null here, which becomes a null group. The target document context
		/// is read when the item is clicked, not when the menu is built.
		/// </summary>
		private void AddMarkupToLayer(OCOrder pLayer)
		{
			OCGroup oGroup = pLayer == null ? null : pLayer.OCGroup;
			LayerModel.AddMarkupToLayer(Mirilix.Framework.Redline.Core.BatchAnnotationManager, Application.AApplicationMac.Core.ActiveDocumentContext, oGroup);
		}

		/// <summary>
		/// The parent item has no click handler; only its state sub-items act.
		/// </summary>
		private IMenuItem BuildStateMenuItem(AStateModel pModel, int pSection)
		{
			var item = Mirilix.Framework.Redline.Factory.GetMenuItem(pModel.UIText, string.Empty, null, null);
			var subItems = GetStateMenuItems(pModel, pSection);

			foreach (IMenuItem sub in subItems)
			{
				item.AddSubItem(sub);
			}
			return item;
		}

		/// <summary>
		/// Status items come from the application's registered menu manager rather than directly
		/// from this instance. The submenu is disabled when commenting is not allowed or the
		/// primary selected annotation is a hyperlink. It can be empty but enabled when the
		/// document has no state models.
		/// </summary>
		public IMenuItem GetSetStatusMenuItem()
		{
			var setStatusMenu = Redline.Factory.GetMenuItem(Resources.StrSetStatus, string.Empty, null, null);
			List<IMenuItem> subItems = Application.AApplicationMac.Core.MenuManager.GetStatusMenuItems();
			foreach (IMenuItem item in subItems)
			{
				setStatusMenu.AddSubItem(item);
			}
			var oASAP = Application.AApplicationMac.Core.ActiveAnnotationsStateProvider;
			setStatusMenu.Enabled = oASAP.DocSecurityFlags.CanComment && !(oASAP.Primary is AnnotationHyperlink);

			return setStatusMenu;
		}

		/// <summary>
		/// Requires an active document context, since it is dereferenced without a check. The Layer
		/// submenu is enabled only if commenting is allowed, no selected annotation is read-only or
		/// locked, and the document has optional content properties.
		/// </summary>
		public IMenuItem GetLayerMenuItem()
		{
			var layersMenu = Redline.Factory.GetMenuItem(Resources.StrLayer, string.Empty, null, null);
			List<IMenuItem> subItems = GetLayerMenuItems();

			foreach (IMenuItem item in subItems)
			{
				layersMenu.AddSubItem(item);
			}

			bool hasSecuredMarkup = false;
			bool canEditHyperlink = Application.AApplicationMac.Core.ActiveDocumentContext.Document.DocSecurityFlags.CanComment;
            
			foreach (Annotation oAnnotation in Application.AApplicationMac.Core.ActiveDocumentContext.ActiveAnnotations)
			{
				if (oAnnotation.ReadOnly || oAnnotation.Locked)
				{
					hasSecuredMarkup = true;
				}

				// The first selected hyperlink replaces the commenting permission with the editing
				// permission; once false it stays false because of the && guard. Example:
				// CanComment true, CanEdit false, one hyperlink selected, so the menu is disabled.
				if (oAnnotation is AnnotationHyperlink && canEditHyperlink)
				{
					canEditHyperlink = Application.AApplicationMac.Core.ActiveDocumentContext.Document.DocSecurityFlags.CanEdit;
				}
			}
			layersMenu.Enabled = canEditHyperlink && !hasSecuredMarkup && Application.AApplicationMac.Core.ActiveDocumentContext.Document.DocCatalog.OCProperties != null;
			return layersMenu;
		}

		/// <summary>
		/// Both capture items are built first, then four cases pick the result. If both are
		/// visible, they sit under a Capture submenu. If only one is visible, that item replaces
		/// the parent and is retitled. If neither is visible, the empty parent is returned hidden.
		/// </summary>
		public IMenuItem GetCaptureMenuItem()
		{
			var oFeatures = Application.AApplicationMac.Core.FeatureManager;
			var captureMenu = Redline.Factory.GetMenuItem(Resources.StrCapture, string.Empty, null, null);
			var cameraMenu = oFeatures["Markup.CameraImage"].BuildMenuItem();
			var imageMenu = oFeatures["Markup.CaptureFromFile"].BuildMenuItem();

			if (oFeatures["Markup.CameraImage"].Visible && oFeatures["Markup.CaptureFromFile"].Visible)
			{
				captureMenu.AddSubItem(cameraMenu);
				captureMenu.AddSubItem(imageMenu);
			}
			else if (oFeatures["Markup.CaptureFromFile"].Visible && !oFeatures["Markup.CameraImage"].Visible)
			{
				captureMenu = imageMenu;
				captureMenu.Title = Resources.StrCaptureEllipsis;
			}
			else if (!oFeatures["Markup.CaptureFromFile"].Visible && oFeatures["Markup.CameraImage"].Visible)
			{
				captureMenu = cameraMenu;
				captureMenu.Title = Resources.StrCaptureEllipsis;
			}
			else
			{
				captureMenu.Visible = false;
			}

			return captureMenu;
		}

		/// <summary>
		/// Always returns the parent item, possibly with no sub-items. It is disabled only when the
		/// primary selected annotation is a hyperlink.
		/// </summary>
		public IMenuItem GetAddToToolChestMenuItem(List<Annotation> pAnnotations)
		{
			var toolChestMenu = Redline.Factory.GetMenuItem(Resources.StrAddToToolChest, string.Empty, null, null);
			var subItems = GetToolSetMenuItems(pAnnotations);
			foreach (var item in subItems)
			{
				toolChestMenu.AddSubItem(item);
			}
			var oASAP = Application.AApplicationMac.Core.ActiveAnnotationsStateProvider;
			toolChestMenu.Enabled = !(oASAP.Primary is AnnotationHyperlink);
			return toolChestMenu;
		}

		/// <summary>
		/// Lists each tool set that is not hidden and accepts the given annotations. Clicking adds
		/// those annotations, as captured when the menu was built, to that set's file, then brings
		/// the Tool Chest dock tab forward.
		/// </summary>
		private List<IMenuItem> GetToolSetMenuItems(List<Annotation> pAnnotations)
		{
			List<IMenuItem> menus = new List<IMenuItem>();

			foreach (ToolSet toolSet in Application.AApplicationMac.Core.ToolChest.ToolSets)
			{
				if (!toolSet.Hidden && toolSet.IsAnnotationSupported(pAnnotations))
				{
					IMenuItem menu = Redline.Factory.GetMenuItem(toolSet.Title, string.Empty, null, (sender, e) =>
                                                                                                {
                                                                                                    Application.AApplicationMac.Core.ToolChest.AddItem(toolSet.FilePath, pAnnotations);
                                                                                                    Mirilix.Framework.Redline.Core.DockTabs["Tool Chest"].ShowTab();
                                                                                                });
					menus.Add(menu);
				}
			}
			return menus;
		}

		/// <summary>
		/// Document tab menu order: save commands, any visible document management commands, close
		/// commands, a separator, then file location commands. Show in Finder is added only when
		/// its feature is visible.
		/// </summary>
		public IMenuWindow CreateDocumentTabContextMenu()
		{
			IMenuWindow oMenu = Redline.Factory.GetContextMenu();
			Mirilix.Foundation.Core.Features.IFeatureManager oFeatures = Application.AApplicationMac.Core.FeatureManager;

			oMenu.BBMenu.AddMenuItem(oFeatures["Document.Save"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["Document.SaveAs"].BuildMenuItem());

			AddStudioProjectMenuItems(oMenu, oFeatures);

			oMenu.BBMenu.AddMenuItem(oFeatures["View.CloseTab"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["View.CloseOther"].BuildMenuItem());

			oMenu.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());

			if (oFeatures["ShowInFinder"].Visible)
			{
				oMenu.BBMenu.AddMenuItem(oFeatures["ShowInFinder"].BuildMenuItem());
			}

			oMenu.BBMenu.AddMenuItem(oFeatures["CopyPathToClipboard"].BuildMenuItem());

			m_oActiveMenu = oMenu;
			return oMenu;
		}

		/// <summary>
		/// Adds each document management command only when its feature is visible, in this fixed
		/// order. There are no separators, so hidden commands leave no gaps.
		/// </summary>
		private void AddStudioProjectMenuItems(IMenuWindow pMenu, Mirilix.Foundation.Core.Features.IFeatureManager pFeatures)
		{
			if (pFeatures["Document.DMSOpenProjectCopy"].Visible)
			{
				pMenu.BBMenu.AddMenuItem(pFeatures["Document.DMSOpenProjectCopy"].BuildMenuItem());
			}

			if (pFeatures["Document.DMSDiscardChanges"].Visible)
			{
				pMenu.BBMenu.AddMenuItem(pFeatures["Document.DMSDiscardChanges"].BuildMenuItem());
			}

			if (pFeatures["Document.DMSRevertChanges"].Visible)
			{
				pMenu.BBMenu.AddMenuItem(pFeatures["Document.DMSRevertChanges"].BuildMenuItem());
			}

			if (pFeatures["Document.DMSCheckOut"].Visible)
			{
				pMenu.BBMenu.AddMenuItem(pFeatures["Document.DMSCheckOut"].BuildMenuItem());
			}

			if (pFeatures["Document.DMSCheckIn"].Visible)
			{
				pMenu.BBMenu.AddMenuItem(pFeatures["Document.DMSCheckIn"].BuildMenuItem());
			}

			if (pFeatures["Document.DMSEditOffline"].Visible)
			{
				pMenu.BBMenu.AddMenuItem(pFeatures["Document.DMSEditOffline"].BuildMenuItem());
			}

			if (pFeatures["Document.DMSUpdateServerCopy"].Visible)
			{
				pMenu.BBMenu.AddMenuItem(pFeatures["Document.DMSUpdateServerCopy"].BuildMenuItem());
			}

			if (pFeatures["Document.DMSUndoCheckOut"].Visible)
			{
				pMenu.BBMenu.AddMenuItem(pFeatures["Document.DMSUndoCheckOut"].BuildMenuItem());
			}

			if (pFeatures["Document.DMSRevisionHistory"].Visible)
			{
				pMenu.BBMenu.AddMenuItem(pFeatures["Document.DMSRevisionHistory"].BuildMenuItem());
			}
		}

		/// <summary>
		/// Thumbnail menu groups clipboard page commands, then page insert, extract, replace,
		/// delete, rotate and relabel commands.
		/// </summary>
		public IMenuWindow CreateThumbnailContextMenu()
		{
			IMenuWindow oMenu = Mirilix.Framework.Redline.Factory.GetContextMenu();
			Mirilix.Foundation.Core.Features.IFeatureManager oFeatures = Application.AApplicationMac.Core.FeatureManager;

			oMenu.BBMenu.AddMenuItem(oFeatures["Document.CutPages"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["Document.CopyPages"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["Document.PastePages"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(Mirilix.Framework.Redline.Factory.GetMenuSeparator());
			oMenu.BBMenu.AddMenuItem(oFeatures["Document.InsertBlankPage"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["Document.InsertPages"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["Document.ExtractPages"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["Document.ReplacePages"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["Document.DeletePages"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["Document.RotatePageClockwise"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["Document.RotatePageCounterclockwise"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["Document.PageLabelRename"].BuildMenuItem());

			m_oActiveMenu = oMenu;
			return oMenu;
		}

		/// <summary>
		/// Layer tab menu groups visibility commands, then markup layer and rename commands.
		/// </summary>
		public IMenuWindow CreateLayerTabContextMenu()
		{
			IMenuWindow oMenu = Mirilix.Framework.Redline.Factory.GetContextMenu();
			Mirilix.Foundation.Core.Features.IFeatureManager oFeatures = Application.AApplicationMac.Core.FeatureManager;

			oMenu.BBMenu.AddMenuItem(oFeatures["Layer.Show"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["Layer.Isolate"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["Layer.ShowAll"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(Mirilix.Framework.Redline.Factory.GetMenuSeparator());
			oMenu.BBMenu.AddMenuItem(oFeatures["Layer.MarkupLayer"].BuildMenuItem());
			oMenu.BBMenu.AddMenuItem(oFeatures["Layer.Rename"].BuildMenuItem());

			m_oActiveMenu = oMenu;
			return oMenu;
		}

		/// <summary>
		/// Lists layer choices directly in a context menu instead of a submenu, using the same
		/// security checks as GetLayerMenuItem. Unlike the other context menu builders, it does not
		/// store the result in m_oActiveMenu.
		/// </summary>
		public IMenuWindow CreateLayerMarkupListMenu()
		{
			IMenuWindow oMenu = Mirilix.Framework.Redline.Factory.GetContextMenu();
			bool hasSecuredMarkup = false;
			bool canEditHyperlink = Application.AApplicationMac.Core.ActiveDocumentContext.Document.DocSecurityFlags.CanComment;

			foreach (Annotation oAnnotation in Application.AApplicationMac.Core.ActiveDocumentContext.ActiveAnnotations)
			{
				if (oAnnotation.ReadOnly || oAnnotation.Locked)
				{
					hasSecuredMarkup = true;
				}

				if (oAnnotation is AnnotationHyperlink && canEditHyperlink)
				{
					canEditHyperlink = Application.AApplicationMac.Core.ActiveDocumentContext.Document.DocSecurityFlags.CanEdit;
				}
			}

			List<IMenuItem> oItems = GetLayerMenuItems();
			oItems.Insert(0, Redline.Factory.GetMenuItem(Resources.StrNone, string.Empty, null, (sender, e) => AddMarkupToLayer(null)));
			foreach (var oItem in oItems)
			{
				// ANDs each item's own Enabled with the selection checks, so an item already
				// disabled stays disabled.
				oItem.Enabled = oItem.Enabled && canEditHyperlink && !hasSecuredMarkup && Application.AApplicationMac.Core.ActiveDocumentContext.Document.DocCatalog.OCProperties != null;
				oMenu.BBMenu.AddMenuItem(oItem);
			}
			return oMenu;
		}

		#endregion

		#region Constructor
		/// <summary>
		/// Needs no setup; every method reads the application core when it is called.
		/// </summary>
		public MenuManager()
		{
		}
		#endregion   
	}
}
