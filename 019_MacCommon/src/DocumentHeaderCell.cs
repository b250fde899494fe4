/*
 * Builds the header of the documents list: a title plus an upload button and a sort drop-down with
 * alphabetical and date entries. Both buttons are created lazily and reused, and they only write
 * to the view model. The header then reacts to the view model, hiding the upload button when its
 * command cannot execute and swapping the sort icon and tooltip when DocumentSortType changes.
 * Subscriptions are made in the constructor and removed in Dispose.
 */
using System;
using System.Drawing;
using Foundation;
using CoreGraphics;
using AppKit;
using System.ComponentModel;
using Mirilix.Core.Application.ViewModels.Studio;
using Mac.Common.ToolStrip;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Util;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mirilix.MacCommon.Properties;
using System.Collections.Generic;

namespace Mac.Common
{
	public class DocumentHeaderCell : AHeaderCellWithButtons
	{
		public DocumentHeaderCell(StudioSessionViewModel pViewModel) : base(" " + Mirilix.Apple.Resources.Resources.StrDocuments)
		{
		    ViewModel = pViewModel;
            // The update is posted to the main thread, so this first one runs after the
            // constructor returns and reads the button only then.
            UpdateUploadButton();
            ViewModel.PropertyChanged += HandlePropertyChanged;
            ViewModel.UploadSessionDocumentsCommand.CanExecuteChanged += HandleCanExecuteChanged;
		}

		public ToolStripButtonDropDown SortButton { get; private set; }

		public ToolStripButton UploadDocumentButton { get; private set; }

		public StudioSessionViewModel ViewModel { get; private set; }

		protected override List<NSView> GetButtons()
		{
            var controls = new List<NSView>();
            // Upload comes first and sort second in the returned order.
            controls.Add(CreateUploadButton());
            controls.Add(CreateSortButton());
			return controls;
		}

		public NSView CreateUploadButton()
		{
            // Later calls return the existing button, so the instance set up here is the only one
            // and stays reachable for UpdateUploadButton.
            if (UploadDocumentButton == null)
			{
                UploadDocumentButton = new ToolStripButton(ResourcesMac.PlusIcon, Mirilix.Apple.Resources.Resources.StrAddFile, (CGRect)new RectangleF(0, 0, 20, 20), AddFile);
				UploadDocumentButton.TranslatesAutoresizingMaskIntoConstraints = false;
                UploadDocumentButton.DisableClickPassthrough = true;
			}

			return UploadDocumentButton;
		}

		private NSView CreateSortButton()
		{
            if (SortButton == null)
			{
                SortButton = new ToolStripButtonDropDown(ResourcesMac.AlphabeticSortIcon, Mirilix.Apple.Resources.Resources.StrAlphabetically);
                SortButton.DisableClickPassthrough = true;
                SortButton.ImageFrame = (CGRect)new RectangleF(0, 0, 20, 20);
                // Each menu item only sets DocumentSortType; the icon change comes back through
                // HandlePropertyChanged and UpdateSortButton.
                SortButton.AddMenuItem(Redline.Factory.GetMenuItem(Mirilix.Apple.Resources.Resources.StrAlphabetically, ResourcesMac.AlphabeticSortIcon, null, AlphabeticSort));
                SortButton.AddMenuItem(Redline.Factory.GetMenuItem(Mirilix.Apple.Resources.Resources.StrByDate, ResourcesMac.DateSortIcon, null, DateSort));
				SortButton.TranslatesAutoresizingMaskIntoConstraints = false;
                SortButton.DrawArrow = false;
			}
			return SortButton;
		}

        private void HandlePropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			// Only DocumentSortType is acted on; other properties are ignored.
			switch ( e.PropertyName ) {
				case "DocumentSortType":
					UpdateSortButton();
					break;
				default:
					break;
			}
		}

        private void HandleCanExecuteChanged( object sender, EventArgs e )
        {
            UpdateUploadButton();
        }

		private void UpdateUploadButton()
		{
            BeginInvokeOnMainThread(() => {
                // The button is hidden, not disabled, whenever the upload command reports it
                // cannot execute.
                UploadDocumentButton.Hidden = !ViewModel.UploadSessionDocumentsCommand.CanExecute( null );
            });
		}

		private void UpdateSortButton()
		{
            BeginInvokeOnMainThread(() =>
			{
                // An unlisted sort type leaves the icon and tooltip unchanged; the button is
                // redrawn either way.
                switch (ViewModel.DocumentSortType)
				{
					case StudioSortType.Alphabetical :
                        SortButton.ImagePath = ResourcesMac.AlphabeticSortIcon;
                        SortButton.ToolTip = Mirilix.Apple.Resources.Resources.StrAlphabetically;
						break;
					case StudioSortType.Time :
                        SortButton.ImagePath = ResourcesMac.DateSortIcon;
                        SortButton.ToolTip = Mirilix.Apple.Resources.Resources.StrByDate;
						break;
					default :
						break;
				}
                SortButton.NeedsDisplay = true;
			});
		}

        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );
            ViewModel.PropertyChanged -= HandlePropertyChanged;
            ViewModel.UploadSessionDocumentsCommand.CanExecuteChanged -= HandleCanExecuteChanged;
        }

		public void AlphabeticSort( Object sender, EventArgs e )
		{
			ViewModel.DocumentSortType = StudioSortType.Alphabetical;
		}

		public void DateSort( Object sender, EventArgs e )
		{
			ViewModel.DocumentSortType = StudioSortType.Time;
		}

		public void AddFile( Object sender, EventArgs e )
		{
		    // Executes with null, matching the null used in the CanExecute check.
		    ViewModel.UploadSessionDocumentsCommand.Execute( null );
		}
	}
}
