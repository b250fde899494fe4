/*
 * Base for user features, holding a key, icon path, display text and toolbar button type, all set
 * in the constructor, which also enables the feature and clears its selection. Setting Enabled
 * stores the flag and then calls SetEnabled, an empty hook that subclasses override to react.
 * Execute forwards to the protected Handler only when one is set. The menu-item builders return
 * null here; the two parameterless ones pass DisplayString and no parameter to the three-argument
 * overload and differ only in whether invisible items are allowed.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Menu;

namespace Mirilix.PDF.Framework.User
{
    public abstract class AFeature : IFeature
    {
        #region Fields

        protected bool m_bEnabled;

        #endregion

        #region Constructor

        public AFeature(string pKey, string pImagePath, string pDisplayString, FeatureToolbarType pType)
        {
            Key = pKey;
            ImagePath = pImagePath;
            DisplayString = pDisplayString;
            ButtonType = pType;
            Enabled = true;
            Selected = false;
        }

        #endregion

        #region IFeature

        public string ImagePath { get; set; }

        public virtual string DisplayString { get; set; }

        public string Key { get; set; }

        public virtual bool Enabled
        {
            get { return m_bEnabled; }
            set
            {
                m_bEnabled = value;
                // The hook runs after the field is stored, so an override that reads Enabled sees
                // the new value; the constructor's call reaches overrides before a subclass
                // constructor body has run.
                SetEnabled(value);
            }
        }

        public bool Locked { get; set; }

        #endregion

        #region Properties

        protected EventHandler Handler { get; set; }

        #endregion

        #region Methods

        public virtual void Execute(object sender, EventArgs e)
        {
            if (Handler != null)
            {
                Handler(sender, e);
            }
        }

        #endregion

        public virtual void SetEnabled(bool pEnabled)
        {
            // NOOP
        }


        public virtual IMenuItem BuildMenuItemAllowInvisible()
        {
            return BuildMenuItem(DisplayString, null, true);
        }

        public virtual IMenuItem BuildMenuItem()
        {
            return BuildMenuItem(DisplayString, null, false);
        }

        public virtual IMenuItem BuildMenuItem(object pParameter)
        {
            return null;
        }

        public virtual IMenuItem BuildMenuItem(string pDisplayString, object pParameter, bool pAllowInvisible)
        {
            return null;
        }

        public FeatureToolbarType ButtonType { get; set; }

        public virtual bool Selected { get; set; }

        public virtual bool Visible { get; set; }

        public virtual BBColor SelectedColor
        {
            get { return BBColor.BB_BLUE10; }
        }

    }
}
