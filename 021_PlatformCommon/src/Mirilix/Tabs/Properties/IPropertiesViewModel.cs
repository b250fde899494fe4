/*
 * Refresh has two overloads, one taking annotations and one taking a document context, matching
 * the CurrentAnnotations and CurrentContext getters. GetSections returns the top-level section
 * nodes.
 */
using System.Collections.Generic;
using PlatformCommon;
using Mirilix.PDF.Annotations;
using Mirilix.Core.Framework.DocumentView;

namespace Mirilix.Tabs.Properties
{
	public interface IPropertiesViewModel
	{
		List<IPropertiesSectionNode> GetSections();
		void Refresh(List<Annotation> pAnnotations);
		void Refresh(IDocumentContextCore pDocumentContext);
		List<Annotation> CurrentAnnotations { get; }
		IDocumentContextCore CurrentContext { get; }
	}
}
