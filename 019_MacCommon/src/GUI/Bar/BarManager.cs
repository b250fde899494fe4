/*
 * Builds and runs a tabbed Mac button bar. The constructor creates the bar, its groups, the shared
 * View and Settings menus and the stamp button. Each group's buttons are built only when the group
 * is about to be activated, or for the active group once preferences have loaded. Populating a
 * group places its own buttons between a common leading set (New, Open, Save, Print, Email,
 * Studio) and a trailing set (View, Settings), then applies any insertions or removals queued for
 * that group. The stamp drop-down is rebuilt from the stamp list when interactions are registered
 * and whenever stamps are added or the stamp folder changes. The collapsed state of the bar is
 * written to and read from user settings XML.
 */
using Mac.Common.Application;
using Mac.Common.GUI.Toolbars;
using PlatformCommon.Stamp;
using PlatformCommon;
using PlatformCommon.Support.Undo;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using System;
using System.Linq;
using Mirilix.Apple.Resources;
using Resources = Mirilix.Apple.Resources.Resources;
using Mirilix.Core.Utilities;
using Mirilix.Framework;
using Mirilix.Framework.Menu;
using static Mirilix.Framework.Redline;
using Mirilix.Foundation.Core.Features;
using Mirilix.Foundation.Core.ButtonBar;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Framework;
using Mirilix.PDF.Framework.User;
using Mirilix.Framework.Util;
using Mirilix.Core.Application;

using AppKit;
using Mirilix.Framework.User;
using Mac.Common.User;
using System.Collections.Generic;
using Mac.Common.Menu;
using Mirilix.MacCommon.Properties;
using ElriLio.UIControls;

namespace Mac.Common.GUI.Bar
{
    public class BarManager : IBarManager, IUserSettings
    {
        /// <summary>
        /// Key under which the constructor registers this object with the preference manager, so
        /// the collapsed state is stored under it.
        /// </summary>
        public const string PREF_KEY = "Bar";
        #region Keys

        #region Groups
        // Groups
        public const string KEY_FILE = "File";
        /// <summary>
        /// Group keys are passed to AddGroup as group names. BuildButtonBar does not create groups
        /// for KEY_SCAN, KEY_FORM or KEY_HELP.
        /// </summary>
        public const string KEY_SCAN = "Scan";
        public const string KEY_EDIT = "Edit";
        public const string KEY_VIEW = "View";
        public const string KEY_DOCUMENT = "Document";
        public const string KEY_FORM = "Form";
        public const string KEY_MARKUP = "Markup";
		public const string KEY_MEASURE = "Measure";
        public const string KEY_WINDOW = "Window";
        public const string KEY_HELP = "Help";
        #endregion

        #region General Buttons
        // Features
        public const string KEY_GENERAL_TABACCESS = "TabAccess";
        /// <summary>
        /// KEY_GENERAL_VIEW and KEY_GENERAL_SETTINGS key the trailing View and Settings drop-downs
        /// that PopulateStandardButtonsEnd adds to every group it fills.
        /// </summary>
        public const string KEY_GENERAL_VIEW = "View";
        public const string KEY_GENERAL_SETTINGS = "Settings";
        #endregion

        #region Group Items
        /// <summary>
        /// Group item keys follow the pattern "Group.Item". Several of them double as
        /// feature-manager keys: KEY_MARKUP_PEN, KEY_DOCUMENT_CHANGE_PERMISSIONS and
        /// KEY_DOCUMENT_HEADERS_AND_FOOTERS are looked up as features, and KEY_MARKUP_STAMP is used
        /// to fetch the stamp shortcut.
        /// </summary>
        public const string KEY_FILE_MARKUPS = "File.Markups";

        // Edit
        public const string KEY_EDIT_CLIPBOARD = "Edit.Clipboard";
        public const string KEY_EDIT_SELECT = "Edit.Select";
        public const string KEY_EDIT_CONTENT = "Edit.Content";

        // View
        public const string KEY_VIEW_TABS = "View.Tabs";
        public const string KEY_VIEW_ROTATE = "View.Rotate";
        public const string KEY_VIEW_NAVIGATE = "View.Navigate";
        public const string KEY_VIEW_INTERFACE = "View.Interface";

        // Document
        public const string KEY_DOCUMENT_PAGES = "Document.Pages";
        public const string KEY_DOCUMENT_HEADERS_AND_FOOTERS = "Document.HeadersAndFootersEdit";
        public const string KEY_DOCUMENT_COMPARISON = "Document.Overlay";
        public const string KEY_DOCUMENT_REVIEW = "Document.Review";
        public const string KEY_DOCUMENT_CHANGE_PERMISSIONS = "Document.ChangePermissions";

        // Markup
        public const string KEY_MARKUP_TEXT = "Markup.Text";
        public const string KEY_MARKUP_PEN = "Markup.Pen";
        public const string KEY_MARKUP_LINES = "Markup.Lines";
        public const string KEY_MARKUP_SHAPES = "Markup.Shapes";
        public const string KEY_MARKUP_STAMP = "Markup.Stamp";
		
        // Measure
        public const string KEY_MEASURE_LINEAR = "Measure.Linear";
        public const string KEY_MEASURE_GEOMETRIC = "Measure.Geometric";
        #endregion

        #endregion
        
        #region Groups
        /// <summary>
        /// Group references are kept so PopulateGroup can tell, by reference comparison, which
        /// group it has been asked to fill.
        /// </summary>
        ButtonGroup m_oGroupFile;
        ButtonGroup m_oGroupScan;
        ButtonGroup m_oGroupEdit;
        ButtonGroup m_oGroupView;
        ButtonGroup m_oGroupDocument;
        ButtonGroup m_oGroupForm;
        ButtonGroup m_oGroupMarkup;
        ButtonGroup m_oGroupMeasure;
        private ButtonGroup m_oGroupWindow;
        private ButtonGroup m_oGroupHelp;
        #endregion

        #region Buttons
        #region Navigation Buttons
		/// <summary>
		/// Built in BuildButtonBar from the View.NextView and View.PreviousView features.
		/// </summary>
		ButtonNormal m_oForward = null;
		ButtonNormal m_oBackward = null;
        #endregion

        #region DropDown Menus
        /// <summary>
        /// Built once in BuildButtonBar. Every group's trailing View and Settings buttons wrap
        /// these same two menu instances rather than copies.
        /// </summary>
        IMenuWindow m_oButtonViewDropDown;
        IMenuWindow m_oButtonSettingsDropDown;
        #endregion
		
		ButtonBar m_oButtonBar;
		ButtonTabs m_oButtonTabs;
		
		NativeMenu m_oButtonTabAccess;
		
		/// <summary>
		/// These fields stay null until the group that owns the button is populated, and they are
		/// set again if that group is ever populated again. The exception is m_oButtonMarkupStamp,
		/// which BuildButtonBar creates up front so the stamp menu can be filled before the Markup
		/// group is shown.
		/// </summary>
		ButtonDropDown m_oButtonFileMarkups;
		ButtonDropDown m_oButtonFileExport;
		ButtonDropDown m_oButtonEditMarkups;
		ButtonDropDown m_oButtonEditSelect;
		ButtonDropDown m_oButtonViewRotate;
		ButtonDropDown m_oButtonViewNavigate;
		ButtonSplit m_oButtonDocumentSecurity;
		ButtonDropDown m_oButtonDocumentComparison;
        ButtonDropDown m_oButtonDocumentPages;
        ButtonDropDown m_oButtonHeadersAndFooters;
		ButtonDropDown m_oButtonDocumentReview;
		ButtonDropDown m_oButtonMarkupText;
		ButtonDropDown m_oButtonMarkupPen;
		ButtonDropDown m_oButtonMarkupLines;
		ButtonDropDown m_oButtonMarkupShapes;
		ButtonDropDown m_oButtonMarkupStamp;
		ButtonDropDown m_oButtonMeasureLinear;
		ButtonDropDown m_oButtonMeasureGeometric;

        #endregion SHORTCUT BUTTONS
        /// <summary>
        /// Queued edits for groups, applied at the end of population. Drop-down keys are parsed as
        /// "groupKey:itemKey". Button entries are keyed by the group key and hold indices into the
        /// group as it stood before the edits.
        /// </summary>
        private Dictionary<string, List<APendingDropDownItem>> m_oPendingDropDownItems;
        private Dictionary<string, List<APendingButtonItem>> m_oPendingButtonItems;
        #region Buttonbar.IButtonBarManager
        /// <summary>
        /// Raised after the bar's own handler has populated the group, so subscribers always see
        /// the group's buttons already in place.
        /// </summary>
        public event ButtonGroup.ButtonGroupHandler OnBeforeGroupActivate;
        /// <summary>
        /// Raised after the bar's stamp menu is rebuilt and after a stamp is picked, so other stamp
        /// menus can rebuild to match.
        /// </summary>
        public event Mirilix.PDF.Handler OnStampsMenuRebuilt;

        /// <summary>
        /// Exposes the AppKit menu behind the stamp drop-down. The cast assumes the drop-down's
        /// menu is a NativeMenu.
        /// </summary>
        public NSMenu StampMenu
        {
            get
            {
                return ((NativeMenu)m_oButtonMarkupStamp.DropDown.BBMenu).Menu;
            }
        }
        public IButtonBar ButtonBar
        {
            get { return m_oButtonBar; }
        }

        public IButtonTabs ButtonTabs
        {
            get { return m_oButtonTabs; }
        }
        #endregion

        #region Buttonbar methods
        // constructor
        public BarManager()
        {
            // initialize members members
            m_oButtonBar = new ButtonBar();
            // BuildButtonBar creates a new bar and new tabs and replaces these two fields, so the
            // group-activation handler below must be attached after that call to reach the bar
            // that is actually shown.
            m_oButtonTabs = new ButtonTabs(m_oButtonBar);

            // populate button bar
            BuildButtonBar();

            m_oButtonBar.OnBeforeGroupActivate += ButtonBar_OnBeforeGroupActivate;
           
            // Both dictionaries must exist before any group is populated, because
            // PopulateStandardButtonsEnd reads them.
            m_oPendingDropDownItems = new Dictionary<string, List<APendingDropDownItem>>();
            m_oPendingButtonItems = new Dictionary<string, List<APendingButtonItem>>();
            Redline.Core.PreferenceManager.OnLoaded += PreferenceManager_OnLoaded;

            // Filling the stamp menu needs the AddStamp interaction, so it waits for interactions
            // to be registered instead of running here.
            AApplicationBase.OnAfterInteractionsRegistered += HandleOnAfterInteractionsRegistered;

            // Rebuilds the bar's stamp menu and raises OnStampsMenuRebuilt whenever a stamp is
            // added or the stamp folder changes.
            StampUtil.OnStampAdded += BuildStampDropdown;
            StampUtil.OnStampDirectoryChange += BuildStampDropdown;

            // Registers this object as the IUserSettings provider for PREF_KEY, which is how
            // LoadUserSettings and SaveUserSettings are reached.
            Redline.Core.PreferenceManager.Register(BarManager.PREF_KEY, this, true);
        }

        /// <summary>
        /// Groups fill lazily, so the group that is already active when preferences load is filled
        /// here; nothing else triggers it because it is never activated again. Tooltips are
        /// refreshed afterwards so the new buttons get theirs.
        /// </summary>
        private void PreferenceManager_OnLoaded(double pDouble)
        {
            PopulateGroup(m_oButtonBar.Active);
            m_oButtonBar.BarView.UpdateTooltips();
        }

        private void HandleOnAfterInteractionsRegistered()
        {
            BuildStampDropdown();
        }

        // populate the button bar
        public virtual void BuildButtonBar()
        {
            // Only cheap setup happens here: groups, navigation buttons, shared menus and the
            // empty stamp button. Group contents are deferred to PopulateGroup.
            IFeatureManager fm = AApplicationMac.Core.FeatureManager;
			
			// initialize button bar members
            m_oButtonBar = new ButtonBar();
            m_oButtonTabs = new ButtonTabs(m_oButtonBar);
			
			// create groups
            m_oGroupFile = (ButtonGroup) AddGroup(KEY_FILE, Resources.StrFeatureFile);
            m_oGroupEdit = (ButtonGroup) AddGroup(KEY_EDIT, Resources.StrFeatureEdit);
            // The literal "View" is the same value as KEY_VIEW.
            m_oGroupView = (ButtonGroup) AddGroup("View", Resources.StrFeatureView);
            m_oGroupDocument = (ButtonGroup) AddGroup(KEY_DOCUMENT, Resources.StrFeatureDocument);
            m_oGroupMarkup = (ButtonGroup) AddGroup(KEY_MARKUP, Resources.StrFeatureMarkup);
            m_oGroupMeasure = (ButtonGroup) AddGroup(KEY_MEASURE, Resources.StrFeatureMeasure);			
            m_oGroupWindow = (ButtonGroup) AddGroup(KEY_WINDOW, Resources.StrFeatureWindow);
			
            // create navigation items	
            Feature featureNext = fm["View.NextView"] as Feature;
            m_oForward = featureNext.BuildBarButton("Next View");
			
            Feature featurePrev = fm["View.PreviousView"] as Feature;
            m_oBackward = featurePrev.BuildBarButton("Previous View");
			
			// create drop down menu items
			m_oButtonTabAccess = (NativeMenu) Redline.Factory.GetMenuWindow("Tab Access");
			
			// stamp
			m_oButtonMarkupStamp = new ButtonDropDown(KEY_MARKUP_STAMP, Resources.StrFeatureStamp, ResourcesMac.Stamp, Redline.Factory.GetMenuWindow(Resources.StrFeatureStamp));
						
			// create menu
			m_oButtonViewDropDown = new NativeMenu("View");
			
			// The View menu is ordered as zoom modes, a separator, page layout modes, a separator,
			// then Refresh.
			m_oButtonViewDropDown.BBMenu.AddMenuItem(fm["View.ActualSize"].BuildMenuItem());
			m_oButtonViewDropDown.BBMenu.AddMenuItem(fm["View.FitPage"].BuildMenuItem());
			m_oButtonViewDropDown.BBMenu.AddMenuItem(fm["View.FitWidth"].BuildMenuItem());
			m_oButtonViewDropDown.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());
			m_oButtonViewDropDown.BBMenu.AddMenuItem(fm["View.Single"].BuildMenuItem());
			m_oButtonViewDropDown.BBMenu.AddMenuItem(fm["View.Continuous"].BuildMenuItem());
			m_oButtonViewDropDown.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());
			m_oButtonViewDropDown.BBMenu.AddMenuItem(fm["Refresh"].BuildMenuItem());
			
			// settings drop down
			m_oButtonSettingsDropDown = new NativeMenu(KEY_GENERAL_SETTINGS);
			m_oButtonSettingsDropDown.BBMenu.AddMenuItem(fm["Edit.Preferences"].BuildMenuItem());			
		}

		/// <summary>
		/// Makes one stamp entry titled with the file name alone, without its directory. The entry
		/// is returned at once, and its preview image is filled in later.
		/// </summary>
		private IMenuItem AddStampMenuItem(IMenu pMenu, string pFileName, IKeyboardShortCut pShortcut = null)
		{
			// Picking a stamp makes it the AddStamp interaction's active stamp and copies the
			// image, title, action and target of the clicked entry onto the bar's top entry. The
			// top entry keeps its own keyboard shortcut, so the shortcut now fires the picked
			// stamp.
			IMenuItem lItem = Redline.Factory.GetMenuItem(Path.GetFileName(pFileName), string.Empty, pShortcut, (sender, e) =>
			{
				AddStamp lAddStamp = AApplicationMac.Core.InputManager.GetInteraction("AddStamp") as AddStamp;
				lAddStamp.ActiveStamp = pFileName;
				NativeMenuItem lActiveItem = _activeStampItem as NativeMenuItem;
				NativeMenuItem lSender = sender as NativeMenuItem;

				lActiveItem.Item.Image = lSender.Item.Image;
				lActiveItem.Item.Title = lSender.Item.Title;
				lActiveItem.Item.Action = lSender.Item.Action;
				lActiveItem.Item.Target = lSender.Item.Target;

                // Listeners are told on every pick so that other stamp menus, such as the main
                // menu's, can rebuild with the new active stamp at the top.
                if (OnStampsMenuRebuilt != null)
                {
                    OnStampsMenuRebuilt();
                }
                AApplicationMac.Core.InputManager.SetCurrentInteraction("AddStamp");
			});
			        
			// Loading the image runs off the main thread. The AppKit item is only touched back on
			// the main thread. If the image cannot be loaded as a Mac image, the entry simply has
			// no picture.
			Task.Factory.StartNew(() =>
			{
				var image = PlatformCommonUtilities.GetStampImage(pFileName) as ElriLio.PDF.Adapter.BBImageMac;

				MainThreadInvoker.ExecuteOnMainThread(() =>
				{
					if (image != null)
					{
						(lItem as NativeMenuItem).Item.Image = image.ToNSImage();
					}
				}, false);
			});

			return pMenu.AddMenuItem(lItem);
		}
		
		/// <summary>
		/// Clears pMenu and rebuilds it from StampUtil's list in this order: the active stamp with
		/// its shortcut, a separator, every stamp, a separator, then the stamp management commands.
		/// With an empty list there is no top entry and no stamp entries, but both separators and
		/// the commands are still added. The pFolder parameter is not read here.
		/// </summary>
		public void BuildStampDropdown(IMenu pMenu, string pFolder = null)        // Create (Or rebuild) the list of Stamps
		{
			IFeatureManager fm = AApplicationMac.Core.FeatureManager;
			
			pMenu.RemoveAllItems();
            AddStamp lAddStamp = AApplicationMac.Core.InputManager.GetInteraction("AddStamp") as AddStamp;
			
			List<string> lList = PlatformCommon.Stamp.StampUtil.GetStampList();
			
			// if the menu does not have a stamp selected, pick the first one in the menu
			if (string.IsNullOrEmpty(lAddStamp.ActiveStamp) && lList.Count > 0)
			{
				var defaultStampAnnotation = AApplicationMac.Core.DefaultsManager.GetDefaultAnnotation(Interactions.AddStamp) as AnnotationBRXStamp;
				lAddStamp.ActiveStamp = String.IsNullOrWhiteSpace(defaultStampAnnotation?.BRXFileName) ? lList.FirstOrDefault() : defaultStampAnnotation.BRXFileName;
			}
			if (lList.Count > 0)
			{
				// Only this top entry carries the stamp keyboard shortcut. A pick changes the bar's
				// top entry in place; the main menu's is made anew when OnStampsMenuRebuilt rebuilds it.
				IMenuItem lActiveItem = AddStampMenuItem(pMenu, lAddStamp.ActiveStamp, AApplicationMac.Core.FeatureManager.GetShortCut(KEY_MARKUP_STAMP));
				// Only the bar's own menu records its top entry, because AddStampMenuItem's pick
				// handler updates that entry in place. Other menus passed in are rebuilt wholesale
				// instead.
				if (pMenu == m_oButtonMarkupStamp.DropDown.BBMenu)
				{
					_activeStampItem = lActiveItem;
				}
			}
			
			pMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());
			
			foreach (var s in lList)
			{
				AddStampMenuItem(pMenu, s);
			}
			
			pMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());
			
			// Create the extra Menu Items here			
			pMenu.AddMenuItem(fm["CreateStamp"].BuildMenuItem());
			pMenu.AddMenuItem(fm["ImportStamp"].BuildMenuItem());
			pMenu.AddMenuItem(fm["EditStamp"].BuildMenuItem());
			pMenu.AddMenuItem(fm["ChangeStampFolder"].BuildMenuItem());
			pMenu.AddMenuItem(fm["ResetDefaultStampFolder"].BuildMenuItem());
		}
		
		/// <summary>
		/// Rebuilds the stamp drop down of the button bar.
		/// </summary>
		/// <param name="pFolder">
		/// A <see cref="System.String"/>
		/// </param>		
		private void BuildStampDropdown(string pFolder = null)        // Create (Or rebuild) the list of Stamps
		{
			// Rebuilds the bar's stamp menu and then notifies listeners. It serves both the
			// stamp-change events and the interactions-registered hook.
			BuildStampDropdown(m_oButtonMarkupStamp.DropDown.BBMenu, pFolder);
          
            if (OnStampsMenuRebuilt != null)
            {
                OnStampsMenuRebuilt();
            }
		}
		
		/// <summary>
		/// Registers the group with the bar and places its view inside the tabs view. Turning off
		/// autoresizing-mask translation means the group is positioned by Auto Layout constraints
		/// instead of its frame.
		/// </summary>
		private IButtonGroup AddGroup(string pGroupName, string pFeatureName)
		{
			ButtonGroup lButtonGroup = (ButtonGroup) m_oButtonBar.AddGroup(pGroupName, pFeatureName);
			
			m_oButtonTabs.View.AddSubview(lButtonGroup);
			
			lButtonGroup.TranslatesAutoresizingMaskIntoConstraints = false;
			
			return lButtonGroup;
		}
		
		/// <summary>
		/// Fills the group before it is shown and before external subscribers run, so they can rely
		/// on its contents.
		/// </summary>
		private void ButtonBar_OnBeforeGroupActivate(ButtonGroup pGroup)
		{
			PopulateGroup(pGroup);
			
			if (OnBeforeGroupActivate != null)
			{
				OnBeforeGroupActivate(pGroup);
			}
		}
		
		// don't run data-intensive code in BuildButtonBar(), instead fill a group on-demand here
		public virtual void PopulateGroup(IButtonGroup pGroup)
		{
			// A group that already has items is left alone. This makes population run once per
			// group, even though it is reached both from activation and from preference loading.
			if (pGroup == null)
			{
				return;
			}
			if (pGroup.Count > 0)
			{
				return;
			}
            IFeatureManager fm = AApplicationMac.Core.FeatureManager;

            // Groups are matched by reference to the fields set in BuildButtonBar. A group
            // matching none of them is left empty, but the display is still refreshed.
            if (pGroup == m_oGroupFile)
                PopulateFileGroup(fm, pGroup);
            else if (pGroup == m_oGroupScan)
                PopulateScanGroup(fm, pGroup);
            else if (pGroup == m_oGroupEdit)
                PopulateEditGroup(fm, pGroup);
            else if (pGroup == m_oGroupView)
                PopulateViewGroup(fm, pGroup);
            else if (pGroup == m_oGroupDocument)
                PopulateDocumentGroup(fm, pGroup);
            else if (pGroup == m_oGroupMarkup)
                PopulateMarkupGroup(fm, pGroup);
            else if (pGroup == m_oGroupMeasure)
                PopulateMeasureGroup(fm, pGroup);
            else if (pGroup == m_oGroupWindow)
                PopulateWindowGroup(fm, pGroup);
            else if (pGroup == m_oGroupHelp)
                PopulateHelpGroup(fm, pGroup);
			
			// Marks the bar view for redraw so the newly added buttons appear.
			RefreshDisplay();            
		}
				
		/// <summary>
		/// Runs several group populators, in order, into a single target group. Each one goes
		/// through Populator, so each adds its own leading and trailing standard buttons.
		/// </summary>
		private void PopulateMiddle(IFeatureManager pFeatureManager, IButtonGroup pGroup)	// To make life easier here
		{
			PopulateFileGroup(pFeatureManager, pGroup);
			PopulateEditGroup(pFeatureManager, pGroup);
			// skip View since it's done outside
			PopulateDocumentGroup(pFeatureManager, pGroup);
			// skip pages, they're done separately
			PopulateMarkupGroup(pFeatureManager, pGroup);
			PopulateMeasureGroup(pFeatureManager, pGroup);
		}

		/// <summary>
		/// Adds the leading buttons shared by every group in this order: New, Open, Save, Print,
		/// Email, Studio, then a separator. Save and Print are split buttons whose menu parts hold
		/// related commands.
		/// </summary>
		public virtual void PopulateStandardButtonsBegin(IFeatureManager pFeatureManager, IButtonGroup pGroup)
		{
			ButtonBar lButtonBar = AApplicationMac.Core.BarManager.ButtonBar as ButtonBar;
			#region begin standard buttons
			
			// new
			Feature lNewFeature = pFeatureManager["Document.New"] as Feature;
			ButtonNormal lNewButton = lNewFeature.BuildBarButton("New");
			pGroup.Add(lNewButton);
			
			// open
			Feature lOpenFeature = pFeatureManager["File.Open"] as Feature;
            ButtonNormal lOpenButton = lOpenFeature.BuildBarButton("openFile");
			pGroup.Add(lOpenButton);
			
			// save
			Feature lSaveFeature = pFeatureManager["Document.Save"] as Feature;
			ButtonSplit lSaveButton = lSaveFeature.BuildBarSplitButton(Resources.StrSaveFeature);
			
			lSaveButton.DropDown.BBMenu.AddMenuItem(pFeatureManager["Document.SaveAs"].BuildMenuItem());
			lSaveButton.DropDown.BBMenu.AddMenuItem(pFeatureManager["Document.SaveAll"].BuildMenuItem());
			lSaveButton.DropDown.BBMenu.AddMenuItem(pFeatureManager["Group.DocumentPublish"].BuildMenuItem());
			pGroup.Add(lSaveButton);
			
			// print
			Feature lPrintFeature = pFeatureManager["Document.Print"] as Feature;
			ButtonSplit lPrintButton = lPrintFeature.BuildBarSplitButton(Resources.StrPrint);
			
			lPrintButton.DropDown.BBMenu.AddMenuItem(pFeatureManager["SelectPrintBox"].BuildMenuItem());
			lPrintButton.DropDown.BBMenu.AddMenuItem(pFeatureManager["Document.PrintView"].BuildMenuItem());
			pGroup.Add(lPrintButton);

			// email
			Feature lEmailFeature = pFeatureManager["Document.Email"] as Feature;
			ButtonNormal lEmailButton = lEmailFeature.BuildBarButton(Resources.StrEmailFeature);
			pGroup.Add(lEmailButton);

			// studio
			AddButtonNormal(pGroup, "ShowStudioTab");
			
			// separator
			pGroup.Add(new ButtonSeparator());
			#endregion
			
		}

		/// <summary>
		/// Adds the trailing View and Settings drop-downs and then applies any queued button edits
		/// for this group. Because this runs last, queued indices count the whole group, standard
		/// buttons included.
		/// </summary>
		public virtual void PopulateStandardButtonsEnd(IFeatureManager fm, IButtonGroup pGroup)
		{
			pGroup.Add(new ButtonSeparator(true)); // orange
			
			#region end standard buttons
			// view
			pGroup.Add(new ButtonDropDown(KEY_GENERAL_VIEW, Resources.StrFeatureView2, ResourcesMac.ViewButton, m_oButtonViewDropDown));
			
			// settings
			pGroup.Add(new ButtonDropDown(KEY_GENERAL_SETTINGS, Resources.StrFeatureSettings, ResourcesMac.SettingsButton, m_oButtonSettingsDropDown));
			#endregion
			
			List<APendingButtonItem> lPendingButtonItems;
			if (m_oPendingButtonItems.TryGetValue(pGroup.Key, out lPendingButtonItems))
			{
				// have to go in reverse order or else we'll get out-of-bounds exceptions, and we don't want
				// to work around it by doing the in-the-middle insertion from the front because it's slow
				// (every insertion probably causes a copy of the array and array resizing)
				List<int> lInsertsDone = new List<int>();
				List<int> lRemovesDone = new List<int>();
				int lCountBeforeUs = pGroup.Count;
				
				// Edits are applied in list order. Each stored index refers to the group before
				// any edits, so it is shifted right for every earlier insertion at or before it
				// and left for every earlier removal at or before it. For example, adding two
				// buttons at index 2 records 2 and 3. A later delete at index 3 then moves to 4
				// and then to 5, which is where the original item now sits.
				foreach (APendingButtonItem lPendingButtonItem in lPendingButtonItems)
				{
					int lIndex = lPendingButtonItem.Index;
					foreach (int lInsertIndex in lInsertsDone)
					{
						if (lInsertIndex <= lIndex)
							++lIndex;	// we inserted something before this point, so we need to compensate in order to insert in the original spot
					}
					foreach (int lRemoveIndex in lRemovesDone)
					{
						if (lRemoveIndex <= lIndex)
							--lIndex;
					}
					
					// see which type we got
					PendingAddButtonItem lAddButtonItem = lPendingButtonItem as PendingAddButtonItem;
					// Any queued item that is not an addition is handled as a deletion.
					if (lAddButtonItem != null)
					{
						pGroup.InsertRange(lIndex, lAddButtonItem.Buttons);
						// mark things as done
						for (int lButton = 0; lButton < lAddButtonItem.Buttons.Length; ++lButton)
						{
							// Each inserted button's final position is recorded so that later
							// items can compensate for it.
							lInsertsDone.Add(lIndex++);
						}
					}
					else
					{
						PendingDeleteButtonItem lDeleteButtonItem = (PendingDeleteButtonItem) lPendingButtonItem;
						pGroup.RemoveAt(lIndex);
						lRemovesDone.Add(lIndex);
					}
				}
				
				// Removing the entry means the edits are applied at most once.
				m_oPendingButtonItems.Remove(pGroup.Key);	// done with all the pending requests
			}
			
			// Looks for the first queued drop-down key whose part before the colon matches this
			// group's key. A colon at position 0, or no colon at all, is skipped.
			string lPendingDropDown = null;	// key of the first pending drop down addition we find
            foreach (string lSplitKey in m_oPendingDropDownItems.Keys)
            {
                int lColon = lSplitKey.IndexOf(':');
                if (lColon > 0)
                {
                    string lGroup = lSplitKey.Substring(0, lColon);
                    if (lGroup == pGroup.Key)
                    {
                        lPendingDropDown = lSplitKey.Substring(lColon + 1);
                        break;
                    }
                }
            }			
		}
		
		#endregion
		public void RefreshDisplay()
		{
			m_oButtonBar.View.NeedsDisplay = true;
		}
		
		/// <summary>
		/// Builds every group with the same layout: the leading standard buttons, the
		/// group-specific buttons from pPopulate, then the trailing buttons and queued edits.
		/// </summary>
		private void Populator(IFeatureManager pFm, IButtonGroup pGroup, Action<IFeatureManager, IButtonGroup> pPopulate)
		{
			PopulateStandardButtonsBegin(pFm, pGroup);

			if (pPopulate != null)
			{
				pPopulate(pFm, pGroup);
			}
			PopulateStandardButtonsEnd(pFm, pGroup);
		}
		
		#region File Group
		/// <summary>
		/// File group: Combine, a Markups drop-down (import, export, summary) and an Export
		/// drop-down with one entry per image format.
		/// </summary>
		private void PopulateFileGroup(IFeatureManager fm, IButtonGroup pGroup)
		{
			Populator(fm, pGroup, (f, g) =>
			{
				// add/combine documents
				Feature lAddFeature = fm["CombinePDFs"] as Feature;
				ButtonNormal lAddButton = lAddFeature.BuildBarButton(Resources.StrFeatureCombineDocuments);
				
				pGroup.Add(lAddButton);
				
				// markups
				m_oButtonFileMarkups = new ButtonDropDown(KEY_FILE_MARKUPS, Resources.StrFeatureMarkups, ResourcesMac.Markups, Redline.Factory.GetMenuWindow(Resources.StrFeatureMarkup));
				
				m_oButtonFileMarkups.DropDown.BBMenu.AddMenuItem(fm["Markup.Import"].BuildMenuItem());
				m_oButtonFileMarkups.DropDown.BBMenu.AddMenuItem(fm["Markup.Export"].BuildMenuItem());

				IFeatureGroup lMarkupSummary = fm.GetGroup("Group.MarkupSummary");
				m_oButtonFileMarkups.DropDown.BBMenu.AddMenuItem(lMarkupSummary.BuildMenuItem());

				pGroup.Add(m_oButtonFileMarkups);
				
				// export
				m_oButtonFileExport = new ButtonDropDown(KEY_FILE_MARKUPS, Resources.StrFeatureExport, ResourcesMac.DocumentExportAs, Redline.Factory.GetMenuWindow(Resources.StrFeatureExport));
				
				m_oButtonFileExport.DropDown.BBMenu.AddMenuItem(fm["Document.ExportAsTIFF"].BuildMenuItem());
				m_oButtonFileExport.DropDown.BBMenu.AddMenuItem(fm["Document.ExportAsJPEG"].BuildMenuItem());
				m_oButtonFileExport.DropDown.BBMenu.AddMenuItem(fm["Document.ExportAsPNG"].BuildMenuItem());
				m_oButtonFileExport.DropDown.BBMenu.AddMenuItem(fm["Document.ExportAsGIF"].BuildMenuItem());
				
				pGroup.Add(m_oButtonFileExport);
			});
		}
		#endregion
		
		#region Scan Group
		/// <summary>
		/// The Scan group gets only the standard leading and trailing buttons.
		/// </summary>
		private void PopulateScanGroup(IFeatureManager fm, IButtonGroup pGroup)
		{
			Populator(fm, pGroup, (f, g) =>
			{
			});
		}
		#endregion
		
		#region Edit Group

        /// <summary>
        /// Rebuilds an undo or redo menu on every open from the items pGetItems gives for the
        /// active document. With no active document the menu is left empty.
        /// </summary>
        private void BeforeUndoRedoDropDown(Func<Document, List<UndoItem>> pGetItems, ButtonDropDown pButton)
        {
            pButton.DropDown.BBMenu.RemoveAllItems();

            if (AApplicationMac.Core.ActiveDocumentContext != null)
            {
                foreach (UndoItem item in pGetItems(AApplicationMac.Core.ActiveDocumentContext.Document))
                {
                    // Each entry captures its own undo item, but it looks up the active document
                    // again when clicked. The action is therefore applied to whichever document is
                    // active at click time, and the display is then refreshed.
                    pButton.DropDown.BBMenu.AddMenuItem(new Mac.Common.Menu.NativeMenuItem(item.DocumentTransaction.Text, string.Empty, null, (obj, evt) =>
                        {
                            AApplicationMac.Core.Undo.UndoRedoItemHandler(item, AApplicationMac.Core.ActiveDocumentContext.Document);
                            AApplicationMac.Core.RefreshDisplay();
                        }));
                }
            }
        }

		/// <summary>
		/// Passing GetUndoItems or GetRedoItems as the item source lets one routine rebuild both
		/// menus.
		/// </summary>
		void HandleOnBeforeUndoDropDown(ButtonDropDown pSender)
		{
            BeforeUndoRedoDropDown(AApplicationMac.Core.Undo.GetUndoItems, pSender);
		}
		
		void HandleOnBeforeRedoDropDown(ButtonDropDown pSender)
		{
            BeforeUndoRedoDropDown(AApplicationMac.Core.Undo.GetRedoItems, pSender);
		}
		
        /// <summary>
        /// The sender is expected to be the updated list of saved models. The security menu is
        /// cleared first so that presets do not pile up across updates.
        /// </summary>
        private void UpdateChangePermissionsDropdown(object sender, EventArgs e)
        {
            var pSavedModels = sender as List<IChangePermissionsModel>;
            m_oButtonDocumentSecurity.DropDown.BBMenu.RemoveAllItems();
            PopulateDocumentSecurityDropdown(pSavedModels);
        }

        /// <summary>
        /// The Change Permissions command is always first. The saved list only decides whether a
        /// separator and the presets follow; the preset entries themselves come from the feature's
        /// BuildPresetsMenuItems.
        /// </summary>
        private void PopulateDocumentSecurityDropdown(List<IChangePermissionsModel> pSavedModels)
        {
            IFeatureManager fm = AApplicationMac.Core.FeatureManager;

            m_oButtonDocumentSecurity.DropDown.BBMenu.AddMenuItem(fm[KEY_DOCUMENT_CHANGE_PERMISSIONS].BuildMenuItem());

            if (pSavedModels.Count > 0)
            {
                m_oButtonDocumentSecurity.DropDown.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());

                List<IMenuItem> presetsMenuItems = ((ChangePermissionsFeature)fm[KEY_DOCUMENT_CHANGE_PERMISSIONS]).BuildPresetsMenuItems();

                foreach (IMenuItem item in presetsMenuItems)
                {
                    m_oButtonDocumentSecurity.DropDown.BBMenu.AddMenuItem(item);
                }
            }
        }

		/// <summary>
		/// Edit group: Undo and Redo split buttons whose menus are rebuilt on each open, then
		/// Clipboard, Content and Select drop-downs, then Snapshot.
		/// </summary>
		private void PopulateEditGroup(IFeatureManager fm, IButtonGroup pGroup)
		{
			Populator(fm, pGroup, (f, g) =>
			{
				// undo
				Feature lUndoFeature = fm["Edit.Undo"] as Feature;
				ButtonSplit lUndoButton = lUndoFeature.BuildBarSplitButton(Resources.StrUndo);

				// The undo history changes constantly, so the menu is filled just before it opens
				// instead of here.
				lUndoButton.OnBeforeDropdown += HandleOnBeforeUndoDropDown;  
				pGroup.Add(lUndoButton);			

				// redo
				Feature lRedoFeature = fm["Edit.Redo"] as Feature;
				ButtonSplit lRedoButton = lRedoFeature.BuildBarSplitButton(Resources.StrRedo);
				
				lRedoButton.OnBeforeDropdown += HandleOnBeforeRedoDropDown;
				pGroup.Add(lRedoButton);
				
				// clipboard
				m_oButtonEditMarkups = new ButtonDropDown(KEY_EDIT_CLIPBOARD, Resources.StrFeatureClipboard, ResourcesMac.EditClipboard, Redline.Factory.GetMenuWindow(Resources.StrFeatureClipboard));
				
				m_oButtonEditMarkups.DropDown.BBMenu.AddMenuItem(fm["Edit.Cut"].BuildMenuItem());
				m_oButtonEditMarkups.DropDown.BBMenu.AddMenuItem(fm["Edit.Copy"].BuildMenuItem());
				m_oButtonEditMarkups.DropDown.BBMenu.AddMenuItem(fm["Edit.Paste"].BuildMenuItem());
				m_oButtonEditMarkups.DropDown.BBMenu.AddMenuItem(fm["Edit.PasteInPlace"].BuildMenuItem());
				m_oButtonEditMarkups.DropDown.BBMenu.AddMenuItem(fm["Delete"].BuildMenuItem());
				
				pGroup.Add(m_oButtonEditMarkups);
				
				ButtonDropDown lContent = new ButtonDropDown(KEY_EDIT_CONTENT, Resources.StrContent, ResourcesMac.ContentImage, Redline.Factory.GetMenuWindow(Resources.StrContent));
					
				lContent.DropDown.BBMenu.AddMenuItem(fm["CutContent"].BuildMenuItem());
				lContent.DropDown.BBMenu.AddMenuItem(fm["EraseContent"].BuildMenuItem());
				
				pGroup.Add(lContent);
			
				// select
				m_oButtonEditSelect = new ButtonDropDown(KEY_EDIT_SELECT, Resources.StrFeatureSelect, ResourcesMac.Select, Redline.Factory.GetMenuWindow(Resources.StrFeatureSelect));
				
				m_oButtonEditSelect.DropDown.BBMenu.AddMenuItem(fm["Edit.SelectText"].BuildMenuItem());
				m_oButtonEditSelect.DropDown.BBMenu.AddMenuItem(fm["Edit.SelectAllText"].BuildMenuItem());
				m_oButtonEditSelect.DropDown.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());
				m_oButtonEditSelect.DropDown.BBMenu.AddMenuItem(fm["Pan"].BuildMenuItem());
				m_oButtonEditSelect.DropDown.BBMenu.AddMenuItem(fm["Select"].BuildMenuItem());
				m_oButtonEditSelect.DropDown.BBMenu.AddMenuItem(fm["SelectAll"].BuildMenuItem());
				m_oButtonEditSelect.DropDown.BBMenu.AddMenuItem(fm["SelectLasso"].BuildMenuItem());

				pGroup.Add(m_oButtonEditSelect);
				
				// snapshot
				Feature lSnapshot = fm["Snapshot"] as Feature;
				pGroup.Add(lSnapshot.BuildBarButton(Resources.StrFeatureSnapshot));
			});
		}
        #endregion

        #region View Group
        /// <summary>
        /// View group: a Tabs drop-down filled from the dock container's tab list at population
        /// time, then Navigate and Interface drop-downs.
        /// </summary>
        private void PopulateViewGroup(IFeatureManager fm, IButtonGroup pGroup)
        {
			Populator(fm, pGroup, (f, g) =>
			{
				// tabs
				ButtonDropDown lTabs = new ButtonDropDown(KEY_VIEW_TABS, Resources.StrFeatureTabs, ResourcesMac.Tabs, Redline.Factory.GetMenuWindow(Resources.StrFeatureTabs));
				
				// The tab list is captured once. Later changes to the dock tabs are not reflected
				// in this drop-down.
				IMenuItem[] lItems = AApplicationMac.Core.DockContainer.BuildDockTabMenuItemList(null);
				
				foreach (IMenuItem lItem in lItems)
				{
					lTabs.DropDown.BBMenu.AddMenuItem(lItem);
				}
				
				pGroup.Add(lTabs);

				// navigate
				m_oButtonViewNavigate = new ButtonDropDown(KEY_VIEW_NAVIGATE, Resources.StrFeatureNavigate, ResourcesMac.Navigate, Redline.Factory.GetMenuWindow(Resources.StrFeatureNavigate));
				
				m_oButtonViewNavigate.DropDown.BBMenu.AddMenuItem(fm["Pan"].BuildMenuItem());
				m_oButtonViewNavigate.DropDown.BBMenu.AddMenuItem(fm["Zoom"].BuildMenuItem());
				m_oButtonViewNavigate.DropDown.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());
				m_oButtonViewNavigate.DropDown.BBMenu.AddMenuItem(fm["View.PageFirst"].BuildMenuItem());
				m_oButtonViewNavigate.DropDown.BBMenu.AddMenuItem(fm["View.PagePrevious"].BuildMenuItem());
				m_oButtonViewNavigate.DropDown.BBMenu.AddMenuItem(fm["View.PageNext"].BuildMenuItem());
				m_oButtonViewNavigate.DropDown.BBMenu.AddMenuItem(fm["View.PageLast"].BuildMenuItem());
				m_oButtonViewNavigate.DropDown.BBMenu.AddMenuItem(fm["View.GoToPage"].BuildMenuItem());
				m_oButtonViewNavigate.DropDown.BBMenu.AddMenuItem(Redline.Factory.GetMenuSeparator());
				m_oButtonViewNavigate.DropDown.BBMenu.AddMenuItem(fm["View.PreviousView"].BuildMenuItem());
				m_oButtonViewNavigate.DropDown.BBMenu.AddMenuItem(fm["View.NextView"].BuildMenuItem());
				
				pGroup.Add(m_oButtonViewNavigate);
				
				ButtonDropDown lInterface = new ButtonDropDown(KEY_VIEW_INTERFACE, Resources.StrInterface, ResourcesMac.Interface, Redline.Factory.GetMenuWindow(Resources.StrInterface));
					
				lInterface.DropDown.BBMenu.AddMenuItem(fm["HidePanels"].BuildMenuItem());

				pGroup.Add(lInterface);
			});
		}
        #endregion

        #region Document Group
        /// <summary>
        /// Document group: Security, Pages, Headers and Footers, Comparison, Review, Reduce File
        /// Size and Flatten. The split buttons keep their alternate commands in their drop-downs.
        /// </summary>
        private void PopulateDocumentGroup(IFeatureManager fm, IButtonGroup pGroup)
        {
			Populator(fm, pGroup, (f, g) =>
			{
				bool lSecurity = true;
				
				if (lSecurity)
				{
				Feature lFeature = fm["Document.Security"] as Feature;
                m_oButtonDocumentSecurity = lFeature.BuildBarSplitButton(Resources.StrSecurity);

                var savedModels = AApplicationMac.Core.ChangePermissionsManager.SavedModels;
                PopulateDocumentSecurityDropdown(savedModels);

				pGroup.Add(m_oButtonDocumentSecurity);

                // The subscription is made once, since the group is populated once. From then on,
                // changes to the saved permission presets rebuild the security menu.
                AApplicationMac.Core.ChangePermissionsManager.OnSavedModelsUpdated += UpdateChangePermissionsDropdown;
				}
				
				// pages
				m_oButtonDocumentPages = new ButtonDropDown(KEY_DOCUMENT_PAGES, Resources.StrFeaturePages, ResourcesMac.Pages, Redline.Factory.GetMenuWindow(Resources.StrFeaturePages));
				
				m_oButtonDocumentPages.DropDown.BBMenu.AddMenuItem(fm["Document.InsertBlankPage"].BuildMenuItem());
				m_oButtonDocumentPages.DropDown.BBMenu.AddMenuItem(fm["Document.InsertPages"].BuildMenuItem());
				m_oButtonDocumentPages.DropDown.BBMenu.AddMenuItem(fm["Document.ExtractPages"].BuildMenuItem());
				m_oButtonDocumentPages.DropDown.BBMenu.AddMenuItem(fm["Document.ReplacePages"].BuildMenuItem());
				m_oButtonDocumentPages.DropDown.BBMenu.AddMenuItem(fm["Document.DeletePages"].BuildMenuItem());
                m_oButtonDocumentPages.DropDown.BBMenu.AddMenuItem(fm["Document.RotatePageClockwise"].BuildMenuItem());
                m_oButtonDocumentPages.DropDown.BBMenu.AddMenuItem(fm["Document.RotatePageCounterclockwise"].BuildMenuItem());
								
				pGroup.Add(m_oButtonDocumentPages);
			
			
				// headers and footers
				bool lHeadersAndFooters = true;
				
				if (lHeadersAndFooters)
				{
				Feature lHeadersAdd = fm["Document.HeadersAndFooters"] as Feature;
				ButtonSplit lHeaders = lHeadersAdd.BuildBarSplitButton(Resources.StrHeadersAndFooters);
					
				lHeaders.DropDown.BBMenu.AddMenuItem(fm["Document.HeadersAndFootersAdd"].BuildMenuItem());
					lHeaders.DropDown.BBMenu.AddMenuItem(fm[KEY_DOCUMENT_HEADERS_AND_FOOTERS].BuildMenuItem());
				
					pGroup.Add(lHeaders);
				}
				
				// document comparison
				bool lBxReview = true;
				
				if (lBxReview)
				{
					m_oButtonDocumentComparison = new ButtonDropDown(KEY_DOCUMENT_COMPARISON, Resources.StrComparison, ResourcesMac.ComparisonIcon, Redline.Factory.GetMenuWindow(Resources.StrComparison));
				
					m_oButtonDocumentComparison.DropDown.BBMenu.AddMenuItem(fm["Document.CompareDocuments"].BuildMenuItem());
					m_oButtonDocumentComparison.DropDown.BBMenu.AddMenuItem(fm["Document.OverlayPages"].BuildMenuItem());
				pGroup.Add(m_oButtonDocumentComparison);	
				}
				else
				{
					AddButtonNormal(pGroup, "Document.OverlayPages");
				}
				
				// review
				m_oButtonDocumentReview = new ButtonDropDown(KEY_DOCUMENT_REVIEW, Resources.StrFeatureReview, ResourcesMac.Review, Redline.Factory.GetMenuWindow(Resources.StrFeatureReview));
				
				m_oButtonDocumentReview.DropDown.BBMenu.AddMenuItem(fm["Markup.ReviewText"].BuildMenuItem());
				m_oButtonDocumentReview.DropDown.BBMenu.AddMenuItem(fm["Markup.Underline"].BuildMenuItem());
				m_oButtonDocumentReview.DropDown.BBMenu.AddMenuItem(fm["Markup.Squiggly"].BuildMenuItem());
				m_oButtonDocumentReview.DropDown.BBMenu.AddMenuItem(fm["Markup.Strikethrough"].BuildMenuItem());

				pGroup.Add(m_oButtonDocumentReview);
				
				// reduce file size
				AddButtonNormal(pGroup, "Document.ReduceFileSize");

                var lFlattenFeature = fm["Document.Flatten"] as Feature;
                ButtonSplit lFlatten = lFlattenFeature.BuildBarSplitButton(Resources.StrFeatureFlatten);

				lFlatten.DropDown.BBMenu.AddMenuItem(fm["Document.Unflatten"].BuildMenuItem());
				
				pGroup.Add(lFlatten);
			});
		}

        #endregion
        #region Markup Group
        
        /// <summary>
        /// Markup group: Text, Pen, Lines and Shapes drop-downs, the Image button, and the Camera
        /// button when that feature is visible. These are followed by Hyperlink, File Attachment
        /// and the stamp button created in BuildButtonBar.
        /// </summary>
        private void PopulateMarkupGroup(IFeatureManager fm, IButtonGroup pGroup)
        {
			Populator(fm, pGroup, (f, g) =>
			{
				// text
                m_oButtonMarkupText = new ButtonDropDown(KEY_MARKUP_TEXT, Resources.StrFeatureText, ResourcesMac.MarkupText, Redline.Factory.GetMenuWindow(Resources.StrFeatureText));
				
				m_oButtonMarkupText.DropDown.BBMenu.AddMenuItem(fm["Markup.TextBox"].BuildMenuItem());
				m_oButtonMarkupText.DropDown.BBMenu.AddMenuItem(fm["Markup.Callout"].BuildMenuItem());
				m_oButtonMarkupText.DropDown.BBMenu.AddMenuItem(fm["Markup.Typewriter"].BuildMenuItem());
				m_oButtonMarkupText.DropDown.BBMenu.AddMenuItem(fm["Markup.Note"].BuildMenuItem());
                pGroup.Add(m_oButtonMarkupText);
				
				// pen
				m_oButtonMarkupPen = new ButtonDropDown(KEY_MARKUP_PEN, Resources.StrFeaturePen, ResourcesMac.MarkupPen, Redline.Factory.GetMenuWindow(Resources.StrFeaturePen));
				
				m_oButtonMarkupPen.DropDown.BBMenu.AddMenuItem(fm[KEY_MARKUP_PEN].BuildMenuItem());
				m_oButtonMarkupPen.DropDown.BBMenu.AddMenuItem(fm["Markup.Highlight"].BuildMenuItem());
                pGroup.Add(m_oButtonMarkupPen);

				// lines
				m_oButtonMarkupLines = new ButtonDropDown(KEY_MARKUP_LINES, Resources.StrFeatureLines, ResourcesMac.Lines, Redline.Factory.GetMenuWindow(Resources.StrFeatureLines));
				
				m_oButtonMarkupLines.DropDown.BBMenu.AddMenuItem(fm["Markup.Line"].BuildMenuItem());
				m_oButtonMarkupLines.DropDown.BBMenu.AddMenuItem(fm["Markup.Arrow"].BuildMenuItem());
				m_oButtonMarkupLines.DropDown.BBMenu.AddMenuItem(fm["Markup.Arc"].BuildMenuItem());
				m_oButtonMarkupLines.DropDown.BBMenu.AddMenuItem(fm["Markup.Polyline"].BuildMenuItem());
				m_oButtonMarkupLines.DropDown.BBMenu.AddMenuItem(fm["Markup.Dimension"].BuildMenuItem());

                pGroup.Add(m_oButtonMarkupLines);
				
				// shapes
				m_oButtonMarkupShapes = new ButtonDropDown(KEY_MARKUP_SHAPES, Resources.StrFeatureShapes, ResourcesMac.Shapes, Redline.Factory.GetMenuWindow(Resources.StrFeatureShapes));
				
				AddMenuItem(m_oButtonMarkupShapes, "Markup.Rectangle");
				AddMenuItem(m_oButtonMarkupShapes, "Markup.Ellipse");
				AddMenuItem(m_oButtonMarkupShapes, "Markup.Polygon");
				AddMenuItem(m_oButtonMarkupShapes, "Markup.Cloud");
				AddMenuItem(m_oButtonMarkupShapes, "Markup.CloudPlus");				
                pGroup.Add(m_oButtonMarkupShapes);
				
				// image
                Feature lMarkupImage = fm["Markup.Image"] as Feature;
                ButtonNormal lMarkupImageButton = lMarkupImage.BuildBarButton(Resources.StrFeatureImage);
                pGroup.Add(lMarkupImageButton);
				
				var cameraFeature = fm["Markup.CameraImage"] as Feature;
				// Visibility is checked only at population time. A camera button that is skipped
				// here is not added later, even if the feature becomes visible.
				if (cameraFeature.Visible)
				{
					ButtonNormal lCameraImageButton = cameraFeature.BuildBarButton(cameraFeature.Key);
					pGroup.Add(lCameraImageButton);
				}

				// links
				AddButtonNormal(pGroup, "Markup.Hyperlink");
	
				// attachments
				AddButtonNormal(pGroup, "Markup.FileAttachment");
				
				// stamp
				pGroup.Add(m_oButtonMarkupStamp);
			});
		}
        #endregion
        #region Measure Group
        /// <summary>
        /// Measure group: one plain button per measurement tool, in the order listed.
        /// </summary>
        private void PopulateMeasureGroup(IFeatureManager fm, IButtonGroup pGroup)
        {
			Populator(fm, pGroup, (f, g) =>
			{
					AddButtonNormal(pGroup, "Measure.MeasureCalibrate");
					AddButtonNormal(pGroup, "Measure.MeasureLength");
					AddButtonNormal(pGroup, "Measure.MeasurePerimeter");
					AddButtonNormal(pGroup, "Measure.MeasureArea");
					AddButtonNormal(pGroup, "Measure.MeasureVolume");
					AddButtonNormal(pGroup, "Measure.MeasureAreaCutout");
					AddButtonNormal(pGroup, "Measure.MeasureCount");
					AddButtonNormal(pGroup, "Measure.MeasureCenterRadius");
			});
		}
        #endregion        
		/// <summary>
		/// The feature key is used both to look up the feature and as the button's name. The cast
		/// is not checked, so a key that does not map to a Feature fails here.
		/// </summary>
		private void AddButtonNormal(IButtonGroup pGroup, string pFeature)
		{
			IFeatureManager fm = AApplicationMac.Core.FeatureManager;
			
			Feature lFeature = fm[pFeature] as Feature;
			ButtonNormal lButton = lFeature.BuildBarButton(pFeature);
			
			pGroup.Add(lButton);
		}
		
        /// <summary>
        /// Adds the feature's standard menu item to the drop-down's menu.
        /// </summary>
        private void AddMenuItem(ButtonDropDown pDropDown, string pKey)
        {
            IFeatureManager fm = AApplicationMac.Core.FeatureManager;

            pDropDown.DropDown.BBMenu.AddMenuItem(fm[pKey].BuildMenuItem());
        }
        #region Window Group
        /// <summary>
        /// Window group: vertical split, split and unsplit buttons.
        /// </summary>
        private void PopulateWindowGroup(IFeatureManager fm, IButtonGroup pGroup)
        {
			Populator(fm, pGroup, (f, g) =>
			{
	            AddButtonNormal(pGroup, "View.SplitVertical");
				AddButtonNormal(pGroup, "View.Split");
				AddButtonNormal(pGroup, "Unsplit");
			});
		}
		#endregion

		#region Help Group
		/// <summary>
		/// Help group: a single button that shows the log.
		/// </summary>
		private void PopulateHelpGroup(IFeatureManager fm, IButtonGroup pGroup)
		{
			Populator(fm, pGroup, (f, g) =>
			{
				AddButtonNormal(pGroup, "ShowLog");
			});
		}
		#endregion
		
		#region Save/Load specifics
		/// <summary>
		/// A missing Collapsed element leaves the bar unchanged. bool.Parse accepts "True" or
		/// "False" in any case and throws on any other text. The bar is toggled only when its state
		/// differs, because toggling is the only way to change it.
		/// </summary>
		public void LoadUserSettings(XElement pXmlNode)
		{
			XElement lCollapsed = pXmlNode.Element("Collapsed");
			
			if (lCollapsed != null)
			{
				bool lSet = bool.Parse(lCollapsed.Value);
                var cButtonBar = (ButtonBar)ButtonBar;

                if (cButtonBar.Collapsed != lSet)
				{
                    cButtonBar.ToggleCollapsed();
				}
			}
		}
		
		public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
            var cButtonBar = (ButtonBar)ButtonBar;

            // bool.ToString writes "True" or "False", which LoadUserSettings parses back.
            pXmlTextWriter.WriteElementString("Collapsed", cButtonBar.Collapsed.ToString());
		}
		#endregion
		
		#region Member Fields
        /// <summary>
        /// The top entry of the bar's stamp menu. It is updated in place by the pick handler in
        /// AddStampMenuItem and replaced each time the bar's menu is rebuilt.
        /// </summary>
        IMenuItem _activeStampItem;
        #endregion

        #region Support Classes
        /// <summary>
        /// A queued button edit. Index is a position in the group before any queued edits are
        /// applied, and PopulateStandardButtonsEnd adjusts it as it goes.
        /// </summary>
        abstract class APendingButtonItem
        {
            public APendingButtonItem(int pIndex)
            {
                Index = pIndex;
            }

            public int Index { get; private set; }
        }
        /// <summary>
        /// Inserts all of Buttons as one block, starting at the adjusted index.
        /// </summary>
        class PendingAddButtonItem : APendingButtonItem
        {
            public PendingAddButtonItem(AButtonItem[] pButtons, int pIndex)
                : base(pIndex)
            {
                Buttons = pButtons;
            }

            public AButtonItem[] Buttons { get; private set; }
        }
        /// <summary>
        /// Removes the single button at the adjusted index.
        /// </summary>
        class PendingDeleteButtonItem : APendingButtonItem
        {
            public PendingDeleteButtonItem(int pIndex)
                : base(pIndex)
            {
            }
        }
        /// <summary>
        /// A queued drop-down edit holding the menu indices it targets.
        /// </summary>
        abstract class APendingDropDownItem
        {
            public APendingDropDownItem(int[] pIndices)
            {
                Indices = pIndices;
            }

            public int[] Indices { get; private set; }
        }
        class PendingDeleteDropDownItem : APendingDropDownItem
        {
            public PendingDeleteDropDownItem(int[] pIndices)
                : base(pIndices)
            {
            }
        }
        #endregion
    }
}
