// Stand-in for the PDF engine: the enumerations of Mirilix.PDF, with the values callers name.
namespace Mirilix.PDF
{
	public enum PageLayoutEnum { SinglePage, DoubleSpacedGap, OneColumn, OneFullPage, ScrollingPages, ThumbnailSidePanel, Continuous, eSinglePage, eOneColumn, TwoColumnLeft, TwoColumnRight, TwoPageLeft, SinglePageContinuous, SINGLE_PAGE, TWO_PAGE_LEFT, TWO_PAGE_RIGHT, SINGLE_PAGE_CONTINUOUS, TWO_PAGE_LEFT_CONTINUOUS, TWO_PAGE_RIGHT_CONTINUOUS, SinglePageContinous, RightFacing, ContinousFacing, Undefined, Reader, ContinousRightFacing, LeftFacing }
	public enum DocTransRebuildEnum { NoRebuild, Default, NORMAL, OUTLINE = BookmarksOutline, Pages = 4, FormData, TransRebuildBookmarks = BookmarksOutline, doc = 7, ApplyClipping, Annots, Document, DocInfo, Outline, SecurityState, ClearStates, RebuildStyleAnnotationAndCache, EmbeddedFiles, All, Outlines, ReorderPage, PreAndPostRebuild, Nothing, FullCertification, DocContentCorrRendAnnot, RedrawAnnotations, DocInfoMetadata, BookmarksOutline, StateModels, TR_ED_CHANGED, FullRebuild, Full }
}
