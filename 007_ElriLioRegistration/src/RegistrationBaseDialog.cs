/*
 * Base panel for registration dialogs. It places a logo image on the left and a fixed-width info
 * view on the right, between the panel's title and its buttons. The constructor builds both views
 * and lets subclasses fill the info view through the virtual InitRegistrationInfoView. Only then
 * does it add the info view to the content view and apply the constraints. UpdateUI copies
 * product, trial and version text from _dataLicense, which a subclass must set before calling it.
 */
namespace ElriLio.Registration
{
    using Mirilix.Core.Registration;
    using Foundation;
    using MacUIControls;
    using System;

    public class RegistrationBaseDialog : BBPanel
    {
        /// <summary>
        /// Two thirds of the panel width, using integer division: a width of 500 gives 1000 / 3 =
        /// 333.
        /// </summary>
        protected readonly int _registrationInfoWidth;
        /// <summary>
        /// Must be non-null whenever UpdateUI runs.
        /// </summary>
        protected IDataLicense _dataLicense;

        public RegistrationBaseDialog(string pTitle) : base(pTitle)
        {
            // Computed first because LayoutSubviews reads it at the end of this constructor.
            this._registrationInfoWidth = (2 * base.Width) / 3;
            this.InitBBLogoView();
            this.RegistrationInfoView = new AppKit.NSView();
            this.RegistrationInfoView.TranslatesAutoresizingMaskIntoConstraints = false;
            // This virtual call runs an override before the derived constructor body, so the
            // override must not depend on state that body sets.
            this.InitRegistrationInfoView();
            this.ContentView.AddSubview(this.RegistrationInfoView);
            // Comes last because both views must already be inside ContentView. Auto Layout
            // rejects constraints between views that share no common ancestor.
            this.LayoutSubviews();
        }

        private void InitBBLogoView()
        {
            // Looks up RegistrationLogo.bmp in the main bundle. NSBundle returns null when the
            // file is absent.
            string str = NSBundle.MainBundle.PathForResource("RegistrationLogo", "bmp");
            this.BBLogoView = new AppKit.NSImageView();
            this.BBLogoView.TranslatesAutoresizingMaskIntoConstraints = false;
            this.BBLogoView.Image = new AppKit.NSImage(str);
            this.ContentView.AddSubview(this.BBLogoView);
        }

        /// <summary>
        /// The default layout stacks product (bold, 13 pt), version, subtitle and trial-limit
        /// labels down from the top of the info view.
        /// </summary>
        protected virtual void InitRegistrationInfoView()
        {
            this.ProductLabel = new BBLabel(string.Empty);
            this.ProductLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            this.ProductLabel.Font = AppKit.NSFont.BoldSystemFontOfSize(13f);
            this.RegistrationInfoView.AddSubview(this.ProductLabel);
            base.AddStandardHeightConstraint(this.RegistrationInfoView, this.ProductLabel);
            base.AddFullWidthConstraint(this.RegistrationInfoView, this.ProductLabel, 20);
            this.RegistrationInfoView.AddConstraint(AppKit.NSLayoutConstraint.Create(this.ProductLabel, AppKit.NSLayoutAttribute.Top, AppKit.NSLayoutRelation.Equal, this.RegistrationInfoView, AppKit.NSLayoutAttribute.Top, 1f, 0f));
            this.VersionLabel = new BBLabel(string.Empty);
            this.VersionLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            this.RegistrationInfoView.AddSubview(this.VersionLabel);
            base.AddStandardHeightConstraint(this.RegistrationInfoView, this.VersionLabel);
            base.AddFullWidthConstraint(this.RegistrationInfoView, this.VersionLabel, 20);
            base.LayoutViewBelowView(this.RegistrationInfoView, this.VersionLabel, this.ProductLabel);
            this.SubtitleLabel = new BBLabel(string.Empty);
            this.SubtitleLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            this.RegistrationInfoView.AddSubview(this.SubtitleLabel);
            base.AddStandardHeightConstraint(this.RegistrationInfoView, this.SubtitleLabel);
            base.AddFullWidthConstraint(this.RegistrationInfoView, this.SubtitleLabel, 20);
            base.LayoutViewBelowView(this.RegistrationInfoView, this.SubtitleLabel, this.VersionLabel);
            this.TrialLimitLabel = new BBLabel(string.Empty);
            this.TrialLimitLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            this.TrialLimitLabel.LineBreakMode = AppKit.NSLineBreakMode.ByWordWrapping;
            this.TrialLimitLabel.UsesSingleLineMode = false;
            this.RegistrationInfoView.AddSubview(this.TrialLimitLabel);
            // Sets a minimum height of 40 with no second view, so the wrapped trial text can grow
            // taller.
            this.RegistrationInfoView.AddConstraint(AppKit.NSLayoutConstraint.Create(this.TrialLimitLabel, AppKit.NSLayoutAttribute.Height, AppKit.NSLayoutRelation.GreaterThanOrEqual, null, AppKit.NSLayoutAttribute.Height, 1f, 40f));
            base.AddFullWidthConstraint(this.RegistrationInfoView, this.TrialLimitLabel, 20);
            base.LayoutViewBelowView(this.RegistrationInfoView, this.TrialLimitLabel, this.SubtitleLabel);
        }

        private void LayoutSubviews()
        {
            AppKit.NSView[] views = new AppKit.NSView[] { this.BBLogoView, this.RegistrationInfoView };
            NSString[] keys = new NSString[] { new NSString("logo"), new NSString("info") };
            NSMutableDictionary viewsDictionary = NSMutableDictionary.FromObjectsAndKeys(views, keys);
            // With a width of 333 the format is "H:|-[logo][info(==333)]|". The logo sits a
            // standard space from the leading edge, and the info view follows with no gap and
            // reaches the trailing edge. The logo takes whatever width is left.
            AppKit.NSLayoutConstraint[] constraints = AppKit.NSLayoutConstraint.FromVisualFormat(string.Format("H:|-[logo][info(=={0})]|", this._registrationInfoWidth), AppKit.NSLayoutFormatOptions.None, null, viewsDictionary);
            this.ContentView.AddConstraints(constraints);
            // Both views are pinned vertically between the title and the buttons.
            base.LayoutViewBelowTitle(this.BBLogoView);
            base.LayoutViewBelowTitle(this.RegistrationInfoView);
            base.LayoutViewAboveButtons(this.BBLogoView);
            base.LayoutViewAboveButtons(this.RegistrationInfoView);
        }

        public BBLabel ProductLabel { get; private set; }

        public BBLabel SubtitleLabel { get; private set; }

        public BBLabel TrialLimitLabel { get; private set; }

        public BBLabel VersionLabel { get; private set; }

        public AppKit.NSImageView BBLogoView { get; private set; }

        public AppKit.NSView RegistrationInfoView { get; private set; }

        protected virtual void UpdateUI()
        {
            this.ProductLabel.StringValue = this._dataLicense.ProductName;
            this.SubtitleLabel.StringValue = this._dataLicense.TrialSubtitle;
            // Splits on the four literal characters backslash, r, backslash, n, not on a CR LF
            // pair, and keeps the first piece. Text without that sequence is used whole.
            this.TrialLimitLabel.StringValue = this._dataLicense.InfoFormated.Split(new string[] { "\\r\\n" }, StringSplitOptions.None)[0];
            this.VersionLabel.StringValue = RegistrationStrings.MsgVersion + ": " + this._dataLicense.VersionNumberStringFormated;
        }
    }
}
