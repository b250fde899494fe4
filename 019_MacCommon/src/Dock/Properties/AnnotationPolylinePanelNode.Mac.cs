/*
 * Pairs a Mac view model for polyline annotation properties with a panel node that creates it and
 * takes its properties model from it.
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
	public class AnnotationPolylineViewModelMac : AnnotationPolylineViewModel
	{
	    public AnnotationPolylineViewModelMac(IAnnotationPropertyProvider pPropertyProvider) : base(pPropertyProvider) { }
	}

	public class AnnotationPolylinePanelNode : AppearancePropertiesPanelNode
	{
		public AnnotationPolylinePanelNode()
		{
			// The provider is read from the application core each time a node is constructed, so
			// every node gets a new view model over that one provider.
			ViewModel = new AnnotationPolylineViewModelMac(PlatformCommon.AApplicationBase.Core.AnnotationPropertyProvider);
			Model = ViewModel.Model as IPropertiesModel;
		}
	}
}
