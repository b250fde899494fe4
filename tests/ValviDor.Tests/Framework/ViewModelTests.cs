/*
 * Checks the view model base on the Mac. A default dialog service finds the dialog registered for
 * a view model's type, or for a base type, and shows it in a styled key window. Closing that
 * window reports Cancel back to the caller. Property changes reach subscribers with the view model
 * as sender. The default service is shared static state, so it is cleared in a finally.
 */
using System;
using System.Collections.Generic;
using AppKit;
using ElriLio.UIControls;
using Mac.Common;
using Mirilix.Core.Utilities.GUI;
using PlatformCommon;
using ValviDor.ViewModel.Core.EventArgs;
using Xunit;
using CoreViewModel = global::ValviDor.ViewModel.Core.ViewModel;

namespace ValviDor.Tests.Framework
{
    public class ViewModelTests
    {
        class NoteViewModel : CoreViewModel { }

        class StickyNoteViewModel : NoteViewModel { }

        class OtherViewModel : CoreViewModel { }

        [Fact]
        public void DefaultDialogServiceShowsTheDialogRegisteredForTheViewModel()
        {
            // Needs a running AppKit application, since showing a dialog makes a real key window.
            var service = new MacDialogService();
            var content = new NSViewController();
            object built = null;
            // The factory records the view model it gets, so the test can check the shown dialog
            // was built for this instance.
            service.Register<NoteViewModel>(vm => { built = vm; return content; });
            // Every view model made after this line gets the service as its DialogService.
            CoreViewModel.SetDefaultDialogService(service);
            try
            {
                // A subclass is served by its base's registration.
                var note = new StickyNoteViewModel();
                // StickyNoteViewModel has no registration of its own; NoteViewModel's one is used.
                Assert.Same(service, note.DialogService);

                ClosedEventArgs closed = null;
                ((MacDialogService)note.DialogService).Show(note, e => closed = e);
                Assert.Same(note, built);
                var window = NSApplication.SharedApplication.KeyWindow;
                Assert.IsType<BBStyledWindow>(window);
                Assert.Same(content, window.WindowController.ContentViewController);

                // Closing the window without an OK is expected to end the dialog with Cancel.
                window.Close();
                Assert.Same(note, closed.ViewModel);
                Assert.Equal(BBDialogResult.Cancel, closed.Result);

                // Nothing is registered for this one, and a type is registered once only.
                Assert.Throws<NotImplementedException>(() => service.Show(new OtherViewModel(), null));
                // A second registration for NoteViewModel is refused with ArgumentException
                // instead of replacing the first.
                Assert.Throws<ArgumentException>(() => service.Register<NoteViewModel>(vm => content));
            }
            finally
            {
                // Cleared even on failure, so later view models do not pick up this test's
                // service.
                CoreViewModel.SetDefaultDialogService(null);
            }
        }

        [Fact]
        public void PropertyChangeReachesTheSubscriber()
        {
            var margins = new SummaryMarginsViewModel();
            var changed = new List<string>();
            margins.PropertyChanged += (s, e) => { Assert.Same(margins, s); changed.Add(e.PropertyName); };

            // Setting Left raises its change once.
            margins.Left = 36;
            // Reading preferences is expected to raise Left, Right, Top and Bottom in that order,
            // after the Left raised by the setter.
            margins.ReadPreferences();

            Assert.Equal(new[] { "Left", "Left", "Right", "Top", "Bottom" }, changed);
        }
    }
}
