/*
 * Base feature that holds a getter for the document context it acts on. When no getter is
 * supplied, it defaults to one that reads the application's active document context on each call,
 * rather than capturing one context at construction.
 */
using System;
using Mirilix.Framework.Views;
using Mirilix.PDF.Framework.User;
using Mirilix.Types.Core.Enums;
using Mac.Common.Application;
using Mac.Common.User;
using MacUIControls;

namespace Mac.Common
{
	public class DocumentContextFeature : Feature
	{
		protected Func<IDocumentContext> _activeContextGetter;

		public DocumentContextFeature(string pKey,
									  ThemedIcon pIcon,
		                              string pDisplayString,
		                              Func<IDocumentContext> pActiveContextGetter = null,
									  FeatureGroups pGroup = FeatureGroups.General) : base(pKey, pIcon, pDisplayString, pGroup: pGroup)
		{
			_activeContextGetter = pActiveContextGetter;

			if (_activeContextGetter == null)
			{
				_activeContextGetter = () => { return AApplicationMac.Core.ActiveDocumentContext; };
			}
		}
	}
}
