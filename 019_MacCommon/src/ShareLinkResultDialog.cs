/*
 * Shows the link created for a shared file: the project name, file name and link are read from the
 * view model once, at construction. There is no PropertyChanged subscription, so later changes in
 * the view model do not reach this panel. SetupUI relabels the OK button as Close, builds and adds
 * the single information section, and then lays it out. A left-side button copies the captured
 * link to the pasteboard through the exported CopyLink selector.
 */
using System.Collections.Generic;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModels.Studio;
using Foundation;
using Mac.Common.Application;
using MacUIControls;

namespace Mac.Common
{
    /// <summary>
    /// A panel showing the link created for sharing a file.
    /// </summary>
    public class ShareLinkResultDialog : BBPanel
    {

        #region Members

        // Constant member variables

        private readonly string FILE_NAME;
        private readonly string PROJECT_NAME;
        /// <summary>
        /// Snapshot of ShareLink taken in the constructor. Both the label and the copy button use
        /// this value.
        /// </summary>
        private readonly string LINK;
        private readonly string FILE_NAME_LABEL = Resources.StrFileNameColon;
        private readonly string PROJECT_NAME_LABEL = Resources.StrProjectNameColon;
        private readonly string LINK_LABEL = Resources.StrLinkColon;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ShareLinkResultDialog" /> class.
        /// </summary>
        /// <param name="pViewModel">
        /// The view model containing data and business logic to control this share result dialog.
        /// </param>
        public ShareLinkResultDialog(ShareLinkViewModel pViewModel) : base(Resources.StrShareFile)
        {
            // These values are read before SetupUI because the labels are built from them.
            ViewModel = pViewModel;
            PROJECT_NAME = ViewModel.CurrentProject.Info.Name;
            FILE_NAME = ViewModel.CurrentNode.ProjectFile.Info.Name;
            LINK = ViewModel.ShareLink;

            SetupUI();
        }

        #endregion

        #region Properties

        private ShareLinkViewModel ViewModel { get; set; }

        public NSView LinkInformationSection { get; private set; }
        public BBLabel ProjectNameLabel { get; private set; }
        public BBLabel ProjectName { get; private set; }
        public BBLabel FileNameLabel { get; private set; }
        public BBLabel FileName { get; private set; }
        public BBLabel LinkLabel { get; private set; }
        public BBLabel Link { get; private set; }
        public NSButton CopyLinkToShare { get; private set; }


        #endregion

        #region Protected Overrides

        // Width in pixels of the panel
        protected override int Width
        {
            get { return 450; }
        }

        /// <summary>
        /// Each read of this property builds a new button and replaces CopyLinkToShare with it. The
        /// selector string must match the Export name on CopyLinkAction.
        /// </summary>
        protected override List<NSButton> LeftSideButtons
        {
            get
            {
                List<NSButton> buttons = new List<NSButton>();

                CopyLinkToShare = new NSButton
                {
                    Title = Resources.CopyLinkToShare,
                    TranslatesAutoresizingMaskIntoConstraints = false,
                    BezelStyle = NSBezelStyle.Rounded,
                    Target = this,
                    Action = new ObjCRuntime.Selector("CopyLink")
                };

                buttons.Add(CopyLinkToShare);

                return buttons;
            }
        }

        #endregion

        #region Setup

        private void SetupUI()
        {
            // Only the title changes; what the button does is left to the base panel.
            OKButton.Title = Resources.Close;

            InitializeFileInformation();
            LayoutUI();
        }

        private void InitializeFileInformation()
        {
            LinkInformationSection = new NSView { TranslatesAutoresizingMaskIntoConstraints = false };

            ProjectNameLabel = new BBLabel(PROJECT_NAME_LABEL) { TranslatesAutoresizingMaskIntoConstraints = false };
            ProjectName = new BBLabel(PROJECT_NAME) { TranslatesAutoresizingMaskIntoConstraints = false, LineBreakMode = NSLineBreakMode.CharWrapping };
            FileNameLabel = new BBLabel(FILE_NAME_LABEL) { TranslatesAutoresizingMaskIntoConstraints = false };
            FileName = new BBLabel(FILE_NAME) { TranslatesAutoresizingMaskIntoConstraints = false, LineBreakMode = NSLineBreakMode.CharWrapping };
            LinkLabel = new BBLabel(LINK_LABEL) { TranslatesAutoresizingMaskIntoConstraints = false };
            Link = new BBLabel(LINK) { TranslatesAutoresizingMaskIntoConstraints = false };

            // The names wrap at the link's measured width plus 50. For example, a link measuring
            // 300 makes the names wrap at 350 points; the link label itself has no wrap width set.
            int maxWidth =
                TextRenderingUtilities.MeasureMaximumTextWidth(new List<string> { LINK }) + 50;

            ProjectName.PreferredMaxLayoutWidth = maxWidth;
            FileName.PreferredMaxLayoutWidth = maxWidth;

            LinkInformationSection.AddSubview(ProjectNameLabel);
            LinkInformationSection.AddSubview(ProjectName);
            LinkInformationSection.AddSubview(FileNameLabel);
            LinkInformationSection.AddSubview(FileName);
            LinkInformationSection.AddSubview(LinkLabel);
            LinkInformationSection.AddSubview(Link);

            // The section is added before LayoutUI runs, so it sits between the title and the
            // button strip when the constraints are applied.
            AddSection(LinkInformationSection, Resources.StrLinkInformation, TitleField, 0, ButtonStrip, false);
        }

        private void LayoutUI()
        {

            // Views and keys pair up by position. The keys must match the names used in the format
            // strings.
            var elementsDictionary = NSMutableDictionary.FromObjectsAndKeys(
                new NSView[]
                {
                    LinkInformationSection,
                    ProjectNameLabel,
                    ProjectName,
                    FileNameLabel,
                    FileName,
                    LinkLabel,
                    Link
                },
                new NSString[]
                {
                    new NSString("LinkInformationSection"),
                    new NSString("ProjectNameLabel"),
                    new NSString("ProjectName"),
                    new NSString("FileNameLabel"),
                    new NSString("FileName"),
                    new NSString("LinkLabel"),
                    new NSString("Link")
                });

            // file info vertical
            var fileInfoVConstraints = NSLayoutConstraint.FromVisualFormat("V:|[ProjectNameLabel]-5-[FileNameLabel]-5-[LinkLabel]|", 0, null, elementsDictionary);
            // Both columns are pinned at the top and the bottom, so the section's height follows
            // the three rows.
            LinkInformationSection.AddConstraints(fileInfoVConstraints);

            var projNameVConstraints = NSLayoutConstraint.FromVisualFormat("V:|[ProjectName]-5-[FileName]-5-[Link]|", 0, null, elementsDictionary);
            LinkInformationSection.AddConstraints(projNameVConstraints);

            // file info horizontal
            var projNameHConstraints = NSLayoutConstraint.FromVisualFormat("H:|-[ProjectNameLabel]-[ProjectName]-|", 0, null, elementsDictionary);
            LinkInformationSection.AddConstraints(projNameHConstraints);

            var fileNameHConstraints = NSLayoutConstraint.FromVisualFormat("H:|-[FileNameLabel]-[FileName]-|", 0, null, elementsDictionary);
            LinkInformationSection.AddConstraints(fileNameHConstraints);

            var linkHConstraints = NSLayoutConstraint.FromVisualFormat("H:|-[LinkLabel]-[Link]-|", 0, null, elementsDictionary);
            LinkInformationSection.AddConstraints(linkHConstraints);

            // align left
            LinkInformationSection.AddConstraint(NSLayoutConstraint.Create(FileName, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ProjectName, NSLayoutAttribute.Left, 1, 0));
            // The link lines up with the file name, which lines up with the project name, so all
            // values share one left edge.
            LinkInformationSection.AddConstraint(NSLayoutConstraint.Create(Link, NSLayoutAttribute.Left, NSLayoutRelation.Equal, FileName, NSLayoutAttribute.Left, 1, 0));

        }

        /// <summary>
        /// The name must stay equal to the selector set on the copy button, or clicks will not
        /// reach this method.
        /// </summary>
        [Export("CopyLink")]
        public void CopyLinkAction()
        {
            // Copies the link captured at construction.
            AApplicationMac.Core.Pasteboard.SetText(LINK);
        }

        #endregion
    }
}
