using System.Collections.Generic;
using AppKit;
using Mac.Common;
using Mac.Common.UI.DynamicPropertiesToolbar.Cache;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Xunit;

namespace ValviDor.Tests.UI
{
    public class DynamicPropertiesToolbarTests
    {
        // The toolbar keeps one view per kind of component: a rebuild hands each cached view out
        // once, so two components of one kind never share a view, and again after the reset.
        [Fact]
        public void ControlCacheHandsOutAViewOncePerBuild()
        {
            var cache = new DynamicPropertiesToolbarControlCache();
            var view = new NSView();
            Assert.True(cache.AddToCache(new OpacityDynamicPropertiesToolbarComponent(), view));
            Assert.False(cache.AddToCache(new OpacityDynamicPropertiesToolbarComponent(), new NSView()));

            NSView found;
            Assert.False(cache.TryGetViewForComponent(new OpacityDynamicPropertiesToolbarComponent(), out found));
            Assert.False(cache.TryGetViewForComponent(new TextDynamicPropertiesToolbarComponent(), out found));

            cache.ResetViewInUseState();
            Assert.True(cache.TryGetViewForComponent(new OpacityDynamicPropertiesToolbarComponent(), out found));
            Assert.Same(view, found);
            Assert.False(cache.TryGetViewForComponent(new OpacityDynamicPropertiesToolbarComponent(), out found));
        }

        // A group becomes one stack of its members' controls; a blend mode group gets no control,
        // and inside a group it leaves no gap.
        [Fact]
        public void GroupBuildsOneStackAndBlendModeGroupNone()
        {
            var factory = new DynamicPropertiesToolbarControlFactory(new DynamicPropertiesToolbarControlCache(), null, null, () => null);
            var blendMode = new CompositeBlendModeDynamicPropertiesToolbarComponent
            {
                Components = new List<BaseDynamicPropertiesToolbarComponent> { new SeparatorDynamicPropertiesToolbarComponent() }
            };
            var group = new BaseCompositeDynamicPropertiesToolbarComponent
            {
                Components = new List<BaseDynamicPropertiesToolbarComponent>
                {
                    new SeparatorDynamicPropertiesToolbarComponent(), blendMode, new SeparatorDynamicPropertiesToolbarComponent()
                }
            };

            Assert.Null(factory.CreateControl(blendMode));
            var stack = Assert.IsAssignableFrom<NSStackView>(factory.CreateControl(group));
            Assert.Equal(2, stack.ArrangedSubviews.Length);
        }
    }
}
