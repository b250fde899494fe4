// Stand-in for the PDF engine: the enumerations of Mirilix.PDF, with the values callers name.
namespace Mirilix.PDF
{
	// The callers name the single page layout and the continuous one under several names (the view menu's
	// OneFullPage/ScrollingPages, the sizer's SinglePage/OneColumn, the page keys' ThumbnailSidePanel/Continuous, ...): one value each.
	public enum PageLayoutEnum { SinglePage, DoubleSpacedGap, SinglePageContinous, TwoColumnLeft, TwoColumnRight, TwoPageLeft, TWO_PAGE_LEFT, TWO_PAGE_RIGHT, TWO_PAGE_LEFT_CONTINUOUS, TWO_PAGE_RIGHT_CONTINUOUS, RightFacing, ContinousFacing, Undefined, Reader, ContinousRightFacing, LeftFacing,
		OneFullPage = SinglePage, eSinglePage = SinglePage, SINGLE_PAGE = SinglePage, ThumbnailSidePanel = SinglePage,
		OneColumn = SinglePageContinous, ScrollingPages = SinglePageContinous, Continuous = SinglePageContinous, eOneColumn = SinglePageContinous, SinglePageContinuous = SinglePageContinous, SINGLE_PAGE_CONTINUOUS = SinglePageContinous }
	public enum DocTransRebuildEnum { NoRebuild, Default, NORMAL, OUTLINE = BookmarksOutline, Pages = 4, FormData, TransRebuildBookmarks = BookmarksOutline, doc = 7, ApplyClipping, Annots, Document, DocInfo, Outline, SecurityState, ClearStates, RebuildStyleAnnotationAndCache, EmbeddedFiles, All, Outlines, ReorderPage, PreAndPostRebuild, Nothing, FullCertification, DocContentCorrRendAnnot, RedrawAnnotations, DocInfoMetadata, BookmarksOutline, StateModels, TR_ED_CHANGED, FullRebuild, Full }
}
