using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.ViewModels;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Framework.Util;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.Utilities;
using Mirilix.Studio.HttpServices;
using Newtonsoft.Json;
using AppleResources = Mirilix.Apple.Resources.Resources;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Signing in to a Studio server (with e-mail and password, through OpenID, or offline with
    /// the PIN kept for the account), creating an account, asking for a lost password, and the
    /// server profiles as the user manages them. The profiles are kept in the user defaults, their remembered
    /// passwords and the offline PINs in the keychain.
    /// </summary>
    public partial class StudioViewModel
    {
        const string ServersDefaultsKey = "StudioServers";
        const string ActiveServerDefaultsKey = "StudioActiveServer";

        /// <summary>
        /// The sign-in dialog's state for the server in use, its commands signing in over this
        /// view model.
        /// </summary>
        public LoginDialogViewModel CreateLoginDialogViewModel()
        {
            var login = new LoginDialogViewModel(ServerManager);
            var active = ServerManager.Active;
            if (active != null)
            {
                login.Username = active.ServerEmail;
                login.Password = active.ServerPassword;
                login.RememberPassword = !string.IsNullOrEmpty(active.ServerPassword);
            }
            login.UseOpenID = Descriptor?.ServerProvider?.OpenIDAuthenticationOnly == true;
            login.FocusUsername = string.IsNullOrEmpty(login.Username);
            login.LoginCommandAsync = new AsyncCommand(o => Login(login, o as string), this);
            login.RequestLostPasswordCommand = new RelayCommand(o => RequestLostPassword(login), this);
            login.PresentCreateAccountDialogCommand = new RelayCommand(o => PresentCreateAccount(o as Func<Task>), this);
            return login;
        }

        /// <summary>
        /// Signs the user in to pServer, which becomes the server in use; a refusal throws a
        /// LegacyStudioException.
        /// </summary>
        public async Task SignIn(string pServer, string pEmail, string pPassword)
        {
            await SignedIn(pServer, await AuthenticatedConnection.SignIn(new StudioEndpoint(pServer), pEmail, pPassword), pEmail);
        }

        /// <summary>
        /// Signs the user in to pServer through the server's OpenID provider, in the browser dialog;
        /// gives back the e-mail signed in with, or null when the dialog was closed first.
        /// </summary>
        async Task<string> SignInWithOpenID(string pServer)
        {
            var openID = await Descriptor.StudioBehaviors.OpenIDAuthenticator.SignIn();
            if (openID == null)
            {
                return null;
            }
            await SignedIn(pServer, await AuthenticatedConnection.SignInWithOpenID(new StudioEndpoint(pServer), openID.Token), openID.User);
            return openID.User;
        }

        async Task SignedIn(string pServer, AuthenticatedConnection pConnection, string pEmail)
        {
            var identity = await pConnection.GetIdentity();
            OnMain(() =>
            {
                SetActive(pServer);
                StudioUser = new StudioUser(pConnection, identity.EmailAddress ?? pEmail, identity.DefaultName);
                Online = true;
            });
        }

        /// <summary>
        /// The sign-in dialog's OK: signs in, keeps the server profile (with the password when it
        /// is to be remembered) and closes the dialog. A refusal is shown and thrown on, which
        /// leaves the dialog open.
        /// </summary>
        async Task Login(LoginDialogViewModel pLogin, string pPassword)
        {
            pLogin.IsBusy = true;
            string email = pLogin.Username;
            try
            {
                if (!pLogin.UseOpenID)
                {
                    await SignIn(pLogin.ServerURL, pLogin.Username, pPassword);
                }
                else if ((email = await SignInWithOpenID(pLogin.ServerURL)) == null)
                {
                    // The browser dialog was closed: the sign-in dialog stays open.
                    OnMain(() => pLogin.IsBusy = false);
                    return;
                }
            }
            catch (LegacyStudioException ex)
            {
                // The server cannot be reached: with a PIN kept for the account, the user may
                // sign in offline instead.
                if (ex.InnerException is System.Net.Http.HttpRequestException && ReadSecret("OfflinePIN", pLogin.ServerURL, pLogin.Username) != null)
                {
                    OnMain(() =>
                    {
                        pLogin.IsBusy = false;
                        SetActive(pLogin.ServerURL);
                        Dialogs.DismissLoginDialog();
                        PresentOfflineLogin(pLogin.Username);
                    });
                    return;
                }
                await Dialogs.PresentMessage(ex.Message);
                OnMain(() => pLogin.IsBusy = false);
                throw;
            }
            OnMain(() =>
            {
                pLogin.IsBusy = false;
                var profile = FindOrAddServer(ServerManager, pLogin.ServerURL);
                profile.ServerEmail = email;
                profile.ServerPassword = pLogin.RememberPassword ? pPassword : null;
                ServerManager.Active = profile;
                SaveServers();
                Dialogs.DismissLoginDialog();
            });
        }

        async void RequestLostPassword(LoginDialogViewModel pLogin)
        {
            try
            {
                await AuthenticatedConnection.RequestLostPassword(new StudioEndpoint(pLogin.ServerURL), pLogin.Username);
                await Dialogs.PresentMessage(string.Format(AppleResources.StudioLostPasswordEmailSentMessage, pLogin.Username));
            }
            catch (LegacyStudioException ex)
            {
                await Dialogs.PresentMessage(ex.Message);
            }
        }

        /// <summary>
        /// The create-account dialog, for the server in use: the account is created and signed in
        /// to; back to signing in, the sign-in dialog opens again with pCallback.
        /// </summary>
        void PresentCreateAccount(Func<Task> pCallback)
        {
            var account = new CreateAccountViewModel();
            account.CreateAccountCommand = new RelayCommand(o => CreateAccount(account, o as PasswordValidator), this);
            account.PresentLoginDialogCommand = new RelayCommand(o => Dialogs.PresentLoginDialog(CreateLoginDialogViewModel(), o as Func<Task>), this);
            Dialogs.PresentCreateAccountDialog(account, pCallback);
        }

        async void CreateAccount(CreateAccountViewModel pAccount, PasswordValidator pPassword)
        {
            if (pPassword == null || !pPassword.IsValid)
            {
                await Dialogs.PresentMessage(AppleResources.StrPasswordsDontMatchError);
                return;
            }
            string server = ServerManager.Active?.ServerURL;
            OnMain(() => pAccount.IsBusy = true);
            try
            {
                await AuthenticatedConnection.CreateAccount(new StudioEndpoint(server), new CreateAccountRequest
                {
                    Email = pAccount.Username,
                    Password = pPassword.Password,
                    DefaultName = string.IsNullOrEmpty(pAccount.DefaultNameForSession) ? pAccount.Username : pAccount.DefaultNameForSession,
                    Language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
                });
                await SignIn(server, pAccount.Username, pPassword.Password);
                OnMain(() =>
                {
                    var profile = FindOrAddServer(ServerManager, server);
                    profile.ServerEmail = pAccount.Username;
                    profile.ServerPassword = pAccount.RememberPassword ? pPassword.Password : null;
                    SaveServers();
                    Dialogs.DismissCreateAccountDialog();
                });
            }
            catch (LegacyStudioException ex)
            {
                await Dialogs.PresentMessage(ex.Message);
            }
            finally
            {
                OnMain(() => pAccount.IsBusy = false);
            }
        }

        /// <summary>
        /// The manage-servers dialog's state over the server list: add and edit open the server
        /// sheet, remove takes any profile but the one in use, and save keeps the list.
        /// </summary>
        StudioManageServersViewModel CreateManageServersViewModel()
        {
            var manage = new StudioManageServersViewModel(ServerManager);
            // A change of selection (or list) tells the edit and remove commands to check again.
            var requery = new CommandRequery();
            manage.PropertyChanged += (s, e) => requery.Raise();
            manage.LaunchAddServerCommand = new RelayCommand(o => Dialogs.PresentAddServerDialog(EditServer(manage, null)), this);
            manage.LaunchEditServerCommand = new RelayCommand(o => Dialogs.PresentEditServerDialog(EditServer(manage, manage.SelectedServer)),
                o => manage.SelectedServer != null, requery);
            manage.RemoveServerCommand = new RelayCommand(o =>
            {
                ServerManager.Servers.Remove(manage.SelectedServer);
                manage.SelectedServer = null;
                manage.ServerManager = ServerManager;
            }, o => manage.SelectedServer != null && manage.SelectedServer != ServerManager.Active, requery);
            manage.SaveCommand = new RelayCommand(o => SaveServers(), this);
            return manage;
        }

        /// <summary>
        /// The server sheet's state for pServer, or for a new profile when it is null. Finishing
        /// stores the address, e-mail and password; a new profile joins the list, and becomes the
        /// one in use while no server is.
        /// </summary>
        AddOrEditServerViewModel EditServer(StudioManageServersViewModel pManage, ServerConfig pServer)
        {
            var edit = new AddOrEditServerViewModel(pServer == null ? AppleResources.StrAdd : AppleResources.StrEdit)
            {
                ServerURL = pServer?.ServerURL,
                ServerEmail = pServer?.ServerEmail,
                ServerPassword = pServer?.ServerPassword,
                HasPassword = !string.IsNullOrEmpty(pServer?.ServerPassword),
                AccountIsOnline = pServer != null && pServer == ServerManager.Active && IsLoggedIn,
                IsActive = pServer != null && pServer == ServerManager.Active && !string.IsNullOrEmpty(pServer.ServerURL)
            };
            edit.FinishCommand = new RelayCommand(o =>
            {
                string url = edit.ServerURL?.Trim();
                if (string.IsNullOrEmpty(url))
                {
                    return;
                }
                var server = pServer ?? new ServerConfig();
                server.ServerURL = url;
                server.ServerEmail = edit.ServerEmail;
                server.ServerPassword = string.IsNullOrEmpty(edit.ServerPassword) ? null : edit.ServerPassword;
                var active = ServerManager.Active;
                if (pServer == null)
                {
                    ServerManager.Servers.Add(server);
                    // The blank profile stands for "no server chosen yet": the first server added replaces it.
                    if (active == null || string.IsNullOrEmpty(active.ServerURL))
                    {
                        ServerManager.Servers.Remove(active);
                        ServerManager.Active = server;
                        SetActive(url);
                    }
                }
                pManage.ServerManager = ServerManager;
            }, this);
            // The server's HTTP service has no operation that changes a password.
            edit.ChangePasswordCommand = new RelayCommand(o => { }, o => false, this);
            return edit;
        }

        /// <summary>
        /// The profiles kept from an earlier run (their passwords from the keychain), and the
        /// server that was in use.
        /// </summary>
        ServerList LoadServers()
        {
            var list = new ServerList();
            var defaults = global::Foundation.NSUserDefaults.StandardUserDefaults;
            string kept = defaults.StringForKey(ServersDefaultsKey);
            if (!string.IsNullOrEmpty(kept))
            {
                foreach (var server in JsonConvert.DeserializeObject<List<ServerConfig>>(kept))
                {
                    server.ServerPassword = ReadSecret("Password", server.ServerURL, server.ServerEmail);
                    list.Servers.Add(server);
                }
            }
            if (ActiveServer == null)
            {
                ActiveServer = defaults.StringForKey(ActiveServerDefaultsKey);
            }
            return list;
        }

        /// <summary>
        /// Keeps the profiles (without the blank one) and the server in use; the passwords go to
        /// the keychain.
        /// </summary>
        void SaveServers()
        {
            var kept = new List<ServerConfig>();
            foreach (var server in ServerManager.Servers)
            {
                if (!string.IsNullOrEmpty(server.ServerURL))
                {
                    WriteSecret("Password", server.ServerURL, server.ServerEmail, server.ServerPassword);
                    kept.Add(new ServerConfig { ServerURL = server.ServerURL, ServerEmail = server.ServerEmail });
                }
            }
            var defaults = global::Foundation.NSUserDefaults.StandardUserDefaults;
            defaults.SetString(JsonConvert.SerializeObject(kept), ServersDefaultsKey);
            defaults.SetString(ActiveServer ?? string.Empty, ActiveServerDefaultsKey);
            defaults.Synchronize();
        }

        /// <summary>
        /// The account the offline PIN belongs to: the signed-in user's, else the one last used on
        /// the server in use.
        /// </summary>
        string OfflineAccount
        {
            get { return StudioUser?.Email ?? ServerManager.Active?.ServerEmail; }
        }

        /// <summary>
        /// True when an offline PIN is kept for the account on the server in use.
        /// </summary>
        public bool HasOfflinePin
        {
            get { return ReadSecret("OfflinePIN", ActiveServer, OfflineAccount) != null; }
        }

        /// <summary>
        /// Keeps the offline PIN for the account on the server in use (only its hash is kept).
        /// </summary>
        void SetOfflinePin(string pPin)
        {
            WriteSecret("OfflinePIN", ActiveServer, OfflineAccount, HashPin(OfflineAccount, pPin));
        }

        /// <summary>
        /// Signs pEmail in without the server, with the offline PIN kept for the account: the
        /// user works offline. False, and nobody signed in, when no PIN is kept or it differs.
        /// </summary>
        public bool SignInOffline(string pEmail, string pPin)
        {
            string kept = ReadSecret("OfflinePIN", ActiveServer, pEmail);
            if (kept == null || pPin == null || kept != HashPin(pEmail, pPin))
            {
                return false;
            }
            StudioUser = new StudioUser(null, pEmail, pEmail);
            Online = false;
            CurrentViewModel = RecentsViewModel;
            return true;
        }

        /// <summary>
        /// The offline sign-in dialog for pEmail's account on the server in use; OK signs in with
        /// the PIN typed.
        /// </summary>
        public void PresentOfflineLogin(string pEmail)
        {
            var login = new DialogOfflineLoginViewModel(pEmail, true);
            login.DialogService?.ShowModal(login, e =>
            {
                if (e.Result == BBDialogResult.OK)
                {
                    SignInOffline(login.UserEmail, login.PIN);
                }
            });
        }

        static string HashPin(string pEmail, string pPin)
        {
            using (var sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes((pEmail ?? string.Empty).ToLowerInvariant() + "\n" + pPin)));
            }
        }

        static string SecretAccount(string pKind, string pServer, string pEmail)
        {
            return "Studio" + pKind + ":" + pServer + ":" + (pEmail ?? string.Empty).ToLowerInvariant();
        }

        static string ReadSecret(string pKind, string pServer, string pEmail)
        {
            byte[] secret;
            var status = global::Security.SecKeyChain.FindGenericPassword(global::Foundation.NSBundle.MainBundle.BundleIdentifier, SecretAccount(pKind, pServer, pEmail), out secret);
            return status == global::Security.SecStatusCode.Success ? Encoding.UTF8.GetString(secret) : null;
        }

        static void WriteSecret(string pKind, string pServer, string pEmail, string pSecret)
        {
            var record = new global::Security.SecRecord(global::Security.SecKind.GenericPassword)
            {
                Service = global::Foundation.NSBundle.MainBundle.BundleIdentifier,
                Account = SecretAccount(pKind, pServer, pEmail)
            };
            global::Security.SecKeyChain.Remove(record);
            if (!string.IsNullOrEmpty(pSecret))
            {
                global::Security.SecKeyChain.AddGenericPassword(record.Service, record.Account, Encoding.UTF8.GetBytes(pSecret));
            }
        }

        static void OnMain(Action pAction)
        {
            MainThreadInvoker.ExecuteInvokeOnMainThread(pAction);
        }
    }
}
