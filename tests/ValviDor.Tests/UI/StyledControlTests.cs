/*
 * Covers how styled controls get their colours and state: a label reads its colours from the
 * shared DefaultColors theme, and a UIStyle picks one state from its mouse-over, selected and
 * disabled flags by a fixed priority.
 */
using ElriLio.UIControls;
using Xunit;

namespace ValviDor.Tests.UI
{
    public class StyledControlTests
    {
        [Fact]
        public void StyledLabelTakesTheThemeColoursFromItsStyle()
        {
            // DefaultColors is a shared singleton, so the dark setting is saved here and put back
            // in the finally block for the tests that follow.
            var colors = DefaultColors.Singleton;
            bool wasDark = colors.IsDark;
            DefaultStyleSingleton.DefaultStyles.UseSystemDefaultStyles = false;
            try
            {
                colors.IsDark = true;
                var label = new BBStyledTextLabel("Scale:");
                Assert.Same(colors.DefaultPrimaryText, label.TextColor);
                Assert.Same(colors.Clear, label.BackgroundColor);
                Assert.Equal(UIStateEnum.Normal, label.Style.CurrentState);

                colors.IsDark = false;
                // After the switch the label still hands back exactly the theme's current primary
                // text colour.
                Assert.Same(colors.DefaultPrimaryText, label.TextColor);
                Assert.IsType<LightColors>(colors.ColorTheme);
            }
            finally
            {
                colors.IsDark = wasDark;
            }
        }

        [Fact]
        public void UIStylePicksDisabledOverSelectedOverHover()
        {
            var style = new UIStyle();
            style.AddState(UIStateEnum.Normal, new UIState());
            style.AddState(UIStateEnum.Hover, new UIState());
            style.AddState(UIStateEnum.Selected, new UIState());
            style.AddState(UIStateEnum.Disabled, new UIState());

            style.IsMouseOver = true;
            Assert.Equal(UIStateEnum.Hover, style.StateEnum);
            style.IsSelected = true;
            Assert.Equal(UIStateEnum.Selected, style.StateEnum);
            style.IsDisabled = true;
            Assert.Equal(UIStateEnum.Disabled, style.StateEnum);
            style.IsDisabled = false;
            style.IsSelected = false;
            style.IsMouseOver = false;
            // With every flag cleared the style reports Default, not the Normal state it was
            // given.
            Assert.Equal(UIStateEnum.Default, style.StateEnum);
        }
    }
}
