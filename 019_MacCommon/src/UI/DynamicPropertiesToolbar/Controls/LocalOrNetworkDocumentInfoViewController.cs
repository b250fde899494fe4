/*
 * Shows a PDF document's file name, page count, type, created and modified times, author and size,
 * each with a localized caption. The controller loads its nib. When the view is about to appear,
 * it writes the captions and the fixed type text directly, binds the value labels one way to paths
 * on the component's source object, and gives the size label a byte-count formatter. Only the
 * bindings go into _bindings, which UnbindFromComponent disposes after the view disappears and
 * again on disposal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using AppKit;
using Mirilix.Core.Localization;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Foundation;
using ObjCRuntime;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls
{
	[Register("LocalOrNetworkDocumentInfoView")]
	public class LocalOrNetworkDocumentInfoView : NSView
	{
		public LocalOrNetworkDocumentInfoView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public LocalOrNetworkDocumentInfoView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
		}
	}

	[Register("LocalOrNetworkDocumentInfoViewController")]
	public class LocalOrNetworkDocumentInfoViewController : NSViewController
	{
		private List<Binding> _bindings;
		/// <summary>
		/// Supplies the property paths and source object that BindToComponent binds to.
		/// </summary>
		private readonly LocalOrNetworkPDFDocumentInfoComponent _component;

		public LocalOrNetworkDocumentInfoViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public LocalOrNetworkDocumentInfoViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public LocalOrNetworkDocumentInfoViewController(LocalOrNetworkPDFDocumentInfoComponent pComponent) : base("LocalOrNetworkDocumentInfoView", NSBundle.MainBundle)
		{
			// Initialize runs before the component is stored; it does not read _component, so the
			// order does not matter to it.
			Initialize();
			_component = pComponent;
		}

		void Initialize()
		{
			NSArray collection = new NSArray();
			// This controller is the owner, so loading the nib connects the [Outlet] labels used
			// by BindToComponent.
			NSBundle.MainBundle.LoadNibNamed("LocalOrNetworkDocumentInfoView", this, out collection);
			_bindings = new List<Binding>();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			UnbindFromComponent();
		}

		public new LocalOrNetworkDocumentInfoView View => (LocalOrNetworkDocumentInfoView)base.View;
		
		private void BindToComponent(LocalOrNetworkPDFDocumentInfoComponent pDocInfoComponent)
		{
			// Captions are the localized strings (static, so a binding would find no property to read).
			FileNameLabel.StringValue = Mirilix.Apple.Resources.Resources.StrFileNameColon;
			PageCountLabel.StringValue = Mirilix.Apple.Resources.Resources.StrPageCountColon;
			FileTypeLabel.StringValue = CoreLocBind.Strings.StrFileTypeColon;
			CreatedLabel.StringValue = CoreLocBind.Strings.StrCreatedColon;
			ModifiedLabel.StringValue = CoreLocBind.Strings.StrModifiedColon;
			AuthorLabel.StringValue = CoreLocBind.Strings.StrAuthorColon;
			SizeLabel.StringValue = CoreLocBind.Strings.StrSizeColon;

			// Fixed text is not tracked in _bindings, so unbinding leaves it and the captions in
			// place.
			FileTypeValue.StringValue = "PDF";
			_bindings.Add(FileNameValue.SetOneWayBinding("StringValue", pDocInfoComponent.FileNamePath, pDocInfoComponent.SourceObject));
			// Page count binds to the numeric IntValue rather than to a string.
			_bindings.Add(PageCountValue.SetOneWayBinding("IntValue", pDocInfoComponent.PageCountPath, pDocInfoComponent.SourceObject));
			// The "g" pattern formats both dates as the current culture's short date followed by
			// short time.
			_bindings.Add(CreatedValue.SetOneWayBinding("StringValue", pDocInfoComponent.CreatedPath, pDocInfoComponent.SourceObject, new DateTimeOffsetConverter(string.Empty, "g", DateTimeFormatInfo.CurrentInfo)));
			_bindings.Add(ModifiedValue.SetOneWayBinding("StringValue", pDocInfoComponent.LastModifiedPath, pDocInfoComponent.SourceObject, new DateTimeOffsetConverter(string.Empty, "g", DateTimeFormatInfo.CurrentInfo)));
			_bindings.Add(AuthorValue.SetOneWayBinding("StringValue", pDocInfoComponent.AuthorPath, pDocInfoComponent.SourceObject));
			// Size binds to DoubleValue as a byte count; the formatter assigned below turns it
			// into display text.
			_bindings.Add(SizeValue.SetOneWayBinding("DoubleValue", pDocInfoComponent.SizePath, pDocInfoComponent.SourceObject));

			var countFormatter = new NSByteCountFormatter();
			// File style formats the number as a file size; with the actual count, unit and
			// zero-padded fractions included, a value can read like "2.0 MB (2,000,000 bytes)".
			countFormatter.CountStyle = NSByteCountFormatterCountStyle.File;
			countFormatter.IncludesActualByteCount = true;
			countFormatter.IncludesUnit = true;
			countFormatter.ZeroPadsFractionDigits = true;
			SizeValue.Formatter = countFormatter;
		}

		public override void ViewWillAppear()
		{
			// Bindings and the formatter are recreated on each appearance, and the new formatter
			// replaces the previous one.
			BindToComponent(_component);
			base.ViewWillAppear();
		}

		public override void ViewDidDisappear()
		{
			UnbindFromComponent();
			base.ViewDidDisappear();
		}

		void UnbindFromComponent() 
		{
			// Disposing then clearing means a second call, as from Dispose after ViewDidDisappear,
			// finds nothing left to release.
			_bindings.ForEach(x => x.Dispose());
			_bindings.Clear();
		}

		[Outlet]
		private BBStyledTextLabel AuthorLabel { get; set; }

		[Outlet]
		private BBStyledTextLabel AuthorValue { get; set; }

		[Outlet]
		private BBStyledTextLabel CreatedLabel { get; set; }

		[Outlet]
		private BBStyledTextLabel CreatedValue { get; set; }

		[Outlet]
		private BBStyledTextLabel FileNameLabel { get; set; }

		[Outlet]
		private BBStyledTextLabel FileNameValue { get; set; }

		[Outlet]
		private BBStyledTextLabel PageCountLabel { get; set; }

		[Outlet]
		private BBStyledTextLabel PageCountValue { get; set; }

		[Outlet]
		private BBStyledTextLabel FileTypeLabel { get; set; }

		[Outlet]
		private BBStyledTextLabel FileTypeValue { get; set; }

		[Outlet]
		private BBStyledTextLabel ModifiedLabel { get; set; }

		[Outlet]
		private BBStyledTextLabel ModifiedValue { get; set; }

		[Outlet]
		private BBStyledTextLabel SizeLabel { get; set; }

		[Outlet]
		private BBStyledTextLabel SizeValue { get; set; }

		/// <summary>
		/// Disposes and nulls each connected outlet; the null checks skip any that were never set.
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

			if (CreatedLabel != null)
			{
				CreatedLabel.Dispose();
				CreatedLabel = null;
			}

			if (CreatedValue != null)
			{
				CreatedValue.Dispose();
				CreatedValue = null;
			}

			if (FileNameLabel != null)
			{
				FileNameLabel.Dispose();
				FileNameLabel = null;
			}

			if (FileNameValue != null)
			{
				FileNameValue.Dispose();
				FileNameValue = null;
			}

			if (PageCountLabel != null)
			{
				PageCountLabel.Dispose();
				PageCountLabel = null;
			}

			if (PageCountValue != null)
			{
				PageCountValue.Dispose();
				PageCountValue = null;
			}

			if (FileTypeLabel != null)
			{
				FileTypeLabel.Dispose();
				FileTypeLabel = null;
			}

			if (FileTypeValue != null)
			{
				FileTypeValue.Dispose();
				FileTypeValue = null;
			}

			if (ModifiedLabel != null)
			{
				ModifiedLabel.Dispose();
				ModifiedLabel = null;
			}

			if (ModifiedValue != null)
			{
				ModifiedValue.Dispose();
				ModifiedValue = null;
			}

			if (SizeLabel != null)
			{
				SizeLabel.Dispose();
				SizeLabel = null;
			}

			if (SizeValue != null)
			{
				SizeValue.Dispose();
				SizeValue = null;
			}
		}
	}
}
