/*
 * Builds the drop-down lists and controls used by the Mac preference panes. Most lists come from
 * enum types through BuildDropDownList, which turns each enum member into an item titled with its
 * Description attribute or, failing that, its field name; the camera resolution and drag-and-drop
 * lists are built by hand instead. The two static helpers create an AppKit control, add it to a
 * parent view with autoresizing-mask constraints turned off, and return it so the caller can lay
 * it out.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using Mirilix.PDF;
using Mirilix.PDF.User.Preferences;
using Mirilix.Tabs.Properties;
using Mac.Common.Application;
using Mac.Common.Dock.Properties;
using Mac.Common.ToolStrip;
using Mirilix.Framework;
using Mirilix;
using static Mirilix.PDF.APreferences;
using Mirilix.PDF.Util;
using Mirilix.Types.Core.Enums;

namespace Mac.Common.Preferences
{
	public class PreferencesUtility : IPreferencesUtility
	{
		#region Constants
		const string IGNORE_ENUM_NAME = "Value__";
		#endregion // Constants

		public PreferencesUtility ()
		{
		}

		/// <summary>
		/// Adds a drop-down to the pane that lists the titles of the list's items, localized, and shows
		/// the given index; the pane handles a choice through the drop-down's Activated event.
		/// </summary>
		public static global::ElriLio.UIControls.BBStyledDropdownButtonDefault AddDropdown (global::AppKit.NSView pParent, IDropDownList pList, int pSelectedIndex)
		{
			var dropdown = new global::ElriLio.UIControls.BBStyledDropdownButtonDefault ();
			dropdown.TranslatesAutoresizingMaskIntoConstraints = false;
			var titles = new List<object> ();
			foreach (var item in pList.Items) {
				// Each title is looked up as a key in the main bundle's localized strings; with an
				// empty default value, a title that has no translation is shown unchanged.
				titles.Add (global::Foundation.NSBundle.MainBundle.LocalizedString (item.Title, string.Empty, string.Empty));
			}
			dropdown.ItemsSource = titles;
			// pSelectedIndex is an index into pList.Items, since the titles keep the items' order.
			dropdown.SelectItem (pSelectedIndex);
			pParent.AddSubview (dropdown);
			return dropdown;
		}

		/// <summary>
		/// Adds a checkbox to the pane, bound both ways to the view model's bool property of the given
		/// name: it shows the property's value and writes it back when clicked.
		/// </summary>
		public static global::ElriLio.UIControls.BBStyledCheckbox AddCheckbox (global::AppKit.NSView pParent, string pTitle, object pViewModel, string pPropertyName)
		{
			var checkbox = new global::ElriLio.UIControls.BBStyledCheckbox ();
			checkbox.TranslatesAutoresizingMaskIntoConstraints = false;
			checkbox.Title = pTitle;
			global::Xamarin.Forms.Mac.NSObjectExtensions.SetTwoWayBinding (checkbox, nameof (checkbox.State), pPropertyName, pViewModel, nameof (checkbox.Activated), new global::Xamarin.Forms.Mac.CheckBoxConverter ());
			pParent.AddSubview (checkbox);
			return checkbox;
		}

		public IDropDownList GetEmptyList ()
		{
			return new DropDownList ();
		}
			
		public IDropDownList GetTabTruncationList ()
		{
			return BuildDropDownList (typeof(TabTruncation));
		}

		public IDropDownList GetSaveModes ()
		{
			return BuildDropDownList (typeof(DocumentSaveMode));
		}

		public IDropDownList GetPageLayout ()
		{
			return BuildDropDownList (typeof(DocumentPageLayoutMac));
		}

		public IDropDownList GetSingleDisplayList ()
		{
			return BuildDropDownList (typeof (DocumentSingleContiuousDisplay));
		}

		/// <summary>
		/// Built from the same enum as GetSingleDisplayList, so both lists have the same items.
		/// </summary>
		public IDropDownList GetContinuousDisplayList ()
		{
			return BuildDropDownList (typeof (DocumentSingleContiuousDisplay));
		}

		public IDropDownList GetFileAccessHistoryLimitList ()
		{
			return BuildDropDownList (typeof (FileAccessHistoryLimit));
		}

		public IDropDownList GetUnitsDropDown ()
		{
			return BuildDropDownList (typeof(UnitsEnu));
		}

		/// <summary>
		/// Returns a new list on each call with six limits in ascending order, ending with
		/// int.MaxValue, so callers can change it freely.
		/// </summary>
		public List<int> GetFileAccessHistoryLimitItems ()
		{
			var fileAccessHistoryLimitsItems = new List<int> (6);
			fileAccessHistoryLimitsItems.Add (30);
			fileAccessHistoryLimitsItems.Add (60);
			fileAccessHistoryLimitsItems.Add (90);
			fileAccessHistoryLimitsItems.Add (120);
			fileAccessHistoryLimitsItems.Add (365);
			fileAccessHistoryLimitsItems.Add (int.MaxValue);
			return fileAccessHistoryLimitsItems;
		}

		/// <summary>
		/// Titles are the raw enum names Low, Medium and High, not Description text, unlike the
		/// lists from BuildDropDownList.
		/// </summary>
		public IDropDownList GetPhotoResolutionList ()
		{
			var list = new DropDownList ();
			list.Items.Add (new DropDownListItem () {
				Image = null,
				Title = CameraToolResolutionEnu.Low.ToString ()
			});
			list.Items.Add (new DropDownListItem () {
				Image = null,
				Title = CameraToolResolutionEnu.Medium.ToString ()
			});
			list.Items.Add (new DropDownListItem () {
				Image = null,
				Title = CameraToolResolutionEnu.High.ToString ()
			});

			return list;
		}

		/// <summary>
		/// Offers only Low and Medium, so a selected index here never reaches High.
		/// </summary>
		public IDropDownList GetVideoResolutionList ()
		{
			var list = new DropDownList ();
			list.Items.Add (new DropDownListItem () {
				Image = null,
				Title = CameraToolResolutionEnu.Low.ToString ()
			});
			list.Items.Add (new DropDownListItem () {
				Image = null,
				Title = CameraToolResolutionEnu.Medium.ToString ()
			});

			return list;
		}

		/// <summary>
		/// Unlike the photo and video lists, this one includes every member of the enum, titled by
		/// Description where present.
		/// </summary>
		public IDropDownList GetImageResolutionList ()
		{
			return BuildDropDownList (typeof(CameraToolResolutionEnu));
		}

		public IDropDownList GetDragDropBehaviorList ()
		{
			var list = new DropDownList ();

			// Items follow the order Enum.GetValues gives, which is sorted by underlying value, so
			// an item index maps back to the enum value at that position.
			foreach (var behaviorEnum in Enum.GetValues (typeof(PhotoDragDropBehaviorEnu))) {
				var enumValue = (PhotoDragDropBehaviorEnu)behaviorEnum;
				var stringValue = enumValue.ToString ();

				switch (enumValue) {
				case PhotoDragDropBehaviorEnu.AttachPhoto:
					stringValue = Mirilix.Apple.Resources.Resources.StrAttachPhoto;
					break;
				case PhotoDragDropBehaviorEnu.CreateLink:
					stringValue = Mirilix.Apple.Resources.Resources.StrCreateLink;
					break;
				// Any other member is still added, titled with its enum name, after the missing
				// localization is reported.
				default:
					PDFUtil.Report.Err ($"Need localized string for photo drag/drop behavior enum value: {enumValue}");
					break;
				}

				list.Items.Add (new DropDownListItem () {
					Image = null,
					Title = stringValue
				});
			}


			return list;
		}

		IDropDownList BuildDropDownList (Type pEnumType)
		{
			List<string> enumNames = GetEnumNames (pEnumType);
			return BuildDropDownList (enumNames);
		}

		IDropDownList BuildDropDownList (List<string> pItems)
		{
			var list = new DropDownList ();
			foreach (var item in pItems) {
				var dropDownItem = new DropDownListItem () {
					Image = null,
					Title = item
				};
				list.Items.Add (dropDownItem);
			}
			return list;
		}

		/// <summary>
		/// Returns one title per enum member: its Description text, else its field name. A member
		/// FitWidth marked with Description("Fit width") gives "Fit width", while an unmarked
		/// member Auto gives "Auto". The match against IGNORE_ENUM_NAME ignores case so it catches
		/// the value__ field.
		/// </summary>
		List<string> GetEnumNames (Type pEnumType)
		{
			var strings = new List<string> ();

			//get all the fields in the enumerated type
			foreach (var myEnumMemInfo in pEnumType.GetFields()) {
				//skip the special field the compiler adds to enums
				if (string.Compare (myEnumMemInfo.Name, IGNORE_ENUM_NAME, true) != 0) {
					var attrs = myEnumMemInfo.GetCustomAttributes (typeof(System.ComponentModel.DescriptionAttribute), false);
					//seek out the attribute you're after
					var attr = Array.Find (attrs, o => o is DescriptionAttribute);
					var descAttr = attr as DescriptionAttribute;
					if (descAttr != null) {
						strings.Add (descAttr.Description);
					}
					else {
						strings.Add (myEnumMemInfo.Name);
					}
				}
			}

			return strings;
		}
	}

}
