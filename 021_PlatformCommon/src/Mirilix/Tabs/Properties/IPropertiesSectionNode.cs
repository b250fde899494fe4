/*
 * Section node of the properties tree with a label, one panel child and a list of nested sections,
 * so sections can nest recursively.
 */
using System.Collections.Generic;
using Mirilix.Framework;

namespace Mirilix.Tabs.Properties
{
	public interface IPropertiesSectionNode
	{
		string Label { get; set; }
		IPropertiesPanelNode Child { get; set; }
		List<IPropertiesSectionNode> Children { get; set; }
	}
}
