// Stand-in for the PDF engine: the enumerations of Mirilix.PDF, with the values callers name.
namespace Mirilix.PDF
{
	// The callers name the single page layout and the continuous one under several names (the view menu's
	// OneFullPage/ScrollingPages, the sizer's SinglePage/OneColumn, the page keys' ThumbnailSidePanel/Continuous, ...): one value each.
	public enum PageLayoutEnum { SinglePage, DoubleSpacedGap, SinglePageContinous, TwoColumnLeft, TwoColumnRight, TwoPageLeft, TWO_PAGE_LEFT, TWO_PAGE_RIGHT, TWO_PAGE_LEFT_CONTINUOUS, TWO_PAGE_RIGHT_CONTINUOUS, RightFacing, ContinousFacing, Undefined, Reader, ContinousRightFacing, LeftFacing,
		OneFullPage = SinglePage, eSinglePage = SinglePage, SINGLE_PAGE = SinglePage, ThumbnailSidePanel = SinglePage,
		OneColumn = SinglePageContinous, ScrollingPages = SinglePageContinous, Continuous = SinglePageContinous, eOneColumn = SinglePageContinous, SinglePageContinuous = SinglePageContinous, SINGLE_PAGE_CONTINUOUS = SinglePageContinous }
	// What a transaction asks the engine to rebuild when it ends, is undone or redone: one flag for each part (the callers
	// test them with & and join them with |); a name that names parts holds their flags. The document's content is drawn
	// with its annotations, so a rebuild of the document, its pages or their content covers both.
	[System.Flags]
	public enum DocTransRebuildEnum { NoRebuild = 0, Nothing = NoRebuild,
		DocContent = 1, Annots = 2, DocInfo = 4, Outline = 8, SecurityState = 16, ClearStates = 32, FormData = 64, EmbeddedFiles = 128, ApplyClipping = 256,
		RedrawAnnotations = Annots, TR_ED_CHANGED = Annots, DocInfoMetadata = DocInfo, BookmarksOutline = Outline, OUTLINE = Outline, Outlines = Outline, TransRebuildBookmarks = Outline,
		FullCertification = SecurityState, StateModels = ClearStates,
		DocContentCorrRendAnnot = DocContent | Annots, RebuildStyleAnnotationAndCache = DocContentCorrRendAnnot, Document = DocContentCorrRendAnnot, doc = Document, Pages = Document, ReorderPage = Pages,
		Default = Document, NORMAL = Document, PreAndPostRebuild = Document,
		All = DocContent | Annots | DocInfo | Outline | SecurityState | ClearStates | FormData | EmbeddedFiles | ApplyClipping, Full = All, FullRebuild = All }
}
