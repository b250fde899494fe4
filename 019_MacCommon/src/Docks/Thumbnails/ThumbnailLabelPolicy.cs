/*
 * Builds the toolbar control that lets the user show or hide labels on page thumbnails. The
 * abstract policy holds a refresh callback and two visibility events, and forwards Enabled to
 * whatever control a subclass returns from ExposeTopControl. ShowPageLabelOnly offers one toggle
 * button for the page label. ShowPageLabelAndScale offers a drop-down with menu items for the page
 * label and the page scale. A click flips the control's Toggled state, raises the matching event
 * with the new value and then calls the refresh callback, so listeners have updated their state
 * before the display is redrawn.
 */
using System;
using System.Collections.Generic;
using Mirilix;
using Mirilix.Core.Application;
using Mirilix.MacCommon.Properties;
using Mirilix.Marshal;
using Mirilix.PDF.Graphics.Collections;
using CoreGraphics;
using Mac.Common.Application;
using Mac.Common.ToolStrip;
using PlatformCommon;
using Mirilix.Core.Application.Thumbnails;
using Mirilix.Framework.Menu;

namespace Mac.Common.Docks.Thumbnails
{
    internal abstract class ThumbnailLabelPolicy
    {
        /// <summary>
        /// Called after every toggle, once the visibility event has been raised.
        /// </summary>
        protected Action _refreshDisplay;

        public ThumbnailLabelPolicy(Action pRefreshDisplay)
        {
            _refreshDisplay = pRefreshDisplay;
        }

        /// <summary>
        /// Hook for a policy to push forced label settings to listeners through the events; the
        /// base does nothing.
        /// </summary>
        public virtual void InitializeOverrideDefaults()
        {
        }

        public abstract IToolStripItem ExposeTopControl();

        public virtual event Action<bool> PageLabelVisibilitySet;

        public virtual event Action<bool> PageScaleVisibilitySet;

        /// <summary>
        /// Both accessors go through ExposeTopControl, so each read or write also flags the control
        /// for redisplay.
        /// </summary>
        public virtual bool Enabled
        {
            get
            {
                return ExposeTopControl().Enabled;
            }

            set
            {
                ExposeTopControl().Enabled = value;
            }
        }

        /// <summary>
        /// The null check lets a toggle work even when nobody has subscribed yet.
        /// </summary>
        protected virtual void OnPageLabelVisibilitySet(bool value)
        {
            if (PageLabelVisibilitySet != null)
            {
                PageLabelVisibilitySet(value);
            }
        }

        protected virtual void OnPageScaleVisibilitySet(bool value)
        {
            if (PageScaleVisibilitySet != null)
            {
                PageScaleVisibilitySet(value);
            }
        }
    }

    internal class ShowPageLabelOnly : ThumbnailLabelPolicy
    {
        private ToolStripButton _showPageLabelButton;

        /// <summary>
        /// initialState must contain ThumbnailLabel.ShowPageNumber, or the Dictionary indexer
        /// throws KeyNotFoundException during construction.
        /// </summary>
        public ShowPageLabelOnly(Action pRefreshDisplay, bool enabled, Dictionary<ThumbnailLabel, bool> initialState) : base(pRefreshDisplay)
        {
            _refreshDisplay = pRefreshDisplay;
            _showPageLabelButton = new ToolStripButton(new ThemedIcon(
                ResourcesMac.ShowPageLabelDark, ResourcesMac.ShowPageLabelLight),
                Mirilix.Apple.Resources.Resources.StrShowPageLabel,
                new CGRect(0, 0, 32, 32),
                delegate
                {
                    // The delegate refers to the field, which has been assigned by the time any
                    // click arrives. Flipping Toggled first means the event carries the new state:
                    // a button that was on reports false.
                    _showPageLabelButton.Toggled = !_showPageLabelButton.Toggled;
                    OnPageLabelVisibilitySet(_showPageLabelButton.Toggled);
                    _refreshDisplay();
                });
            
            _showPageLabelButton.Enabled = enabled;
            // The initial state is applied quietly. No event is raised here, so listeners must
            // already share this starting value.
            _showPageLabelButton.Toggled = initialState[ThumbnailLabel.ShowPageNumber];
        }

        /// <summary>
        /// This policy has no scale control, so listeners are told that the scale is hidden rather
        /// than keeping an earlier setting.
        /// </summary>
        public override void InitializeOverrideDefaults()
        {
            OnPageScaleVisibilitySet(false);
        }

        public override IToolStripItem ExposeTopControl()
        {
			// Every request for the control also asks it to redraw, so a changed Toggled or
			// Enabled state shows up.
			_showPageLabelButton.NeedsDisplay = true;
            return _showPageLabelButton;
        }
    }

    internal class ShowPageLabelAndScale : ThumbnailLabelPolicy
    {
        private ToolStripButtonDropDown _toolStripDropDownButtonShowLabel;
        private IMenuItem _toolStripButtonShowPageLabel;
        private IMenuItem _toolStripButtonShowPageScale;

        /// <summary>
        /// initialState must contain both ShowPageNumber and ShowPageScale, or the indexer throws.
        /// The two menu items are built first so they can be added to the drop-down at the end.
        /// </summary>
        public ShowPageLabelAndScale(Action pRefreshDisplay, bool enabled, Dictionary<ThumbnailLabel, bool> initialState) : base(pRefreshDisplay)
        {
            _toolStripButtonShowPageLabel = new NativeMenuItem(Mirilix.Core.Localization.Properties.Resources.StrPageLabel,
                delegate
                {
                    _toolStripButtonShowPageLabel.Toggled = !_toolStripButtonShowPageLabel.Toggled;
                    OnPageLabelVisibilitySet(_toolStripButtonShowPageLabel.Toggled);
                    _refreshDisplay();
                }, null);

            // Both the activation delegate passed here and the OnClick handler added below flip
            // Toggled, raise the event and refresh.
            _toolStripButtonShowPageScale = new NativeMenuItem("Page Scale",
                delegate
                {
                    _toolStripButtonShowPageScale.Toggled = !_toolStripButtonShowPageScale.Toggled;
                    OnPageScaleVisibilitySet(_toolStripButtonShowPageScale.Toggled);
                    _refreshDisplay();
                }, null);

            // As with the single button, the initial states are set without raising the visibility
            // events.
            _toolStripButtonShowPageLabel.Toggled = initialState[ThumbnailLabel.ShowPageNumber];
            _toolStripButtonShowPageScale.Toggled = initialState[ThumbnailLabel.ShowPageScale];

            _toolStripButtonShowPageLabel.OnClick += delegate
            {
                _toolStripButtonShowPageLabel.Toggled = !_toolStripButtonShowPageLabel.Toggled;
                OnPageLabelVisibilitySet(_toolStripButtonShowPageLabel.Toggled);
                _refreshDisplay();
            };

            _toolStripButtonShowPageScale.OnClick += delegate
            {
                _toolStripButtonShowPageScale.Toggled = !_toolStripButtonShowPageScale.Toggled;
                OnPageScaleVisibilitySet(_toolStripButtonShowPageScale.Toggled);
                _refreshDisplay();
            };

            // The drop-down itself has no action (null). All behaviour comes from its two menu
            // items.
            _toolStripDropDownButtonShowLabel = new ToolStripButtonDropDown(
                new ThemedIcon(ResourcesMac.ShowPageLabelDark, ResourcesMac.ShowPageLabelLight),
                Mirilix.Core.Localization.Properties.Resources.StrLabels,
                new CGRect(0, 0, 32, 32),
                null);

            _toolStripDropDownButtonShowLabel.AddMenuItem(_toolStripButtonShowPageLabel);
            _toolStripDropDownButtonShowLabel.AddMenuItem(_toolStripButtonShowPageScale);
        }

        public override IToolStripItem ExposeTopControl()
        {
			_toolStripDropDownButtonShowLabel.NeedsDisplay = true;
            return _toolStripDropDownButtonShowLabel;
        }

        /// <summary>
        /// Only the setter is overridden, so reads still use the base getter and report the
        /// drop-down's own Enabled state.
        /// </summary>
        public override bool Enabled
        {
			set
			{
                // The chained assignment enables or disables both menu items to match, then hands
                // the same value to the base, which applies it to the drop-down.
                bool enableState = _toolStripButtonShowPageLabel.Enabled = _toolStripButtonShowPageScale.Enabled =  value;
				base.Enabled = enableState;
			}
        }
    }
}
