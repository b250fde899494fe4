using System;
using AppKit;
using MacUIControls;
using VeldaTix;
using Xamarin.Forms.Mac;
using Xunit;

namespace ValviDor.Tests.UI
{
    public class MacBindingTests
    {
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
            var checkBox = new NativeControlFactory().CreateCheckBox();

            var binding = checkBox.SetTwoWayBinding("State", "DoSplitScreen", options, "Activated", new CheckBoxConverter());
            Assert.Equal(NSCellStateValue.Off, checkBox.State);

            options.DoSplitScreen = true;
            Assert.Equal(NSCellStateValue.On, checkBox.State);

            checkBox.PerformClick(null);
            Assert.False(options.DoSplitScreen);

            binding.Dispose();
            options.DoSplitScreen = true;
            Assert.Equal(NSCellStateValue.Off, checkBox.State);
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
