/*
 * Edits a link action in a panel of four radio rows (jump to a page, snapshot rectangle,
 * hyperlink, open a file), each row paired with an editor control placed to its right. The
 * constructor measures the localized row titles to size the radio cells, builds the matrix and the
 * four editors, lays them out with constraints, then calls LoadAction to fill the editors and the
 * radio choice from an existing action. Using an editor selects its row. CreateAction reads the
 * selected row's fixed identifier and builds a new AAction from that editor, or sets ErrorMsg and
 * returns null when the input is missing or invalid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AppKit;
using Mirilix.Core.Framework;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Actions;
using CoreGraphics;
using Foundation;
using Mac.Common.Application;
using MacUIControls;
using PlatformCommon;

namespace Mac.Common
{
    public class ActionView : AppKit.NSView
    {
        /// <summary>
        /// Set once in the constructor: the width is the widest localized title plus 20 and the
        /// height is CELL_HEIGHT. It serves both as the matrix cell size and in the layout
        /// constraints.
        /// </summary>
        private readonly CGSize CELL_SIZE;
        /// <summary>
        /// Height of each radio row; SetupConstraints centers the CONTROL_HEIGHT editors inside
        /// rows of this height.
        /// </summary>
        private const int CELL_HEIGHT = 40;
        public const int CONTROL_HEIGHT = 22;

        /// <summary>
        /// Fixed, unlocalized identifiers given to the radio cells. CreateAction switches on these,
        /// so the visible titles can be translated freely. OPEN is also the layout key of the
        /// open-file control.
        /// </summary>
        public const string JUMPTO = "Jump to";
        public const string SNAPSHOT = "Snapshot View";
        public const string HYPERLINK = "Hyperlink";
        public const string OPEN = "Open";

        /// <summary>
        /// Forwarded from the snapshot control's own OnGetRectangle by HandleOnGetRectangle.
        /// </summary>
        public event Handler OnGetRectangle;
        
        public ActionView(AAction pAction, Document pDoc)
        {
            List<string> controlNames = new List<string>();
            controlNames.Add(Mirilix.Apple.Resources.Resources.StrJumpto);
            controlNames.Add(Mirilix.Apple.Resources.Resources.StrSnapshotView);
            controlNames.Add(Mirilix.Apple.Resources.Resources.StrHyperlink);
            controlNames.Add(Mirilix.Apple.Resources.Resources.StrOpen);

            // Example: if the widest title measures 80 points, the cells become 100 by 40.
            var cellwidth = (int)TextRenderingUtilities.MeasureMaximumTextWidth(controlNames, false) + 20;

            CELL_SIZE = new CGSize(cellwidth, CELL_HEIGHT);
            TranslatesAutoresizingMaskIntoConstraints = false;

            // Document must be assigned before the setup calls, because SetupJumpToPage and
            // SetupOpenFileFolderControl both read it.
            Document = pDoc;

            // The radio matrix is built first because the editors' event handlers select its
            // cells. SetupConstraints runs last because it references every control.
            SetupRadioButton();
            SetupSnapShotControl();
            SetupJumpToPage();
            SetupHyperlinkField();
            SetupOpenFileFolderControl();

            SetupConstraints();

            ErrorMsg = string.Empty;
            // LoadAction runs only after every control exists; an action of an unrecognized type,
            // or null, leaves the editors as constructed.
            LoadAction(pAction);
        }
        
        #region Properties

        public Document Document
        {
            get;
            private set;
        }

        public AppKit.NSMatrix RadioButtons
        {
            get;
            private set;
        }

        public AppKit.NSTextField HyperlinkField
        {
            get;
            private set;
        }

        /// <summary>
        /// A flipped view puts the origin at the top-left corner, so y grows downward in the same
        /// top-to-bottom order as the rows.
        /// </summary>
        public override bool IsFlipped
        {
            get { return true; }
        }

        public JumpToPageControl JumpToPageControl
        {
            get;
            private set;
        }
        
        public OpenFileFolderControl OpenFileFolderControl
        {
            get;
            private set;
        }

        public SnapShotRectangleControl SnapShotRectangleControl
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Written only by a failing CreateAction and not reset by a later success, so it is
        /// meaningful only right after a null result.
        /// </summary>
        public string ErrorMsg
        {
            get;
            private set;
        }
        #endregion

        #region Controls

        private void SetupConstraints()
        {
            ConstraintUtilities.ApplyEqualHeightConstraint(this, RadioButtons, this);

            // The open-file control is keyed by the OPEN constant, so that value must remain a
            // valid visual-format name that matches the [Open] entries below.
            NSMutableDictionary viewNames = NSMutableDictionary.FromObjectsAndKeys(new NSObject[] { RadioButtons, HyperlinkField, JumpToPageControl, OpenFileFolderControl, SnapShotRectangleControl }, new NSString[] { new NSString("Radio"), new NSString("Hyper"), new NSString("Jump"), new NSString(OPEN), new NSString("Snap") });
            // With 40-high rows and 22-high editors, the top margin is (40-22)/2 = 9 and each gap
            // is 18. Editor n therefore spans 9+40n to 31+40n and sits centered in radio row n.
            // The editors must be listed in the same order as the matrix rows.
            NSLayoutConstraint[] verticalConstraints = NSLayoutConstraint.FromVisualFormat(string.Format("V:|-{2}-[Jump(=={0})]-{1}-[Snap(=={0})]-{1}-[Hyper(=={0})]-{1}-[Open(=={0})]", CONTROL_HEIGHT, CELL_SIZE.Height - CONTROL_HEIGHT, (CELL_SIZE.Height - CONTROL_HEIGHT) / 2), 0, null, viewNames);
            AddConstraints(verticalConstraints);
            
            // One horizontal rule per editor: the matrix keeps exactly the cell width, and the
            // editor stretches from it to the trailing edge with standard spacing.
            NSLayoutConstraint[] hConstraints = NSLayoutConstraint.FromVisualFormat(string.Format("|-[Radio(=={0})]-[Jump]-|", CELL_SIZE.Width), 0, null, viewNames);
            AddConstraints(hConstraints);
            
            NSLayoutConstraint[] hConstraints2 = NSLayoutConstraint.FromVisualFormat(string.Format("|-[Radio(=={0})]-[Snap]-|", CELL_SIZE.Width), 0, null, viewNames);
            AddConstraints(hConstraints2);

            NSLayoutConstraint[] hConstraints3 = NSLayoutConstraint.FromVisualFormat(string.Format("|-[Radio(=={0})]-[Hyper]-|", CELL_SIZE.Width), 0, null, viewNames);
            AddConstraints(hConstraints3);

            NSLayoutConstraint[] hConstraints4 = NSLayoutConstraint.FromVisualFormat(string.Format("|-[Radio(=={0})]-[Open]-|", CELL_SIZE.Width), 0, null, viewNames);
            AddConstraints(hConstraints4);
        }

        private void SetupRadioButton()
        {
            AppKit.NSButtonCell cell = new AppKit.NSButtonCell();
            cell.SetButtonType(AppKit.NSButtonType.Radio);
            // Radio mode allows only one selected cell at a time. The single prototype cell serves
            // all four rows, and constraints take over from the 120 by 160 frame.
            RadioButtons = new AppKit.NSMatrix(new CGRect(0f, 0f, 120f, 160f), AppKit.NSMatrixMode.Radio, cell, 4, 1);

            RadioButtons.CellSize = CELL_SIZE;
            RadioButtons.TranslatesAutoresizingMaskIntoConstraints = false;

            // Titles are the localized labels the user sees; the identifiers set below are what
            // CreateAction and the rest of the code compare against.
            JumpCell.Title = Mirilix.Apple.Resources.Resources.StrJumpto;
            SnapshotCell.Title = Mirilix.Apple.Resources.Resources.StrSnapshotView;
            HyperlinkCell.Title = Mirilix.Apple.Resources.Resources.StrHyperlink;
            OpenCell.Title = Mirilix.Apple.Resources.Resources.StrOpen;
            
            JumpCell.Identifier = JUMPTO;
            SnapshotCell.Identifier = SNAPSHOT;
            HyperlinkCell.Identifier = HYPERLINK;
            OpenCell.Identifier = OPEN;
            
            AddSubview(RadioButtons);
        }

        /// <summary>
        /// The indices 0 to 3 give the Jump, Snapshot, Hyperlink and Open cells, the same order as
        /// the editors in the vertical layout.
        /// </summary>
        private AppKit.NSCell OpenCell
        {
            get
            {
                return RadioButtons[0, 3];
            }
        }

        private AppKit.NSCell SnapshotCell
        {
            get
            {
                return RadioButtons[0, 1];
            }
        }

        private AppKit.NSCell JumpCell
        {
            get
            {
                return RadioButtons[0, 0];
            }
        }

        private AppKit.NSCell HyperlinkCell
        {
            get
            {
                return RadioButtons[0, 2];
            }
        }
        
        private void SetupHyperlinkField()
        {
            HyperlinkField = new AppKit.NSTextField();
            HyperlinkField.TranslatesAutoresizingMaskIntoConstraints = false;

            // Starting to type a URL selects the Hyperlink row, so CreateAction uses this field
            // without a separate click on the radio button.
            HyperlinkField.EditingBegan += delegate(Object sender, EventArgs e)
            {
                RadioButtons.SelectCell(HyperlinkCell);
            };

            AddSubview(HyperlinkField);
        }

        private void SetupJumpToPage()
        {
            List<Document> internalDocs = new List<Document>();
            // Lists each document in Core.Documents except new ones, but keeps this document even
            // when it is new.
            foreach (Document doc in Mirilix.Framework.Redline.Core.Documents)
            {
                if (!doc.IsNew || doc.Equals(Document))
                {
                    internalDocs.Add(doc);
                }
            }

            JumpToPageControl = new JumpToPageControl(internalDocs);
            JumpToPageControl.TranslatesAutoresizingMaskIntoConstraints = false;
            JumpToPageControl.OnItemSelected += HandleOnItemSelected;

            AddSubview(JumpToPageControl);
        }
        
        private void SetupOpenFileFolderControl()
        {
            OpenFileFolderControl = new OpenFileFolderControl(Document);
            OpenFileFolderControl.TranslatesAutoresizingMaskIntoConstraints = false;
            OpenFileFolderControl.OnFileSelected += HandleOnFileSelected;

            AddSubview(OpenFileFolderControl);
        }

        /// <summary>
        /// Runs when the jump control reports a selection and makes the Jump row the one
        /// CreateAction builds from.
        /// </summary>
        private void HandleOnItemSelected()
        {
            RadioButtons.SelectCell(JumpCell);
        }

        private void SetupSnapShotControl()
        {
            SnapShotRectangleControl = new SnapShotRectangleControl();
            SnapShotRectangleControl.TranslatesAutoresizingMaskIntoConstraints = false;

            SnapShotRectangleControl.OnGetRectangle += HandleOnGetRectangle;

            AddSubview(SnapShotRectangleControl);
        }

        /// <summary>
        /// Runs when a file is chosen and makes the Open row the selected one.
        /// </summary>
        private void HandleOnFileSelected() {
            RadioButtons.SelectCell(OpenCell);
        }

        /// <summary>
        /// Passes the snapshot control's request outward; nothing happens when this view's
        /// OnGetRectangle has no subscriber.
        /// </summary>
        private void HandleOnGetRectangle()
        {
            if (OnGetRectangle != null)
            {
                OnGetRectangle();
            }
        }
        #endregion


        #region Methods

        /// <summary>
        /// Builds a new action from the editor of the selected row. Each failure path sets ErrorMsg
        /// and returns null. The default branch returns null without setting it.
        /// </summary>
        public AAction CreateAction()
        {
            var selectedCell = RadioButtons.SelectedCell;

            // The switch uses the fixed Identifier, not the localized Title.
            switch (selectedCell.Identifier)
            {
                case HYPERLINK:
                        string hyperlink = HyperlinkField.StringValue;

                        if (String.IsNullOrEmpty(hyperlink))
                        {
                            ErrorMsg = Mirilix.Apple.Resources.Resources.ErrMsgChooseHyperlink;
                            return null;
                        }

                        ActionURI uriAction = AAction.CreateAction(Document, AAction.ActionTypeEnu.URI) as ActionURI;
                        uriAction.Edit(hyperlink);
                        return uriAction;
                case OPEN:
                    // The label holds a path relative to the document's folder. For a document at
                    // /docs/a.pdf and the label sub/b.pdf, the existence check runs on
                    // /docs/sub/b.pdf, while the action stores sub/b.pdf unchanged. If the label
                    // holds an absolute path, Path.Combine uses it as is.
                    string path = OpenFileFolderControl.FilenameLabel.StringValue;
                    string fullPath = Path.Combine(Path.GetDirectoryName(Document.BaseFileName), path);

                    if (!File.Exists(fullPath))
                    {
                        ErrorMsg = Mirilix.Apple.Resources.Resources.ErrMsgChooseValidFile;
                        return null;
                    }

                    var fileLaunchAction = AAction.CreateAction(Document, AAction.ActionTypeEnu.Launch) as ActionLaunch;

                    fileLaunchAction.Edit(path);
                    return fileLaunchAction;

                case JUMPTO:
                        var selectedDoc = JumpToPageControl.SelectedDocument;

                        if (selectedDoc == null)
                        {
                            ErrorMsg = Mirilix.Apple.Resources.Resources.ErrMsgNoValidDocuments;
                            return null;
                        }

                        // SelectedPageIndex indexes the chosen document's page list directly, and
                        // a null entry is reported as a bad page value.
                        var pageItem = selectedDoc.DocCatalog.Pages[JumpToPageControl.SelectedPageIndex];

                        if (pageItem == null)
                        {
                            ErrorMsg = Mirilix.Apple.Resources.Resources.ErrMsgBadPageValue;
                            return null;
                        }

                        AAction action;

                        // A target in this document gives a local GoTo, while any other document
                        // needs a remote GoTo. The overload that matches the created type sets the
                        // view.
                        if (Document.Equals(selectedDoc))
                        {
                            action = AAction.CreateAction(Document, AAction.ActionTypeEnu.GoTo);
                            EditJumpToPageAction(pageItem, action as ActionGoTo);
                        }
                        else
                        {
                            action = AAction.CreateAction(Document, AAction.ActionTypeEnu.GoToRemote);
                            EditJumpToPageAction(pageItem, action as ActionGoToR);
                        }

                        return action;
                case SNAPSHOT:
                        // Both a page and a non-empty rectangle are required. Only SetRectangle
                        // stores them, so they remain unset until it accepts a rectangle.
                        if (SnapShotRectangleControl.Page == null || SnapShotRectangleControl.Rectangle == BBRectangleF.Empty)
                        {
                            ErrorMsg = Mirilix.Apple.Resources.Resources.ErrMsgChooseRectangle;
                            return null;
                        }

                        var snapShotDoc = SnapShotRectangleControl.Page.Document;

                        // Same local-versus-remote split as the Jump case, using a FitR view of
                        // the stored rectangle.
                        if (Document.Equals(snapShotDoc))
                        {
                            ActionGoTo gotoAction = AAction.CreateAction(Document, AAction.ActionTypeEnu.GoTo) as ActionGoTo;
                            gotoAction.EditFitR(SnapShotRectangleControl.Page, SnapShotRectangleControl.Rectangle);
                            return gotoAction;
                        }
                        else
                        {
                            ActionGoToR gotoRAction = AAction.CreateAction(Document, AAction.ActionTypeEnu.GoToRemote) as ActionGoToR;
                            gotoRAction.EditFitR(SnapShotRectangleControl.Page, SnapShotRectangleControl.Rectangle, true);
                            return gotoRAction;
                        }
                default:
                        return null;
            }
        }

        /// <summary>
        /// Turns the chosen scale into a destination on pPage: Fit for fit page, FitH for fit
        /// width, or XYZ at the crop box's left and bottom with zoom 1 for actual size and zoom 0
        /// for inherit zoom. Any other scale leaves the action unedited. LoadFitXYZ recognizes
        /// exactly these XYZ values when reading an action back.
        /// </summary>
        private void EditJumpToPageAction(Page pPage, ActionGoTo pAction)
        {
            ScaleItem itemSelected = JumpToPageControl.SelectedScale;
            var cropBox = pPage.CropBox;
            
            switch (itemSelected.Scale)
            {
                case ScaleItem.ScaleItemEnum.FitPage:
                    pAction.EditFit(pPage);
                    break;

                case ScaleItem.ScaleItemEnum.ActualSize:
                    pAction.EditXYZ(pPage, new BBPointF(cropBox.Left, cropBox.Bottom), 1f);
                    break;

                case ScaleItem.ScaleItemEnum.FitWidth:
                    pAction.EditFitH(pPage, -32768f);
                    break;

                case ScaleItem.ScaleItemEnum.InheritZoom:
                    pAction.EditXYZ(pPage, new BBPointF(cropBox.Left, cropBox.Bottom), 0f);
                    break;
            }
        }

        /// <summary>
        /// Same scale mapping as the ActionGoTo overload, for remote actions, passing true as the
        /// extra argument to each edit call.
        /// </summary>
        private void EditJumpToPageAction(Page pPage, ActionGoToR pAction)
        {
            ScaleItem itemSelected = JumpToPageControl.SelectedScale;
            var cropBox = pPage.CropBox;
            
            switch (itemSelected.Scale)
            {
                case ScaleItem.ScaleItemEnum.FitPage:
                    pAction.EditFit(pPage, true);
                    break;

                case ScaleItem.ScaleItemEnum.ActualSize:
                    pAction.EditXYZ(pPage, new BBPointF(cropBox.Left, cropBox.Bottom), 1f, true);
                    break;

                case ScaleItem.ScaleItemEnum.FitWidth:
                    pAction.EditFitH(pPage, -32768f, true);
                    break;

                case ScaleItem.ScaleItemEnum.InheritZoom:
                    pAction.EditXYZ(pPage, new BBPointF(cropBox.Left, cropBox.Bottom), 0f, true);
                    break;
            }
        }

        /// <summary>
        /// Reached only for an ActionURI: selects the Hyperlink row and shows its URI.
        /// </summary>
        private void LoadHyperLink(AAction pAction)
        {
            RadioButtons.SelectCell(HyperlinkCell);
            HyperlinkField.StringValue = (pAction as ActionURI).URI;
        }
        
        /// <summary>
        /// Only path goes into the label; CreateAction later resolves that path against the
        /// document's folder.
        /// </summary>
        private void LoadOpenFile(AAction pAction)
        {
            RadioButtons.SelectCell(OpenCell);
            string path;
            string dir;
            (pAction as ActionLaunch).GetPath(out path, out dir);

            OpenFileFolderControl.FilenameLabel.StringValue = path;
        }

        /// <summary>
        /// Selects the Jump row and sets the page spinner to a one-based page number.
        /// </summary>
        private void LoadFit(Destination pDest)
        {
            RadioButtons.SelectCell(JumpCell);
            JumpToPageControl.PageUpDown.SetValue(GetDestinationPageIndex(pDest));
        }

        /// <summary>
        /// PDF FitR parameters come in left, bottom, right, top order. Any other count leaves the
        /// rectangle empty, which SetRectangle ignores, so only the Snapshot row gets selected.
        /// </summary>
        private void LoadFitR(Destination pDest)
        {
            RadioButtons.SelectCell(SnapshotCell);

            float[] dParam = pDest.Params;
            BBRectangleF rectangle = BBRectangleF.Empty;

            if (dParam.Length == 4)
            {
                float left = dParam[0];
                float bottom = dParam[1];
                float right = dParam[2];
                float top = dParam[3];

                // FromLTRB takes top before bottom, hence the reordering of the parameters.
                rectangle = BBRectangleF.FromLTRB(left, top, right, bottom);
            }

            SetRectangle(rectangle, pDest.Page);
        }

        /// <summary>
        /// Recognizes only the XYZ forms EditJumpToPageAction writes, where left and top equal the
        /// crop box's left and bottom. Zoom 1 then selects Actual Size and zoom 0 Inherit Zoom; any
        /// other zoom loads the page but keeps the current scale. Other positions, or a null page,
        /// load nothing.
        /// </summary>
        private void LoadFitXYZ(Destination pDest)
        {
            float[] dParam = pDest.Params;

            float left = dParam[0];
            float top = dParam[1];
            float zoom = dParam[2];

            if (pDest.Page != null)
            {
                var cropBox = pDest.Page.CropBox;
                if (BBMath.Equals(left, cropBox.Left) && BBMath.Equals(top, cropBox.Bottom))
                {
                    LoadFit(pDest);
                    if (BBMath.Equals(zoom, 1f))
                    {
                        JumpToPageControl.ScaleDropdown.SelectItem((new ScaleItem(ScaleItem.ScaleItemEnum.ActualSize).ToString()));
                    }
                    else if (BBMath.Equals(zoom, 0f))
                    {
                        JumpToPageControl.ScaleDropdown.SelectItem((new ScaleItem(ScaleItem.ScaleItemEnum.InheritZoom).ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// Fills the editors from an existing action according to its runtime type; a null action
        /// matches no branch.
        /// </summary>
        private void LoadAction(AAction pAction)
        {
            if (pAction as ActionURI != null)
            {
                LoadHyperLink(pAction);
            }
            else if (pAction as ActionLaunch != null)
            {
                LoadOpenFile(pAction);
            }
            else if ((pAction as ActionGoTo != null) || (pAction as ActionGoToR != null))
            {
                Destination dest = null;
                // Starts as the action's own document. For a remote action, TryLoadRemoteDocument
                // may replace it through ref; when that fails, dest stays null and nothing is
                // loaded.
                Document remoteDoc = pAction.Document;
               
                if (pAction as ActionGoTo != null)
                {
                    dest = (pAction as ActionGoTo).Destination;
                }
                else
                {
                    if ((pAction as ActionGoToR).TryLoadRemoteDocument(ref remoteDoc))
                    {
                        dest = (pAction as ActionGoToR).RemoteDestination;
                    }
                }

                if (dest != null)
                {
                    // The document dropdown is matched by file name alone.
                    JumpToPageControl.DocumentDropdown.SelectItem(Path.GetFileName(remoteDoc.FileName));

                    // Destination types not listed here only set the document dropdown and select
                    // no row or scale.
                    switch (dest.DesintationType)
                    {
                        case Destination.DestinationTypeEnu.Fit:
                            LoadFit(dest);
                            JumpToPageControl.ScaleDropdown.SelectItem(new ScaleItem(ScaleItem.ScaleItemEnum.FitPage).ToString());
                            break;
                            
                        case Destination.DestinationTypeEnu.FitR:
                            LoadFitR(dest);
                            break;

                        case Destination.DestinationTypeEnu.FitH:
                        case Destination.DestinationTypeEnu.FitBH:
                            LoadFit(dest);
                            JumpToPageControl.ScaleDropdown.SelectItem((new ScaleItem(ScaleItem.ScaleItemEnum.FitWidth)).ToString());
                            break;

                        case Destination.DestinationTypeEnu.XYZ:
                            LoadFitXYZ(dest);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Converts the zero-based page index into the one-based number the spinner shows: index 2
        /// gives 3, and a missing page gives 1.
        /// </summary>
        private int GetDestinationPageIndex(Destination pDestination)
        {
            if (pDestination.Page != null)
            {
                return pDestination.Page.Index + 1;
            }
            return 1;
        }
        #endregion Methods

        /// <summary>
        /// Public entry for a snapshot rectangle in PDF space. An empty rectangle or a null page is
        /// ignored. Otherwise the Snapshot row is selected, the rectangle and page are stored for
        /// CreateAction, and a summary label is built.
        /// </summary>
        public void SetRectangle(BBRectangleF pRect, Page pPage)
        {
            if (pRect != BBRectangleF.Empty && pPage != null)
            {
                RadioButtons.SelectCell(SnapshotCell);
                SnapShotRectangleControl.Rectangle = pRect;
                SnapShotRectangleControl.Page = pPage;

                // Position and size are shown in the application's display units, while the stored
                // rectangle stays in PDF units. Example label for the page at index 2: P:3 X:12.5
                // Y:40.0 W:100.0 H:20.0 D:plan.pdf.
                var renderedBounds = AApplicationMac.Core.UnitsManager.GetPDFToUnits(pPage, pRect);
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append("P:");
                sb.Append(pPage.Index + 1);
                sb.Append(" X:");
                sb.Append(renderedBounds.X.ToString("0.0"));
                sb.Append(" Y:");
                sb.Append(renderedBounds.Y.ToString("0.0"));
                sb.Append(" W:");
                sb.Append(renderedBounds.Width.ToString("0.0"));
                sb.Append(" H:");
                sb.Append(renderedBounds.Height.ToString("0.0"));
                sb.Append(" D:");
                sb.Append(Path.GetFileName(pPage.Document.BaseFileName));

                SnapShotRectangleControl.RectLabel.StringValue = sb.ToString();
            }
        }
    }
}
