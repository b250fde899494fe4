/*
 * Drives native AppKit controls through VeldaTix bindings: a check box bound two ways to a
 * view-model flag, and a button bound to a ReactorCommand whose CanExecute decides whether the
 * button is enabled. Each test shows the link working in both directions and then being cut when
 * the binding is disposed.
 */
using System;
using AppKit;
using MacUIControls;
using VeldaTix;
using Xamarin.Forms.Mac;
using ValviDor.Tests.Launch;
using Xunit;

namespace ValviDor.Tests.UI
{
    // Bindings hand changes on through the main thread: each step runs there, and what it posted runs before the next.
    [Collection("Launched")]
    public class MacBindingTests
    {
        /// <summary>
        /// A minimal view model whose setter raises a change only when the value differs, which is
        /// what the bindings listen to.
        /// </summary>
        class Options : ReactorObject
        {
            bool m_bSplit;
            public bool DoSplitScreen { get { return m_bSplit; } set { this.RaiseAndSetIfChanged(ref m_bSplit, value); } }
            public ReactorCommand Save { get; set; }
        }

        [Fact]
        public void TwoWayBindingMovesAValueBetweenViewModelAndCheckBox()
        {
            var options = new Options();
            var checkBox = Launched.OnMain(() => new NativeControlFactory().CreateCheckBox());

            var binding = Launched.OnMain(() => checkBox.SetTwoWayBinding("State", "DoSplitScreen", options, "Activated", new CheckBoxConverter()));
            Assert.Equal(NSCellStateValue.Off, Launched.OnMain(() => checkBox.State));

            Launched.OnMain(() => options.DoSplitScreen = true);
            Assert.Equal(NSCellStateValue.On, Launched.OnMain(() => checkBox.State));

            // The click turns the box from On to Off, and the Activated event carries that back,
            // so the flag becomes false.
            Launched.OnMain(() => checkBox.PerformClick(null));
            Assert.False(options.DoSplitScreen);

            Launched.OnMain(() => binding.Dispose());
            // With the binding gone the flag goes true but the box stays Off, so the view no
            // longer follows the model.
            Launched.OnMain(() => options.DoSplitScreen = true);
            Assert.Equal(NSCellStateValue.Off, Launched.OnMain(() => checkBox.State));
        }

        [Fact]
        public void BindToCommandRunsTheCommandOnAPressAndFollowsCanExecute()
        {
            bool can = false;
            int runs = 0;
            var options = new Options { Save = ReactorCommand.Create(p => can, p => runs++) };
            var button = new NativeControlFactory().CreateButton();

            var binding = button.BindToCommand(options, "Save", "Activated");
            Assert.False(button.Enabled);
            button.PerformClick(null);
            Assert.Equal(0, runs);

            can = true;
            // Changing the captured flag alone goes unseen; raising CanExecuteChanged makes the
            // button check again and enable itself.
            options.Save.DoCanExecuteChanged(true);
            Assert.True(button.Enabled);
            button.PerformClick(null);
            Assert.Equal(1, runs);

            // Disposing the binding lets go of the command.
            binding.Dispose();
            button.PerformClick(null);
            Assert.Equal(1, runs);
        }
    }
}
