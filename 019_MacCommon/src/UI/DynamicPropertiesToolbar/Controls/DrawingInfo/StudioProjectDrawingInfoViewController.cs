/*
 * Shows a drawing's issue date, last-modified date and author in a nib-loaded macOS view, each
 * beside a localized caption. The controller loads its nib in Initialize. Each time the view is
 * about to appear, it creates one-way bindings from the toolbar component's property paths, and it
 * disposes them all once the view has disappeared. The _bindings list is the only state shared
 * between the bind and unbind steps, so every binding made must go into it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using AppKit;
using Mirilix.Core.Localization;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Foundation;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.DrawingInfo
{
	/// <summary>
	/// Native view class registered under this name so the nib can create it; both constructors run
	/// an empty Initialize.
	/// </summary>
	[Register("StudioProjectDrawingInfoView")]
	public class StudioProjectDrawingInfoView : NSView
	{
		public StudioProjectDrawingInfoView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public StudioProjectDrawingInfoView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
		}
	}

	[Register("StudioProjectDrawingInfoViewController")]
	public class StudioProjectDrawingInfoViewController : NSViewController
	{
		/// <summary>
		/// Holds every binding made in BindToComponent so UnbindFromComponent and Dispose can
		/// release them; it is created in Initialize, which every constructor calls.
		/// </summary>
		private List<Binding> _bindings;
		private readonly StudioProjectDrawingInfoDynamicPropertiesToolbarComponent _studioDrawingComponent;

		public StudioProjectDrawingInfoViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public StudioProjectDrawingInfoViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public StudioProjectDrawingInfoViewController() : base("StudioProjectDrawingInfoView", NSBundle.MainBundle)
		{
			Initialize();
		}

		/// <summary>
		/// Only this constructor stores a component, whose paths and source object are read when
		/// the view appears.
		/// </summary>
		public StudioProjectDrawingInfoViewController(StudioProjectDrawingInfoDynamicPropertiesToolbarComponent pStudioDrawingComponent) : base("StudioProjectDocumentInfoView", NSBundle.MainBundle)
		{
			_studioDrawingComponent = pStudioDrawingComponent;
			Initialize();
		}

		void Initialize()
		{
			NSArray collection = new NSArray();
			// Loading with this controller as owner connects the [Outlet] label properties
			// declared below.
			NSBundle.MainBundle.LoadNibNamed("StudioProjectDrawingInfoView", this, out collection);
			_bindings = new List<Binding>();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// Releases bindings that are still held, such as when the view appeared but did not
			// disappear before disposal.
			UnbindFromComponent();
		}

		public new StudioProjectDrawingInfoView View => (StudioProjectDrawingInfoView)base.View;

		public override void ViewWillAppear()
		{
			// Bindings are rebuilt on every appearance, so the values shown come from the
			// component's current source object.
			BindToComponent(_studioDrawingComponent);
			base.ViewWillAppear();
		}

		public override void ViewDidDisappear()
		{
			UnbindFromComponent();
			base.ViewDidDisappear();
		}

		private void BindToComponent(StudioProjectDrawingInfoDynamicPropertiesToolbarComponent pDocInfoComponent)
		{
			// Each caption binds by property name to a new localized Strings object rather than to
			// the component.
			_bindings.Add(DateIssuedLabel.SetOneWayBinding("StringValue", nameof(CoreLocBind.Strings.StrDateIssuedColon), new CoreLocBind.Strings()));
			_bindings.Add(DateModifiedLabel.SetOneWayBinding("StringValue", nameof(CoreLocBind.Strings.StrModifiedColon), new CoreLocBind.Strings()));
			_bindings.Add(AuthorLabel.SetOneWayBinding("StringValue", nameof(CoreLocBind.Strings.StrAuthorColon), new CoreLocBind.Strings()));

			// The "d" pattern shows the current culture's short date, while "g" on the next line
			// adds the short time.
			_bindings.Add(DateIssuedValue.SetOneWayBinding("StringValue", pDocInfoComponent.IssuedPath, pDocInfoComponent.SourceObject, new DateTimeOffsetConverter(string.Empty, "d", DateTimeFormatInfo.CurrentInfo)));
			_bindings.Add(DateModifiedValue.SetOneWayBinding("StringValue", pDocInfoComponent.ModifiedPath, pDocInfoComponent.SourceObject, new DateTimeOffsetConverter(string.Empty, "g", DateTimeFormatInfo.CurrentInfo)));
			_bindings.Add(AuthorValue.SetOneWayBinding("StringValue", pDocInfoComponent.CreatedByPath, pDocInfoComponent.SourceObject));
		}

		void UnbindFromComponent()
		{
			// Clearing after disposal keeps a later appearance or Dispose from disposing the same
			// bindings twice.
			_bindings.ForEach(x => x.Dispose());
			_bindings.Clear();
		}

		[Outlet]
		private BBStyledTextLabel AuthorLabel { get; set; }

		[Outlet]
		private BBStyledTextLabel AuthorValue { get; set; }

		[Outlet]
		private BBStyledTextLabel DateIssuedLabel { get; set; }

		[Outlet]
		private BBStyledTextLabel DateIssuedValue { get; set; }

		[Outlet]
		private BBStyledTextLabel DateModifiedLabel { get; set; }

		[Outlet]
		private BBStyledTextLabel DateModifiedValue { get; set; }

		/// <summary>
		/// Disposes and nulls each outlet the nib connected; the null checks skip any that were
		/// never set.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (AuthorLabel != null)
			{
				AuthorLabel.Dispose();
				AuthorLabel = null;
			}

			if (AuthorValue != null)
			{
				AuthorValue.Dispose();
				AuthorValue = null;
			}

			if (DateIssuedLabel != null)
			{
				DateIssuedLabel.Dispose();
				DateIssuedLabel = null;
			}

			if (DateIssuedValue != null)
			{
				DateIssuedValue.Dispose();
				DateIssuedValue = null;
			}

			if (DateModifiedLabel != null)
			{
				DateModifiedLabel.Dispose();
				DateModifiedLabel = null;
			}

			if (DateModifiedValue != null)
			{
				DateModifiedValue.Dispose();
				DateModifiedValue = null;
			}
		}
	}
}
