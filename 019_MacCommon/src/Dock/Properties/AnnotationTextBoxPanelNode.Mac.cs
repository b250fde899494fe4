/*
 * Pairs a Mac view model for text box annotation properties with a panel node that creates it from
 * the shared annotation property provider.
 */
using System;
using System.Reactive.Disposables;
using MacUIControls;
using Mirilix.Core.Application;
using Mirilix.Tabs.Properties;
using Platform.Common.Dock.Properties;
using Mirilix.Apple.Resources;
using Mac.Common.Application;
using Mirilix.Core.Application.Annotations;

namespace Mac.Common.Dock.Properties
{
	public class AnnotationTextBoxViewModelMac : AnnotationTextBoxViewModel
    {
        public AnnotationTextBoxViewModelMac(IAnnotationPropertyProvider pPropertyProvider) : base(pPropertyProvider) { }
    }

	public class AnnotationTextBoxPanelNode : AppearancePropertiesPanelNode
	{
		public AnnotationTextBoxPanelNode()
		{
			ViewModel = new AnnotationTextBoxViewModelMac(PlatformCommon.AApplicationBase.Core.AnnotationPropertyProvider);
			// The as cast leaves Model null if the view model's model does not implement
			// IPropertiesModel.
			Model = ViewModel.Model as IPropertiesModel;
		}
	}
}
