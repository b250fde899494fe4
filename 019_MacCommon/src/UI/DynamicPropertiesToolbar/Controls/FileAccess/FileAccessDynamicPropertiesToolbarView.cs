/*
 * Builds a horizontal toolbar of three styled buttons, Open, New PDF and New Project, each bound
 * to a command on the file-access view model. The bindings are kept in a list so that disposing
 * the view disposes them too. The buttons are exposed internally so other code in the assembly can
 * reach them.
 */
using AppKit;
using CoreLocBind = Mirilix.Core.Localization.CoreLocBind;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.ControlViewModels;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.FileAccess
{
    public class FileAccessDynamicPropertiesToolbarView : DynamicStackView
    {
        private IFileAccessDynamicPropertiesToolbarViewModel _viewModel;
        /// <summary>
        /// Holds every command binding the view creates; Dispose disposes each of them and then
        /// empties the list.
        /// </summary>
        private List<Binding> _bindings;

        private NSButton _createNewDocumentButton;
        private NSButton _openDocumentButton;
        private NSButton _createNewProjectButton;

        /// <summary>
        /// These accessors expose the buttons inside the assembly only.
        /// </summary>
        internal NSButton NewDocumentButton
        {
            get { return _createNewDocumentButton; }
        }

        internal NSButton OpenDocumentButton
        {
            get { return _openDocumentButton; }
        }

        internal NSButton NewProjectButton
        {
            get { return _createNewProjectButton; }
        }

        public FileAccessDynamicPropertiesToolbarView(IFileAccessDynamicPropertiesToolbarViewModel pViewModel)
            :base()
        {
            _viewModel = pViewModel;

            _bindings = new List<Binding>();

            // The call order inside CreateViews sets the on-screen order, since each button is
            // appended as the next arranged subview.
            CreateViews();
        }

        protected override void Dispose(bool disposing)
        {
            // The bindings are disposed whatever the value of the disposing flag.
            foreach(var binding in _bindings)
            {
                binding.Dispose();
            }
            _bindings.Clear();

            base.Dispose(disposing);
        }

        private void CreateViews()
        {
            CreateOpenDocumentButton();
            CreateNewDocumentButton();
            CreateNewProjectButton();
        }

        private void CreateOpenDocumentButton()
        {
            _openDocumentButton = new BBStyledButton();
            _openDocumentButton.Title = CoreLocBind.Strings.StrOpenEllipsis;

            // The command is bound by its property name as a string, so this text must match the
            // view-model property exactly, or the button ends up unbound.
            Binding openBinding = NSButtonExtensions.BindToCommand(_openDocumentButton,
                _viewModel,
                "OpenDocumentCommand");
            _bindings.Add(openBinding);

            // Adding the button only after binding means it is already wired to its command when
            // it appears.
            AddArrangedSubview(_openDocumentButton);
        }

        private void CreateNewDocumentButton()
        {
            _createNewDocumentButton = new BBStyledButton();
            _createNewDocumentButton.Title = CoreLocBind.Strings.StrNewPdfDotDotDot;

            // The same pattern as Open, bound here to NewDocumentCommand.
            Binding newDocBinding = NSButtonExtensions.BindToCommand(_createNewDocumentButton,
                _viewModel,
                "NewDocumentCommand");
            _bindings.Add(newDocBinding);

            AddArrangedSubview(_createNewDocumentButton);
        }

        private void CreateNewProjectButton()
        {
            _createNewProjectButton = new BBStyledButton();
            _createNewProjectButton.Title = CoreLocBind.Strings.StrNewProjectDotDotDot;

            // Bound to NewProjectCommand, whose execution first connects to Studio.
            Binding newProjBinding = NSButtonExtensions.BindToCommand(_createNewProjectButton,
                _viewModel,
                "NewProjectCommand");
            _bindings.Add(newProjBinding);

            AddArrangedSubview(_createNewProjectButton);
        }
    }
}
