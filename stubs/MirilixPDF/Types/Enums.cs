// Stand-in for the PDF engine's shared types: the enumerations of Mirilix.Types.Core.Enums, with the values callers name.

namespace Mirilix.Types.Core.Enums
{
	public enum MeasureCountStyleEnum { Circle, Square, Triangle, Diamond, CheckMark, Checkmark, Number, Custom }
}

namespace Mirilix.Types.Core.Enums
{
	[System.Flags]
	public enum OutlineItemFlagEnu { None = 0, ItalicFlag = 1, BoldFlag = 2 }
}

namespace Mirilix.Types.Core.Enums
{
	public enum HorizontalAlignmentEnum { Left, Center, Right }
	public enum VerticalAlignmentEnum { Top, Center, Bottom }
}

namespace Mirilix.Types.Core.Enums
{
	[System.Flags]
	public enum PageRangeFlags { CurrentPage = 1, SelectedPages = 2, CustomRange = 4 }

	/// <summary>Where a comparison's markups go; callers name no value, the settings store 1 (the default), and the
	/// compare writes them to the copy of the new document.</summary>
	public enum MarkupApplyMode { NewDocument = 1 }
}

namespace Mirilix.Types.Core.Enums
{
	/// <summary>The shapes a text box can take, as the shape lists name them.</summary>
	public enum FreeTextShapeEnu { FTS_RECTANGLE, FTS_CLOUD, FTS_TRIANGLE }

	/// <summary>The icons a file attachment can show, as the icon lists name them.</summary>
	public enum FileAttachmentIconEnum { File, Graph, Paperclip, PushPin, Tag }
}

namespace Mirilix.Types.Core.Enums
{
	/// <summary>The line-end styles the property lists offer; Default leaves the markup's own ending.</summary>
	public enum LineEndEnum { Default }
}

namespace Mirilix.Types.Core
{
	/// <summary>The numbering styles a sequence column offers.</summary>
	public enum SequenceStyle { Decimal }
	/// <summary>When a sequence starts again: never, on each page, in each document (as a document's sequences reset).</summary>
	public enum SequenceResetModeEnum { None, Page, Document }
}
