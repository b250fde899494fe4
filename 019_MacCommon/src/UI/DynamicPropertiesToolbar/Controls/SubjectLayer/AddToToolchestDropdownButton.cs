/*
 * Shows a pull-down button whose caption stays the add-to-tool-chest text and whose menu lists the
 * given tool sets. With UsesItemFromMenu off, the cell draws a fixed menu item as the caption
 * instead of the chosen item. Setting ItemsSource puts a placeholder tool set in front, because a
 * pull-down menu does not show its first item. The placeholder carries a file object that does
 * nothing. The intrinsic width follows the caption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using ElriLio.UIControls;
using PlatformCommon.ToolChest;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.SubjectLayer
{
	[Register("AddToToolchestDropdownButton")]
	public class AddToToolchestDropdownButton : ABBStyledDropdownButton<ToolSet>
	{
		/// <summary>
		/// Lets the placeholder ToolSet be built without any file work: every method is empty and
		/// both paths stay null.
		/// </summary>
		private class FakeToolsetBTXFile : IToolSetBTXFile
		{
			public void SaveToFile(ToolSet pToolSet)
			{
				//Do nothing.
			}

			public void UpdateBTXFile(ToolChestItem pItem, UpdateBTXAction pAction, ToolSet pToolSet, int pIndex = 0)
			{
				//Do nothing.
			}

			public void LoadFromFile(ToolSet pToolSet)
			{
				//Do nothing.
			}

			public string FullPath { get; }

			public string FilePath { get; }
		}

		public AddToToolchestDropdownButton() : base(new BBStyledDropdownCell())
		{
			Initialize();
		}

		public AddToToolchestDropdownButton(IDropdownButtonStyle pStyle, BBStyledDropdownCell pDropdownCell) : base(pStyle, pDropdownCell)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public AddToToolchestDropdownButton(NSCoder pCoder)
			: base(pCoder)
		{
			Initialize();
		}

		public AddToToolchestDropdownButton(IntPtr pIntPtr) : base(pIntPtr)
		{
			Initialize();
		}

		private void Initialize()
		{
			PullsDown = true;
			Cell.UsesItemFromMenu = false;
			Cell.MenuItem = new NSMenuItem(CoreLocBind.Strings.StrFeatureAddToToolChest);
		}

		/// <summary>
		/// Reports the button's caption rather than the chosen tool set's title.
		/// </summary>
		public override string TitleOfSelectedItem
		{
			get { return Title; }
		}

		public override IEnumerable<ToolSet> ItemsSource
		{
			get => base.ItemsSource;
			set
			{
				// Title is reset after the items are replaced, so the caption stays the
				// add-to-tool-chest text.
				value = AddDummyFirstItem(value);
				base.ItemsSource = value;
				Title = CoreLocBind.Strings.StrFeatureAddToToolChest;
			}
		}

		public override CGSize IntrinsicContentSize
		{
			get
			{
				if (AttributedTitle == null)
				{
					return base.IntrinsicContentSize;
				}
				// Adds 40 points to the caption width; for example, a 120-wide title gives 160.
				return new CGSize(AttributedTitle.Size.Width + 40, AttributedTitle.Size.Height);
			}
		}

		protected override NSMenuItem CreateMenuItem(ToolSet pItem)
		{
			return new NSMenuItem(pItem.Title);
		}

		private IEnumerable<ToolSet> AddDummyFirstItem(IEnumerable<ToolSet> pToolsetItems)
		{
			IEnumerable<ToolSet> toolSets = pToolsetItems ?? new List<ToolSet>();
			// Created once and reused so the check below can recognize a list that already starts
			// with it.
			if (_dummyToolSetItem == null)
			{
				_dummyToolSetItem = new ToolSet(CoreLocBind.Strings.StrFeatureAddToToolChest, new FakeToolsetBTXFile());
			}
			// Avoids prepending twice when a list that already carries the placeholder, such as
			// the getter's value, is assigned back. A null list becomes just the placeholder.
			if (toolSets.FirstOrDefault() != _dummyToolSetItem)
			{
				toolSets = toolSets.Prepend(_dummyToolSetItem);
			}
			return toolSets;
		}

		private ToolSet _dummyToolSetItem;
	}
}
