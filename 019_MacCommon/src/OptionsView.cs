using System;
using System.Collections.Generic;
using AppKit;
using System.Text;
using Foundation;
using CoreGraphics;
using Mirilix.Common;

namespace Mac.Common
{
    /***OptionsView***
	 * A view that gets taller based on how many
	 * checkmark label view options are added.
	 * Created for use in options for the dark control factory.
	 * Meant to be derived by views with more specific constructors.
	 * AddOption and AddOptions are protected so that only
	 * derived views add options.
	 * */
	public class OptionsView : NSView
    {
        #region Public Constants

		public const int DEFAULT_HEIGHT = 15;
		public const int DEFAULT_WIDTH = 100;
		public const int DEFAULT_SPACING = 5;

		#endregion

        #region Protected Variables

		protected List<NSView> m_oViews = new List<NSView>();

		#endregion

		#region Constructors

		public OptionsView()
		{
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Only queues the option. It is not added as a subview or laid out until AddOptions runs.
		/// </summary>
		protected CheckmarkLabelView AddOption(string pTitle, bool pState, EventHandler pHandler)
		{
			CheckmarkLabelView newOption = new CheckmarkLabelView(pTitle, pState, pHandler, new DarkControlFactory());

            newOption.TextColor = NSColor.White;
            newOption.TranslatesAutoresizingMaskIntoConstraints = false;

			m_oViews.Add(newOption);
            return newOption;
		}

		/// <summary>
		/// Stacks every queued option vertically, each at a fixed height, with spacing after each
		/// one including the last. Meant to be called once, after all AddOption calls.
		/// </summary>
		protected void AddOptions(int leftSpacing, int width = DEFAULT_WIDTH, int height = DEFAULT_HEIGHT, int spacing = DEFAULT_SPACING)
		{
			//add the constraints
			int iCount = 0;
			NSString[] arrKeys = new NSString[m_oViews.Count];
			StringBuilder horizontalVisualConstraints = new StringBuilder();

			//top constraints
			horizontalVisualConstraints.Append("V:|");

			foreach (NSView view in m_oViews)
			{
				//add subview
				AddSubview(view);

				//create key
				string sName = "view" + iCount.ToString();

				arrKeys[iCount] = new NSString(sName);

				iCount++;

				// For two options with defaults this builds
				// "V:|[view0(==15)]-5-[view1(==15)]-5-|".
				horizontalVisualConstraints.Append("[" + sName + "(==" + height.ToString() + ")]-" + spacing.ToString() + "-");

				//if there is more than 0 left spacing necessary, add a constraint for it with this view
				if (leftSpacing > 0)
				{
					NSLayoutConstraint leftConstraint = NSLayoutConstraint.Create(view, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1, leftSpacing);
					AddConstraint(leftConstraint);
				}
			}

			horizontalVisualConstraints.Append("|");

			NSView[] arrViews = m_oViews.ToArray();

			NSMutableDictionary views = NSMutableDictionary.FromObjectsAndKeys(arrViews, arrKeys);

			NSLayoutConstraint[] hConstraints = NSLayoutConstraint.FromVisualFormat(horizontalVisualConstraints.ToString(), 0, null, views);
			AddConstraints(hConstraints);

			//set frame so that the parent can retrieve it
			Frame = new CGRect(0, 0, width, (m_oViews.Count * height) + (m_oViews.Count * spacing));
		}

		#endregion
    }
}
