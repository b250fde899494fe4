/*
 * Registers a Mac framework factory with FrameworkFactory, so that every document context it
 * creates is a MacDocumentContext.
 */
using Mirilix.Core.Framework.Dependencies;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF;
using PlatformCommon;

namespace Mac.Common
{
	public class MacFrameworkFactory : AppleFrameworkFactory
	{
		/// <summary>
		/// The constructor is private, so Create is the only way to build and register an instance.
		/// </summary>
		private MacFrameworkFactory()
		{
		}

		public static void Create()
		{
			MacFrameworkFactory factory = new MacFrameworkFactory();
			FrameworkFactory.Create(factory);
		}

		public override IDocumentContextCore CreateDocumentContext(IDocumentCanvasCore pDocumentCanvas, Document pDocument, PageLayoutEnum pDefaultPageLayout)
		{
			return new MacDocumentContext(pDocumentCanvas, pDocument, pDefaultPageLayout);
		}
	}
}
