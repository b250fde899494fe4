/*
 * Supplies the appearance-properties panel for the active annotation in the dock. The constructor
 * picks a property provider, builds the view model from it and takes the model from that view
 * model; SetupBindings then pairs twenty same-named properties between the model and the view
 * model. When the dock asks for a view, GetView returns nothing unless the provider has an active
 * annotation. Otherwise GetPanel reloads the view model, builds the panel through Builder and
 * subscribes to the view model's panel-changed event.
 */
using System.Linq.Expressions;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Util;
using VeldaTix;
using Mirilix.Tabs.Properties;
using static PlatformCommon.AApplicationBase;
using Platform.Common.Dock.Properties;

namespace Mac.Common.Dock.Properties
{
    public class AppearancePropertiesPanelNode : PanelNode, IView<AppearancePropertiesViewModel>
    {
        private IAnnotationPropertyProvider _propertyProvider;

        public AppearancePropertiesPanelNode(IAnnotationPropertyProvider pPropertyProvider = null)
        {
            Label = Resources.StrFileProperties;
            // A null argument, including the one the parameterless constructor passes, falls back
            // to Core.AnnotationPropertyProvider.
            _propertyProvider = pPropertyProvider ?? Core.AnnotationPropertyProvider;
            ViewModel = new AppearancePropertiesViewModel(_propertyProvider);
            // Because of the as cast, Model is null if the view model's model is not an
            // IPropertiesModel.
            Model = ViewModel.Model as IPropertiesModel;
        }

        public AppearancePropertiesPanelNode () : this (null)
        {
        }

        public void SetupBindings()
        {
            var vm = ViewModel as AppearancePropertiesViewModel;
            var m = Model as AppearancePropertiesModel;
            // Each Bind call pairs a model property with the view model property of the same name,
            // both picked by lambda expressions.
            this.Bind(m, vm, o => o.Visible, o => o.Visible);
            this.Bind(m, vm, o => o.Color, o => o.Color);
            this.Bind(m, vm, o => o.FillColor, o => o.FillColor);
            this.Bind(m, vm, o => o.Highlight, o => o.Highlight);
            this.Bind(m, vm, o => o.Opacity, o => o.Opacity);
            this.Bind(m, vm, o => o.FillOpacity, o => o.FillOpacity);
            this.Bind(m, vm, o => o.LineWidth, o => o.LineWidth);
            this.Bind(m, vm, o => o.LineEndFillColor, o => o.LineEndFillColor);
            this.Bind(m, vm, o => o.Size, o => o.Size);
            this.Bind(m, vm, o => o.Invert, o => o.Invert);
            this.Bind(m, vm, o => o.ShowCaption, o => o.ShowCaption);
            this.Bind(m, vm, o => o.ShowCaptionLeaderLine, o => o.ShowCaptionLeaderLine);
            this.Bind(m, vm, o => o.ShowAllMeasurements, o => o.ShowAllMeasurements);
            this.Bind(m, vm, o => o.ShowCentroid, o => o.ShowCentroid);
            this.Bind(m, vm, o => o.LeaderFillColor, o => o.LeaderFillColor);
            this.Bind(m, vm, o => o.AutoFontSize, o => o.AutoFontSize);
            this.Bind(m, vm, o => o.LineSpace, o => o.LineSpace);
            this.Bind(m, vm, o => o.Margin, o => o.Margin);
            this.Bind(m, vm, o => o.TextColor, o => o.TextColor);
            this.Bind(m, vm, o => o.Scale, o => o.Scale);
        }

        #region IView<AppearancePropertiesViewModel>
        /// <summary>
        /// The getter re-casts the stored ViewModel, and the setter ignores the value it is given.
        /// </summary>
        AppearancePropertiesViewModel IView<AppearancePropertiesViewModel>.ViewModel { get { return ViewModel as AppearancePropertiesViewModel; } set{ } }
        #endregion

        public IAppearancePropertiesViewModel ThisVM {get { return ViewModel as IAppearancePropertiesViewModel; } }
        public IAppearancePropertiesModel ThisModel { get { return Model as IAppearancePropertiesModel; } }

        public override T GetView<T>()
        {
            // With no active annotation there is nothing to edit, so the dock gets null instead of
            // a panel.
            if (_propertyProvider.ActiveAnnotation != null)
            {
                // The as cast also gives null when the PanelBuilder is not a T.
                return GetPanel() as T;
            }
            else
            {
                return null;
            }
        }

        public virtual PanelBuilder GetPanel()
        {
            // Model is re-read from the view model before loading, so the panel uses whatever
            // model the view model holds at this point.
            Model = ViewModel.Model as IPropertiesModel;
            ViewModel.Load();
            NSView view = Builder.GetPanel();

            // Each call adds HandlePanelChanged to the view model's OnPanelChanged event.
            ViewModel.OnPanelChanged += HandlePanelChanged;

            return Builder;
        }
    }
}
