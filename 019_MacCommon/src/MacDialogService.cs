/*
 * Shows macOS windows, panels and alerts for view models behind IDialogService. Callers register a
 * view-controller factory per view-model type. ShowModal and Show find that factory by walking the
 * view model's class chain, wrap the controller in a styled window controller, and for an
 * IWindowViewModel wire window events to it through Bind. File, folder and alert dialogs are built
 * directly on NSSavePanel, NSOpenPanel and NSAlert. All methods but Show queue their work on the
 * main thread and report through a completion callback; each Async variant turns that callback
 * into a task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using AppKit;
using Mirilix.Core.Utilities.GUI;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.EventArgs;
using ValviDor.ViewModel.Core.Interfaces;
using Foundation;
using Xamarin.Forms.Mac;

namespace Mac.Common
{
    public class MacDialogService : IDialogService
    {
        /// <summary>
        /// Maps a view-model type to the factory that builds its view controller. Register adds
        /// entries, and CreateViewController reads them, also under a view model's base classes.
        /// </summary>
        private readonly Dictionary<Type, Func<IViewModel, NSViewController>> _dictionary = new Dictionary<Type, Func<IViewModel, NSViewController>>();

        #region Instancing methods
        public MacDialogService()
        {
        }
        #endregion

        #region IDialogService implementation
        /// <summary>
        /// Dictionary.Add throws ArgumentException when the type is already registered, so each
        /// type holds at most one factory. The generic constraint already guarantees IViewModel, so
        /// only the factory is checked here.
        /// </summary>
        public void Register<TViewModel>(Func<IViewModel, NSViewController> factory) where TViewModel : IViewModel
        {
            if (factory == null)
            {
                throw new ArgumentNullException(nameof(factory));
            }

            _dictionary.Add(typeof(TViewModel), factory);
        }
        /// <summary>
        /// Checks at run time the IViewModel constraint that the generic overload gets from the
        /// compiler. For example, passing typeof(string) throws ArgumentException before anything
        /// is stored.
        /// </summary>
        public void Register(Type viewModel, Func<IViewModel, NSViewController> factory)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException(nameof(viewModel));
            }
            if (factory == null)
            {
                throw new ArgumentNullException(nameof(factory));
            }
            if (!typeof(IViewModel).IsAssignableFrom(viewModel))
            {
                throw new ArgumentException($"{nameof(viewModel)} must implement the interface {nameof(IViewModel)}.");
            }

            _dictionary.Add(viewModel, factory);
        }

        /// <summary>
        /// Queues the work on the main thread and returns at once. pCompletion runs later, when the
        /// modal session ends, with the code that stopped the session. The window is attached as a
        /// child above the key or main window before the session starts.
        /// </summary>
        public void ShowModal(IViewModel pViewModel, Action<ClosedEventArgs> pCompletion)
        {
            NSApplication.SharedApplication.BeginInvokeOnMainThread(() =>
            {
                var windowController = CreateWindowController(pViewModel);
                if (pViewModel is IWindowViewModel windowVM)
                {
                    Bind(windowController.Window, windowVM);
                }
                else
                {
                    windowController.Window.WillClose += (s, e) =>
                    {
                        if (NSApplication.SharedApplication.ModalWindow == windowController.Window)
                        {
                            NSApplication.SharedApplication.StopModalWithCode((nint)(int)BBDialogResult.Cancel);
                        }
                    };
                }

                // Throws InvalidOperationException when there is neither a key window nor a main
                // window. This happens inside the queued block, not on the caller's stack.
                var owner = GetParentWindow();
                owner.AddChildWindow(windowController.Window, NSWindowOrderingMode.Above);
                // Blocks until StopModalWithCode is called from the WillClose handler in Bind. A
                // view model that is not an IWindowViewModel is never bound, so its session is
                // stopped with Cancel by the WillClose handler above.
                var result = NSApplication.SharedApplication.RunModalForWindow(windowController.Window);
                windowController.Dispose();

                // The nint code is narrowed to int and cast back to BBDialogResult, mirroring the
                // (nint)(int) casts passed to StopModalWithCode.
                pCompletion?.Invoke(new ClosedEventArgs(pViewModel, (BBDialogResult)(int)result));
            });
        }
        /// <summary>
        /// The task is completed from ShowModal's callback on the main thread. That callback fires
        /// once per session, so SetResult is called once.
        /// </summary>
        public Task<ClosedEventArgs> ShowModalAsync(IViewModel pViewModel)
        {
            var tcs = new TaskCompletionSource<ClosedEventArgs>();
            ShowModal(pViewModel, e => tcs.SetResult(e));
            return tcs.Task;
        }

        /// <summary>
        /// Non-modal. Unlike the other Show methods, it is not queued on the main thread, and it
        /// returns as soon as the window is shown.
        /// </summary>
        public void Show(IViewModel pViewModel, Action<ClosedEventArgs> pCompletion)
        {
            var windowController = CreateWindowController(pViewModel);
            if (pViewModel is IWindowViewModel windowVM)
            {
                Bind(windowController.Window, windowVM);
            }

            // Added for every view model, bound or not. The controller is disposed here, and the
            // completion always reports Cancel whatever the view model's Result is.
            windowController.Window.WillClose += (s, e) =>
            {
                windowController.Dispose();
                pCompletion?.Invoke(new ClosedEventArgs(pViewModel, BBDialogResult.Cancel));
            };

            windowController.ShowWindow(null);
        }
        public Task<ClosedEventArgs> ShowAsync(IViewModel pViewModel)
        {
            var tcs = new TaskCompletionSource<ClosedEventArgs>();
            Show(pViewModel, e => tcs.SetResult(e));
            return tcs.Task;
        }

        /// <summary>
        /// A path is split into the starting folder and the suggested name: docs/report.pdf gives
        /// folder docs and name report.pdf. An empty part leaves the panel's default in place.
        /// </summary>
        public void ShowSaveFile(string pTitle, string pPath, FileDialogFilter[] pFilters, Action<SaveFileClosedEventArgs> pCompletion)
        {
            NSApplication.SharedApplication.BeginInvokeOnMainThread(() =>
            {
                var panel = NSSavePanel.SavePanel;
                if (pTitle != null)
                {
                    panel.Title = pTitle;
                }
                if (pPath != null)
                {
                    string directory = Path.GetDirectoryName(pPath);
                    string name = Path.GetFileName(pPath);
                    if (!string.IsNullOrEmpty(directory))
                    {
                        panel.Directory = directory;
                    }
                    if (!string.IsNullOrEmpty(name))
                    {
                        panel.NameFieldStringValue = name;
                    }
                }
                // Filters narrow the allowed types only when none of them is the .* wildcard.
                if (pFilters != null && CreateAllowedFileTypes(pFilters, out string[] types))
                {
                    panel.AllowedFileTypes = types;
                }
                panel.CanCreateDirectories = true;

                // RunModal blocks until the panel closes. Any button other than OK is reported as
                // Cancel.
                var dialogResult = (NSPanelButtonType)(long)panel.RunModal();
                var result = dialogResult == NSPanelButtonType.Ok ? BBDialogResult.Ok : BBDialogResult.Cancel;
                var path = panel.Url?.Path;
                panel.Dispose();

                pCompletion?.Invoke(new SaveFileClosedEventArgs(result, path));
            });
        }
        public Task<SaveFileClosedEventArgs> ShowSaveFileAsync(string pTitle, string pPath, FileDialogFilter[] pFilters)
        {
            var tcs = new TaskCompletionSource<SaveFileClosedEventArgs>();
            ShowSaveFile(pTitle, pPath, pFilters, e => tcs.SetResult(e));
            return tcs.Task;
        }

        public void ShowOpenFile(string pTitle, string pPath, FileDialogFilter[] pFilters, bool pIsMultiSelect, Action<OpenFileClosedEventArgs> pCompletion)
        {
            NSApplication.SharedApplication.BeginInvokeOnMainThread(() =>
            {
                var panel = NSOpenPanel.OpenPanel;
                if (pTitle != null)
                {
                    panel.Title = pTitle;
                }
                if (pPath != null)
                {
                    // A folder given (Edit Stamp gives the stamp folder) is opened itself, a file's path at its folder.
                    string directory = Directory.Exists(pPath) ? pPath : Path.GetDirectoryName(pPath);
                    if (!string.IsNullOrEmpty(directory))
                    {
                        panel.Directory = directory;
                    }
                }
                if (pFilters != null && CreateAllowedFileTypes(pFilters, out string[] types))
                {
                    panel.AllowedFileTypes = types;
                }
                // Files only: single or multiple selection per pIsMultiSelect, with no folders and
                // no new folders.
                panel.AllowsMultipleSelection = pIsMultiSelect;
                panel.CanChooseDirectories = false;
                panel.CanChooseFiles = true;
                panel.CanCreateDirectories = false;

                var dialogResult = (NSPanelButtonType)(long)panel.RunModal();
                var result = dialogResult == NSPanelButtonType.Ok ? BBDialogResult.Ok : BBDialogResult.Cancel;
                // Every selected URL becomes a file-system path before the panel is disposed. The
                // array is passed on whatever the result.
                var paths = panel.Urls.Select(url => url.Path).ToArray();
                panel.Dispose();

                pCompletion?.Invoke(new OpenFileClosedEventArgs(result, paths));
            });
        }
        public Task<OpenFileClosedEventArgs> ShowOpenFileAsync(string pTitle, string pPath, FileDialogFilter[] pFilters, bool pIsMultiSelect)
        {
            var tcs = new TaskCompletionSource<OpenFileClosedEventArgs>();
            ShowOpenFile(pTitle, pPath, pFilters, pIsMultiSelect, e => tcs.SetResult(e));
            return tcs.Task;
        }

        /// <summary>
        /// Same flow as ShowOpenFile but for choosing folders, which may also be created in the
        /// panel. The path is always cut to its parent, so a/b/c starts the panel at a/b.
        /// </summary>
        public void ShowOpenFolder(string pTitle, string pPath, bool pIsMultiSelect, Action<OpenFolderClosedEventArgs> pCompletion)
        {
            NSApplication.SharedApplication.BeginInvokeOnMainThread(() =>
            {
                var panel = NSOpenPanel.OpenPanel;
                if (pTitle != null)
                {
                    panel.Title = pTitle;
                }
                if (pPath != null)
                {
                    string directory = Path.GetDirectoryName(pPath);
                    if (!string.IsNullOrEmpty(directory))
                    {
                        panel.Directory = directory;
                    }
                }
                panel.AllowsMultipleSelection = pIsMultiSelect;
                panel.CanChooseDirectories = true;
                panel.CanChooseFiles = false;
                panel.CanCreateDirectories = true;

                var dialogResult = (NSPanelButtonType)(long)panel.RunModal();
                var result = dialogResult == NSPanelButtonType.Ok ? BBDialogResult.Ok : BBDialogResult.Cancel;
                var paths = panel.Urls.Select(url => url.Path).ToArray();
                panel.Dispose();

                pCompletion?.Invoke(new OpenFolderClosedEventArgs(result, paths));
            });
        }
        public Task<OpenFolderClosedEventArgs> ShowOpenFolderAsync(string pTitle, string pPath, bool pIsMultiSelect)
        {
            var tcs = new TaskCompletionSource<OpenFolderClosedEventArgs>();
            ShowOpenFolder(pTitle, pPath, pIsMultiSelect, e => tcs.SetResult(e));
            return tcs.Task;
        }

        /// <summary>
        /// Every parameter is optional, and a null title or message becomes an empty string. The
        /// same resultSource both orders the buttons and maps the clicked button's return code back
        /// to a BBDialogResult, so the order and the mapping cannot diverge.
        /// </summary>
        public void ShowAlert(string pTitle = null, string pMessage = null, AlertButtons pButtons = default(AlertButtons), AlertIcons pIcon = default(AlertIcons), Action<ClosedEventArgs> pCompletion = null)
        {
            NSApplication.SharedApplication.BeginInvokeOnMainThread(() =>
            {
                var alert = new NSAlert();
                alert.MessageText = pTitle ?? string.Empty;
                alert.InformativeText = pMessage ?? string.Empty;
                alert.AlertStyle = AlertHelper.GetAlertStyle(pIcon);
                var resultSource = AlertHelper.GetResultSource(pButtons);
                foreach (var button in resultSource)
                {
                    alert.AddButton(AlertHelper.ToLocalizedString(button));
                }
                var buttonResult = (NSAlertButtonReturn)(long)alert.RunModal();
                var result = AlertHelper.GetSelectedResult(buttonResult, resultSource);
                alert.Dispose();

                // Alerts have no view model, so the event carries null.
                pCompletion?.Invoke(new ClosedEventArgs(null, result));
            });
        }
        public Task<ClosedEventArgs> ShowAlertAsync(string pTitle, string pMessage, AlertButtons pButtons, AlertIcons pIcon)
        {
            var tcs = new TaskCompletionSource<ClosedEventArgs>();
            ShowAlert(pTitle, pMessage, pButtons, pIcon, e => tcs.SetResult(e));
            return tcs.Task;
        }
        #endregion

        #region Dialog helpers
        /// <summary>
        /// Returns false with null types when any filter lists .*, leaving the panel unrestricted.
        /// Otherwise it returns true with each extension once; an empty filter array gives true and
        /// an empty array.
        /// </summary>
        private static bool CreateAllowedFileTypes(IEnumerable<FileDialogFilter> pFilters, out string[] types)
        {
            // Check for the wildcard filter first. If present, then don't specify
            // any file types.
            foreach (var filter in pFilters)
            {
                if (filter.Extensions.Contains(".*"))
                {
                    types = null;
                    return false;
                }
            }
            // Collect up all the extensions and remove the leading period.
            // Use a case-insensitive set to remove duplicates.
            var extensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var filter in pFilters)
            {
                // Substring(1) drops the first character, so extensions are expected with their
                // leading period. For example, filters {.PDF, .pdf} and {.png} give PDF and png;
                // the first spelling of a case-insensitive duplicate is the one kept.
                extensions.UnionWith(filter.Extensions.Select(e => e.Substring(1)));
            }
            types = extensions.ToArray();
            return true;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Walks from the runtime type up through its base classes until a registered factory is
        /// found. A factory registered for a base view model therefore serves every subclass that
        /// has none of its own. When no factory matches, the walk ends at null and
        /// NotImplementedException is thrown.
        /// </summary>
        internal NSViewController CreateViewController(IViewModel pViewModel)
        {
            Func<IViewModel, NSViewController> factory = null;
            Type type = pViewModel.GetType();
            while (type != null && !_dictionary.TryGetValue(type, out factory))
            {
                type = type.GetTypeInfo().BaseType;
            }
            if (factory != null)
            {
                return factory(pViewModel);
            }
            throw new NotImplementedException();
        }

        /// <summary>
        /// Puts the registered view controller inside a new BBStyledWindowController; the caller
        /// owns the controller and disposes it.
        /// </summary>
        private NSWindowController CreateWindowController(IViewModel pViewModel)
        {
            var viewController = CreateViewController(pViewModel);
            return new BBStyledWindowController()
            {
                ContentViewController = viewController
            };
        }

        private NSWindow GetParentWindow()
        {
            if (NSApplication.SharedApplication.KeyWindow != null)
            {
                return NSApplication.SharedApplication.KeyWindow;
            }
            if (NSApplication.SharedApplication.MainWindow != null)
            {
                return NSApplication.SharedApplication.MainWindow;
            }
            throw new InvalidOperationException("Parent window could not be identified.");
        }

        /// <summary>
        /// Connects an NSWindow to an IWindowViewModel. The title follows the view model one way;
        /// the view model is told when the window opens, may veto closing, and can ask to close
        /// itself through RequestedClose.
        /// </summary>
        private static void Bind(NSWindow pView, IWindowViewModel pViewModel)
        {
            pView.SetOneWayBinding("Title", "Title", pViewModel);
            EventHandler<RequestedCloseEventArgs> onRequestedClose = (s, e) =>
            {
                // The close runs on the main thread whatever thread raises RequestedClose.
                // PerformClose acts like a click on the close button, so WindowShouldClose below
                // still runs.
                NSApplication.SharedApplication.InvokeOnMainThread(delegate
                {
                    pView.PerformClose(pView);
                });
            };
            // DidBecomeKey fires each time the window gains focus. The IsOpen check stops the
            // subscription and OnWindowOpened from repeating while the view model reports itself
            // open.
            pView.DidBecomeKey += (s, e) =>
            {
                if (!pViewModel.IsOpen)
                {
                    pViewModel.RequestedClose += onRequestedClose;
                    pViewModel.OnWindowOpened();
                }
            };
            // The window closes only if the view model leaves Cancel false.
            pView.WindowShouldClose = s =>
            {
                var ea = new System.ComponentModel.CancelEventArgs();
                pViewModel.OnWindowClosing(ea);
                return !ea.Cancel;
            };
            // Unsubscribes so a closed window is not asked to close again. For the modal window,
            // it also ends the session with the view model's Result, which ShowModal then hands to
            // its completion.
            pView.WillClose += (s, e) =>
            {
                pViewModel.OnWindowClosed();
                pViewModel.RequestedClose -= onRequestedClose;
                if (NSApplication.SharedApplication.ModalWindow == pView)
                {
                    NSApplication.SharedApplication.StopModalWithCode((nint)(int)pViewModel.Result);
                }
            };
        }
        #endregion
    }
}
