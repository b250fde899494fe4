/*
 * Panel node for polygon annotation properties that builds the polygon view model from the shared
 * annotation property provider and exposes its model.
 */
using System;
using System.Reactive.Disposables;
using MacUIControls;
using Mirilix.Core.Application;
using Mirilix.Tabs.Properties;
using Platform.Common.Dock.Properties;
using Mirilix.Apple.Resources;
using Mac.Common.Application;

namespace Mac.Common.Dock.Properties
{
	public class AnnotationPolygonPanelNode : AppearancePropertiesPanelNode
	{
		public AnnotationPolygonPanelNode()
		{
			ViewModel = new AnnotationPolygonViewModelMac(PlatformCommon.AApplicationBase.Core.AnnotationPropertyProvider);
			Model = ViewModel.Model as IPropertiesModel;
		}
	}
}
