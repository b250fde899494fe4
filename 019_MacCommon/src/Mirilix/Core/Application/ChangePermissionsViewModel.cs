/*
 * Holds the state of a dialog that sets a document's open password, permissions password, allowed
 * actions and cipher, and manages saved settings through IChangePermissionsManager. The
 * constructor reads the document's current passwords and flags, then places that state first in
 * the manager's list under the custom name. Every setter goes through Changed, which notifies
 * bindings, refreshes MessageLabel and re-queries the three commands, so OK's enabled state
 * follows PasswordProblem. Apply writes the passwords, flags and cipher to the document. Save and
 * Delete work through the dialog service and hand the whole list back to the manager.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework;
using Mirilix.PDF;
using Mirilix.PDF.Security;
using Resources = Mirilix.Apple.Resources.Resources;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// The change-permissions dialog: an open password, a permissions password with what it
    /// limits, the cipher, and the saved settings. The document's current protection opens as the
    /// first, unsaved "custom" setting. OK applies the choice to the document; it is possible only
    /// while each password asked for is given and typed the same twice.
    /// </summary>
    public class ChangePermissionsViewModel : BaseViewModel
    {
        /// <summary>
        /// Stored by position as the int ChangePermissionsModel.PrintingQuality, so LowResolution
        /// is 0 and HighResolution is 1. A model read without that element has 0 and loads as
        /// LowResolution.
        /// </summary>
        public enum Printing
        {
            LowResolution,
            HighResolution
        }

        /// <summary>
        /// Stored by position (0 to 3) as ChangePermissionsModel.ChangeType, so reordering the
        /// members changes what existing saved settings mean. ToFlags turns each member into PDF
        /// permission flags.
        /// </summary>
        public enum Changes
        {
            FillingInFormFieldsIncludingSigning,
            FillingInFormFieldsAndAddingMarkups,
            InsertDeleteRotatePages,
            AllModificationsExceptExtractingPages
        }

        readonly Document _document;
        readonly IChangePermissionsManager _manager;
        readonly IDocumentSecurityDialogService _dialogService;
        /// <summary>
        /// Handed to every RelayCommand and raised by Changed, so the commands re-check whether
        /// they can run after each property change.
        /// </summary>
        readonly CommandRequery _requery = new CommandRequery();

        bool _requirePassword;
        string _openPassword = string.Empty;
        string _openPasswordConfirm = string.Empty;
        bool _enablePermissions;
        string _masterPassword = string.Empty;
        string _masterPasswordConfirm = string.Empty;
        bool _allowPrinting = true;
        Printing _printingQuality = Printing.HighResolution;
        bool _allowChanges = true;
        Changes _changeType = Changes.AllModificationsExceptExtractingPages;
        bool _allowCopying = true;
        bool _allowExtracting = true;
        EncryptionLevelEnum _encryptionLevel = EncryptionLevelEnum.AES_128;
        /// <summary>
        /// Index into _manager.SavedModels, where entry 0 is the custom entry the constructor adds.
        /// </summary>
        int _currentSettingIndex;

        public ChangePermissionsViewModel(Document pDocument, IChangePermissionsManager pManager, IDocumentSecurityDialogService pDialogService)
        {
            _document = pDocument;
            _manager = pManager;
            _dialogService = pDialogService;

            OkPressedCommand = new RelayCommand(Apply, obj => PasswordProblem() == null, _requery);
            SavePressedCommand = new RelayCommand(Save, obj => true, _requery);
            DeletePressedCommand = new RelayCommand(Delete, obj => CanDelete(), _requery);

            // Without a document, every field keeps its declared default.
            if (_document != null)
            {
                var flags = _document.DocSecurityFlags;
                _requirePassword = _document.SecurityUserPasswordSet;
                _enablePermissions = _document.SecurityOwnerPasswordSet;
                // A document without flags keeps every action allowed.
                if (flags != null)
                {
                    _allowPrinting = flags.CanPrint;
                    // Changes count as allowed if any kind of change is. ChangeType and
                    // PrintingQuality are not read from the flags and keep their defaults.
                    _allowChanges = flags.CanEdit || flags.CanComment || flags.CanFillFormFields || flags.CanAssembleDocument;
                    _allowCopying = flags.CanCopy;
                    _allowExtracting = flags.CanExtract;
                }
            }
            // Built only after the fields are read, so the custom entry records the document's
            // current state. ToModel copies no passwords into it.
            _manager.AddFirstModel(ToModel(Resources.StrNewCustom));
            _currentSettingIndex = 0;
        }

        public ICommand OkPressedCommand { get; private set; }

        public ICommand SavePressedCommand { get; private set; }

        public ICommand DeletePressedCommand { get; private set; }

        public List<string> SavedSettings
        {
            get { return _manager.SavedModels.Select(m => m.Name).ToList(); }
        }

        /// <summary>
        /// The saved setting shown; choosing one takes over its values (not its passwords).
        /// </summary>
        public int CurrentSettingIndex
        {
            get { return _currentSettingIndex; }
            set
            {
                // The index is stored even when it is out of range, for example -1 for no
                // selection. Only a valid index loads values, and CanDelete refuses the rest.
                _currentSettingIndex = value;
                if (value >= 0 && value < _manager.SavedModels.Count)
                {
                    // Load writes the fields directly, so the Changed(null) below is what
                    // refreshes every binding at once.
                    Load(_manager.SavedModels[value]);
                }
                Changed(null);
            }
        }

        public bool RequirePassword
        {
            get { return _requirePassword; }
            set { _requirePassword = value; Changed("RequirePassword"); }
        }

        public string OpenPassword
        {
            get { return _openPassword; }
            // A null from the view is stored as an empty string, so the Length check in
            // PasswordProblem never meets null.
            set { _openPassword = value ?? string.Empty; Changed("OpenPassword"); }
        }

        public string OpenPasswordConfirm
        {
            get { return _openPasswordConfirm; }
            set { _openPasswordConfirm = value ?? string.Empty; Changed("OpenPasswordConfirm"); }
        }

        public bool EnablePermissions
        {
            get { return _enablePermissions; }
            // Uses a null name because the *Enabled properties and MessageLabel depend on this
            // value too.
            set { _enablePermissions = value; Changed(null); }
        }

        public string MasterPassword
        {
            get { return _masterPassword; }
            set { _masterPassword = value ?? string.Empty; Changed("MasterPassword"); }
        }

        public string MasterPasswordConfirm
        {
            get { return _masterPasswordConfirm; }
            set { _masterPasswordConfirm = value ?? string.Empty; Changed("MasterPasswordConfirm"); }
        }

        public bool AllowPrinting
        {
            get { return _allowPrinting; }
            // Null name because PrintingQualityEnabled depends on this value.
            set { _allowPrinting = value; Changed(null); }
        }

        public Printing PrintingQuality
        {
            get { return _printingQuality; }
            set { _printingQuality = value; Changed("PrintingQuality"); }
        }

        public bool AllowChanges
        {
            get { return _allowChanges; }
            // Null name because ChangeTypeEnabled depends on this value.
            set { _allowChanges = value; Changed(null); }
        }

        public Changes ChangeType
        {
            get { return _changeType; }
            set { _changeType = value; Changed("ChangeType"); }
        }

        public bool AllowCopying
        {
            get { return _allowCopying; }
            set { _allowCopying = value; Changed("AllowCopying"); }
        }

        public bool AllowExtracting
        {
            get { return _allowExtracting; }
            set { _allowExtracting = value; Changed("AllowExtracting"); }
        }

        public EncryptionLevelEnum EncryptionLevel
        {
            get { return _encryptionLevel; }
            set { _encryptionLevel = value; Changed("EncryptionLevel"); }
        }

        // The limits can be chosen only while a permissions password is asked for; the quality
        // and the kind of change only while printing and changes are allowed.
        public bool AllowPrintingEnabled => EnablePermissions;

        public bool PrintingQualityEnabled => EnablePermissions && AllowPrinting;

        public bool AllowChangesEnabled => EnablePermissions;

        public bool ChangeTypeEnabled => EnablePermissions && AllowChanges;

        public bool AllowCopyingEnabled => EnablePermissions;

        public bool AllowExtractingEnabled => EnablePermissions;

        /// <summary>
        /// Why OK is not possible yet, or an empty string.
        /// </summary>
        public string MessageLabel
        {
            get { return PasswordProblem() ?? string.Empty; }
        }

        /// <summary>
        /// The open password is checked first, so its message wins when both have problems; a
        /// password not asked for is never checked. Example: open "a"/"a" and permissions on with
        /// an empty master password gives StrPasswordRequired from the master check.
        /// </summary>
        string PasswordProblem()
        {
            if (RequirePassword)
            {
                string problem = PasswordProblem(OpenPassword, OpenPasswordConfirm);
                if (problem != null)
                {
                    return problem;
                }
            }
            return EnablePermissions ? PasswordProblem(MasterPassword, MasterPasswordConfirm) : null;
        }

        /// <summary>
        /// A password asked for must be given and typed the same twice.
        /// </summary>
        static string PasswordProblem(string pPassword, string pConfirm)
        {
            // Emptiness is checked before matching, so two empty boxes report a missing password,
            // not a match.
            if (pPassword.Length == 0)
            {
                return Resources.StrPasswordRequired;
            }
            if (pPassword != pConfirm)
            {
                return Resources.StrPasswordsDontMatchError;
            }
            return null;
        }

        /// <summary>
        /// A named change also refreshes MessageLabel; a null name is the single notice for every
        /// dependent property. The requery comes last so the commands re-check against the updated
        /// values.
        /// </summary>
        void Changed(string pPropertyName)
        {
            NotifyPropertyChanged(pPropertyName);
            if (pPropertyName != null)
            {
                NotifyPropertyChanged("MessageLabel");
            }
            _requery.Raise();
        }

        /// <summary>
        /// What the chosen limits allow; without a permissions password everything is allowed.
        /// </summary>
        DocSecurityFlags ToFlags()
        {
            var flags = new DocSecurityFlags();
            if (!EnablePermissions)
            {
                return flags;
            }
            // Each Changes value grants a fixed set of flags. Form filling is granted for all but
            // InsertDeleteRotatePages. Comments are granted for markups and for all modifications.
            // Assembly is granted for page operations and for all modifications. Editing is
            // granted only for all modifications. Example: InsertDeleteRotatePages gives
            // CanAssembleDocument alone.
            flags.CanPrint = AllowPrinting;
            flags.CanCopy = AllowCopying;
            flags.CanExtract = AllowExtracting;
            flags.CanFillFormFields = AllowChanges && ChangeType != Changes.InsertDeleteRotatePages;
            flags.CanComment = AllowChanges && (ChangeType == Changes.FillingInFormFieldsAndAddingMarkups || ChangeType == Changes.AllModificationsExceptExtractingPages);
            flags.CanAssembleDocument = AllowChanges && (ChangeType == Changes.InsertDeleteRotatePages || ChangeType == Changes.AllModificationsExceptExtractingPages);
            flags.CanEdit = AllowChanges && ChangeType == Changes.AllModificationsExceptExtractingPages;
            return flags;
        }

        void Apply(object pParameter)
        {
            // Repeats the OK command's check, so a direct call with a password problem changes
            // nothing.
            if (_document == null || PasswordProblem() != null)
            {
                return;
            }
            // A password not asked for goes in as null, whatever text is still in its boxes.
            _document.SetSecurity(RequirePassword ? OpenPassword : null, EnablePermissions ? MasterPassword : null, ToFlags(), EncryptionLevel);
            _document.IsDirty = true;
            _dialogService.PresentSetPolicyConfirmWithSuppression();
        }

        /// <summary>
        /// Passwords are left out, so saved settings and the custom entry never carry them.
        /// </summary>
        IChangePermissionsModel ToModel(string pName)
        {
            return new ChangePermissionsModel
            {
                Name = pName,
                RequirePassword = RequirePassword,
                EnablePermissions = EnablePermissions,
                AllowPrinting = AllowPrinting,
                PrintingQuality = (int)PrintingQuality,
                AllowChanges = AllowChanges,
                ChangeType = (int)ChangeType,
                AllowCopying = AllowCopying,
                AllowExtracting = AllowExtracting,
                EncryptionLevel = EncryptionLevel
            };
        }

        /// <summary>
        /// Sets fields without their setters, so no notices go out here; the CurrentSettingIndex
        /// setter sends one for all.
        /// </summary>
        void Load(IChangePermissionsModel pModel)
        {
            _requirePassword = pModel.RequirePassword;
            _enablePermissions = pModel.EnablePermissions;
            _allowPrinting = pModel.AllowPrinting;
            _printingQuality = (Printing)pModel.PrintingQuality;
            _allowChanges = pModel.AllowChanges;
            _changeType = (Changes)pModel.ChangeType;
            _allowCopying = pModel.AllowCopying;
            _allowExtracting = pModel.AllowExtracting;
            _encryptionLevel = pModel.EncryptionLevel;
        }

        void Save(object pParameter)
        {
            // The first callback saves under the chosen name; the second tells the dialog whether
            // that name is already taken.
            _dialogService.PresentSavePresetName(pName =>
            {
                var models = _manager.SavedModels;
                // Removing same-named entries first makes a save under an existing name replace
                // it. The new entry always goes last, and the index then points to it.
                models.RemoveAll(m => m.Name == pName);
                models.Add(ToModel(pName));
                // Assigned back as a whole, which works whether SavedModels hands out the stored
                // list or a copy.
                _manager.SavedModels = models;
                _currentSettingIndex = models.Count - 1;
                // A named notice, so MessageLabel is refreshed and the commands are re-checked.
                Changed("SavedModels");
            }, pName => _manager.SavedModels.Exists(m => m.Name == pName));
        }

        bool CanDelete()
        {
            // The custom entry is recognised by its name, so any saved setting with that same name
            // can't be deleted either.
            return _currentSettingIndex >= 0 && _currentSettingIndex < _manager.SavedModels.Count
                && _manager.SavedModels[_currentSettingIndex].Name != Resources.StrNewCustom;
        }

        void Delete(object pParameter)
        {
            if (!CanDelete())
            {
                return;
            }
            // Captured before the warning, so the confirmed deletion removes this very entry even
            // if the index has changed meanwhile.
            var model = _manager.SavedModels[_currentSettingIndex];
            _dialogService.PresentDeleteWarning(model.Name, () =>
            {
                var models = _manager.SavedModels;
                models.Remove(model);
                _manager.SavedModels = models;
                // After a deletion the index returns to the first entry.
                _currentSettingIndex = 0;
                Changed("SavedModels");
            });
        }
    }
}
