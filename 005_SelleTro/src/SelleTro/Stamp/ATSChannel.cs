/*
 * Declares an abstract command sink that receives drawing instructions one call at a time: path
 * building, stroking and filling, text runs, images, matrices and colors. Every member takes a
 * CommandState, so per-drawing values such as page size, current points and alpha levels travel
 * with each call instead of being stored in the channel. Subclasses implement every abstract
 * command and may override UseSimpleText and ImageRequiresMoveTo, which both default to false.
 * CommandState also converts y coordinates by subtracting them from its Height.
 */
namespace SelleTro.Stamp
{
    /// <summary>
    /// This class provdes the required interface needed to use the V1 Adobe Acrobat Toolkit
    /// extensions.  These extensions are the underpining for Revu Character, Rich Text Text Boxes, and
    /// are also used to represent signatures.
    /// </summary>
    public abstract class ATSChannel
    {
        
        /// <summary>
        /// SetAPBox takes a rectangle as an origin plus a width and height. SetAPMatrix, SetCM and
        /// SetTM each take six coefficients, pA through pF.
        /// </summary>
        protected internal abstract void SetAPBox(CommandState pCommandState, double pX, double pY, double pWidth, double pHeight);
        protected internal abstract void SetAPMatrix(CommandState pCommandState, double pA, double pB, double pC, double pD, double pE, double pF);
        protected internal abstract void SetCM(CommandState pCommandState, double pA, double pB, double pC, double pD, double pE, double pF);
        protected internal abstract void SetTM(CommandState pCommandState, double pA, double pB, double pC, double pD, double pE, double pF);
        /// <summary>
        /// The color setters take red, green and blue as doubles, in separate stroke and fill
        /// variants; the gray setters take a single level.
        /// </summary>
        protected internal abstract void SetColorStroke(CommandState pCommandState, double pR, double pG, double pB);
        protected internal abstract void SetColorFill(CommandState pCommandState, double pR, double pG, double pB);
        protected internal abstract void SetGrayStroke(CommandState pCommandState, double pGray);
        protected internal abstract void SetGrayFill(CommandState pCommandState, double pGray);
        protected internal abstract void SetPenWidth(CommandState pCommandState, double pWidth);
        /// <summary>
        /// Line cap and line join styles are passed as integer codes whose meaning is left to the
        /// implementation.
        /// </summary>
        protected internal abstract void SetLineCap(CommandState pCommandState, int pLineCap);
        protected internal abstract void SetLineJoin(CommandState pCommandState, int pLineJoin);
        /// <summary>
        /// Sets the blend mode, separate stroke and fill alpha values, and the text knockout flag
        /// in one call.
        /// </summary>
        protected internal abstract void SetGraphicsState(CommandState pCommandState, int pBlendMode, double pAlphaStroke, double pAlphaFill, bool pTextKnockout);

        protected internal abstract void DrawMoveTo(CommandState pCommandState, double pX, double pY);
        protected internal abstract void DrawLineTo(CommandState pCommandState, double pX, double pY);
        protected internal abstract void DrawCurveTo(CommandState pCommandState, double pX1, double pY1, double pX2, double pY2, double pX3, double pY3);
        /// <summary>
        /// Each of the two short curve forms omits one control point. DrawCurveToB takes the first
        /// control point and the end point; DrawCurveToE takes the second control point and the end
        /// point.
        /// </summary>
        protected internal abstract void DrawCurveToB(CommandState pCommandState, double pX1, double pY1, double pX3, double pY3);
        protected internal abstract void DrawCurveToE(CommandState pCommandState, double pX2, double pY2, double pX3, double pY3);
        protected internal abstract void DrawClosePath(CommandState pCommandState);
        protected internal abstract void DrawRect(CommandState pCommandState, double pX, double pY, double pWidth, double pHeight);
        /// <summary>
        /// Stroke can close the current path first, and Fill can also stroke. Fill and Clip choose
        /// between winding rules through their nonzero-winding flag.
        /// </summary>
        protected internal abstract void Stroke(CommandState pCommandState, bool pClosePath);
        protected internal abstract void Fill(CommandState pCommandState, bool pStroke, bool pNonZeroWinding);
        protected internal abstract void Clip(CommandState pCommandState, bool pNonZeroWinding);

        /// <summary>
        /// The longer TextBegin and TextFont overloads add character and word spacing, horizontal
        /// scale, leading, render mode and rise to the font name and size.
        /// </summary>
        protected internal abstract void TextBegin(CommandState pCommandState, double pX, double pY, string pFontName, double pFontSize);
        protected internal abstract void TextBegin(CommandState pCommandState, double pX, double pY, string pFontName, double pFontSize, 
                                                double pCharSpace, double pWordSpace, double pHoriScale, double pLeading, int pRender, double pRise);
        
        protected internal abstract void TextMoveTo(CommandState pCommandState, double pX, double pY);
        
        protected internal abstract void TextFont(CommandState pCommandState, string pFontName, double pFontSize);
        protected internal abstract void TextFont(CommandState pCommandState, string pFontName, double pFontSize, 
                                                double pCharSpace, double pWordSpace, double pHoriScale, double pLeading, int pRender, double pRise);

        protected internal abstract void TextRender(CommandState pCommandState, int pRender);
        /// <summary>
        /// The TextWrite overloads differ only in the per-call spacing values they carry.
        /// TextWriteLn, TextWriteFormat and TextWriteLns each take their text as a single string.
        /// </summary>
        protected internal abstract void TextWrite(CommandState pCommandState, string pText);
        protected internal abstract void TextWrite(CommandState pCommandState, string pText, double pLeading);
        protected internal abstract void TextWrite(CommandState pCommandState, string pText, double pCharSpace, 
                                                             double pWordSpace, double pHoriScale, double pRise);
        protected internal abstract void TextWriteLn(CommandState pCommandState, string pText);
        protected internal abstract void TextWriteFormat(CommandState pCommandState, string pText);
        protected internal abstract void TextWriteLns(CommandState pCommandState, string pText);
        protected internal abstract void TextEnd(CommandState pCommandState);

        /// <summary>
        /// Images are named by a file path, either inline or as a separate image, and UserCommand
        /// passes an arbitrary command string.
        /// </summary>
        protected internal abstract void PutImageInline(CommandState pCommandState, string pFileName);
        protected internal abstract void PutImage(CommandState pCommandState, string pFileName);
        protected internal abstract void UserCommand(CommandState pCommandState, string pCommand);
        protected internal abstract void Push(CommandState pCommandState);
        protected internal abstract void Pop(CommandState pPop);

        public ATSChannel()
        {
        }

        /// <summary>
        /// Capability flags that a subclass can override to return true; the base class returns
        /// false for both.
        /// </summary>
        protected internal virtual bool UseSimpleText { get { return false; } }
        protected internal virtual bool ImageRequiresMoveTo { get { return false; } }
    }

    /// <summary>
    /// Mutable state handed to every ATSChannel call, with public fields that are read and written
    /// directly.
    /// </summary>
    public class CommandState
    {
        public float Height;
        public float Width;
        public string FileName;
        public string PathName;
        /// <summary>
        /// The current drawing and text positions, each starting at the origin.
        /// </summary>
        public Mirilix.Core.Graphics.BBPointF MoveTo = new Mirilix.Core.Graphics.BBPointF(0, 0);
        public Mirilix.Core.Graphics.BBPointF MoveToText = new Mirilix.Core.Graphics.BBPointF(0, 0);
        public int StrokeAlpha = 255;       // Stroke transparency from 0 to 255
        public int FillAlpha = 255;         // Fill transparency from 0 to 255
        public bool TransparentColorSet = false;
        public int TransparentColorR;
        public int TransparentColorG;
        public int TransparentColorB;
        public bool HighLighted = false;

        public CommandState()
        {
            FileName = "{FileName}";
            PathName = "{PathName}";
            // The transparent color starts as R 255, G 0, B 255, with TransparentColorSet false.
            TransparentColorSet = false;
            TransparentColorR = 255;
            TransparentColorG = 0;
            TransparentColorB = 255;
            HighLighted = false;
        }

        /// <summary>
        /// Clears only the per-drawing values. Height, Width, FileName, PathName and the
        /// transparent color settings survive a Reset.
        /// </summary>
        public void Reset()
        {
            MoveTo = new Mirilix.Core.Graphics.BBPointF(0, 0);
            MoveToText = new Mirilix.Core.Graphics.BBPointF(0, 0);
            StrokeAlpha = 255;
            FillAlpha = 255;
            HighLighted = false;
        }

        /// <summary>
        /// Flips a y value within the Height: with Height 792, y 100 becomes 692 and y 0 becomes
        /// 792.
        /// </summary>
        public float TranslateY(float pY)
        {
            return Height - pY;
        }
    }
}
