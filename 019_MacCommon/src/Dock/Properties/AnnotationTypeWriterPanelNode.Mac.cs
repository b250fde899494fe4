/*
 * Pairs a Mac view model for typewriter annotation properties with a panel node that builds it
 * from the shared annotation property provider.
 */
using System;
using System.Reactive.Disposables;
using MacUIControls;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations;
using Mirilix.Tabs.Properties;
using Platform.Common.Dock.Properties;
using Mirilix.Apple.Resources;
using Mac.Common.Application;

namespace Mac.Common.Dock.Properties
{
	public class AnnotationTypeWriterViewModelMac : AnnotationTypeWriterViewModel
    {
        public AnnotationTypeWriterViewModelMac(IAnnotationPropertyProvider pPropertyProvider) : base(pPropertyProvider) { }
    }

	public class AnnotationTypeWriterPanelNode : AppearancePropertiesPanelNode
	{
		public AnnotationTypeWriterPanelNode()
		{
			ViewModel = new AnnotationTypeWriterViewModelMac(PlatformCommon.AApplicationBase.Core.AnnotationPropertyProvider);
			// The as cast leaves Model null if the view model's model does not implement
			// IPropertiesModel.
			Model = ViewModel.Model as IPropertiesModel;
		}
	}
}
