/*
 * Hosts the two-tab column management dialog. The IViewModel constructor keeps a
 * ManageColumnsViewModel. ViewDidLoad then replaces the nib's tabs with a display-order tab and a
 * custom-columns tab, built from that model's first two child view models, and binds OK and Cancel
 * to its commands. ViewDidAppear titles the window and hides its minimize and zoom buttons. The
 * view model must come through the IViewModel constructor before the view loads: the other
 * constructors leave it null, and ViewDidLoad dereferences it.
 */
using AppKit;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.MarkupColumns;
using Foundation;
using Xamarin.Forms.Mac;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mac.Common.UI.Common.Dialogs.MarkupColumns
{
	[Register("ManageColumnsViewController")]
	public class ManageColumnsViewController : NSViewController
	{
        /// <summary>
        /// Set only by the IViewModel constructor; the as-cast leaves it null when the argument is
        /// some other view model type.
        /// </summary>
        private ManageColumnsViewModel _vm;

		#region Constructors

		// Called when created from unmanaged code
		public ManageColumnsViewController (IntPtr handle) : base (handle)
		{
            Initialize ();
		}
		[Export("initWithCoder:")]
		public ManageColumnsViewController(NSCoder coder) : base(coder)
		{
            Initialize ();
		}
		public ManageColumnsViewController() : base("ManageColumnsView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

        public ManageColumnsViewController(IViewModel pViewModel)
            : base("ManageColumnsView", NSBundle.MainBundle)
        {
            _vm = pViewModel as ManageColumnsViewModel;
            Initialize();
        }

        #endregion

        #region Member Properties

        //strongly typed view accessor
        public new ManageColumnsView View
		{
			get
			{
				// Throws an invalid cast if the nib's root view is not a ManageColumnsView.
				return (ManageColumnsView)base.View;
			}
		}

        #endregion

        #region Outlets

        [Outlet]
        BBStyledButton CancelButton { get; set; }

        [Outlet]
        BBStyledButton OkButton { get; set; }

        [Outlet]
        NSTabView TabView { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (TabView != null)
            {
                TabView.Dispose();
                TabView = null;
            }

            if (CancelButton != null)
            {
                CancelButton.Dispose();
                CancelButton = null;
            }

            if (OkButton != null)
            {
                OkButton.Dispose();
                OkButton = null;
            }
        }

        #endregion

        #region NSViewController methods

        public override void ViewDidAppear()
        {
            View.Window.Title = Resources.StrManageColumns1;
            // XOR flips the miniaturize and resize bits, so a mask that has both ends up with
            // neither, while a mask lacking them would gain them.
            View.Window.StyleMask = View.Window.StyleMask ^ (NSWindowStyle.Miniaturizable | NSWindowStyle.Resizable);
            // Lets this dialog be shown on the same space as a full-screen window.
            View.Window.CollectionBehavior = View.Window.CollectionBehavior | NSWindowCollectionBehavior.FullScreenAuxiliary;
            View.Window.StandardWindowButton(NSWindowButton.MiniaturizeButton).Hidden = true;
            View.Window.StandardWindowButton(NSWindowButton.ZoomButton).Hidden = true;
            base.ViewDidAppear();
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // Remove all created tabs, we need a custom capable NSTabView, so we can't define them in xib
            foreach (NSTabViewItem tabItem in TabView.Items)
            {
                TabView.Remove(tabItem);
            }

            var tabItemOne = new NSTabViewItem();
            // Index 0 feeds the display-order tab and index 1 the custom-columns tab, so
            // ChildViewModels must hold at least two entries in that order.
            tabItemOne.ViewController = new ManageDisplayOrderViewController(_vm.ChildViewModels[0]);
            tabItemOne.Label = Resources.StrDisplayOrder;
            TabView.Add(tabItemOne);

            var tabItemTwo = new NSTabViewItem();
            tabItemTwo.ViewController = new ManageCustomColumnsViewController(_vm.ChildViewModels[1]);
            tabItemTwo.Label = Resources.StrCustomColumns;
            TabView.Add(tabItemTwo);

            OkButton.Title = Resources.StrOK1;
            OkButton.BindToCommand<ManageColumnsViewModel>(_vm, source => source.OkCommand);

            CancelButton.Title = Resources.StrCancel;
            CancelButton.BindToCommand<ManageColumnsViewModel>(_vm, source => source.CancelCommand);
        }

        #endregion
    }
}
