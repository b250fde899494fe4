using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using AppKit;
using Mac.Common;
using MacUIControls;
using Mac.Common.UI.Common.Dialogs.Studio;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.Utilities;
using StudioServer;
using ValviDor.Tests.Launch;
using Xunit;

namespace ValviDor.Tests.Studio
{
	/// <summary>
	/// Signing in to Studio from the launched program, against stubs/StudioServer hosted in this process; the
	/// program reaches it through VALVIDOR_STUDIO_SERVER whatever server name the user gives.
	/// </summary>
	[Collection("Launched")]
	public class StudioSignInTests
	{
		const string Server = "studio.test";
		const string Email = "ann@studio.test";
		static StudioServerHost s_server;

		static StudioViewModel Studio => Launched.Core.StudioViewModel;

		static void Start()
		{
			if (s_server == null)
			{
				s_server = StudioServerHost.StartAsync(0, Email + ":secret:Ann").GetAwaiter().GetResult();
				Environment.SetEnvironmentVariable(StudioEndpoint.ServerSetting, s_server.Address);
			}
			Launched.Start();
		}

		[Fact]
		public void AddAServerSignInWithItsPasswordOnTheStudioTabAndSignOut()
		{
			Start();
			// Preferences > Studio > Manage Servers…, Add: the sheet's fields (clicked) take the server's address and e-mail
			// as typed.
			var manage = Modal<ManageServersDialog>(() => Studio.ShowManageServersViewCommand.Execute(null));
			var servers = Launched.OnMain(() => Studio.ServerManager);
			Launched.OnMain(() =>
			{
				foreach (string url in new[] { Server, "spare.test" })
				{
					manage.Add();
					var sheet = manage.AttachedSheet;
					var fields = Views<BBLabelWithTextField>(sheet.ContentView).ToList();
					foreach (var (field, text) in new[] { (fields[0], url), (fields[1], Email) })
					{
						Jobs.KeyboardShortcutJobTests.ClickIn(field.TextField);
						Jobs.KeyboardShortcutJobTests.Type(text);
					}
					((BBPanel)sheet).OkPressed();
				}
				// Selecting a row enables Edit, and Remove for a server not in use; the spare one is removed.
				Assert.False(manage.EditServerButton.Enabled);
				manage.ServerListTable.TableView.SelectRow(servers.Servers.IndexOf(servers.Active), false);
				Assert.True(manage.EditServerButton.Enabled);
				Assert.False(manage.RemoveServerButton.Enabled);
				manage.ServerListTable.TableView.SelectRow(servers.Servers.FindIndex(s => s.ServerURL == "spare.test"), false);
				Assert.True(manage.EditServerButton.Enabled && manage.RemoveServerButton.Enabled);
				manage.RemoveServerButton.PerformClick(null);
				manage.OkPressed();
			});
			Assert.DoesNotContain(servers.Servers, s => s.ServerURL == "spare.test");
			Assert.Contains(Launched.OnMain(() => Studio.ServerManager.Servers.Select(s => s.ServerURL).ToList()), s => s == Server);
			Assert.Contains(Server, Launched.OnMain(() => Foundation.NSUserDefaults.StandardUserDefaults.StringForKey("StudioServers")));

			// The Studio tab's Sign In: a wrong password is refused with the program's message, the right one signs in.
			var tab = Launched.OnMain(() => Launched.Core.StudioTabViewModel);
			var login = Modal<StudioLoginDialog>(() => tab.LoginCommand.Execute(null));
			Assert.Equal(Email, Launched.OnMain(() => login.EmailTextField.StringValue));
			// Lost password for her address: the server takes the request and the program says the message was sent.
			var shown = new System.IO.StringWriter();
			var output = Console.Out;
			Console.SetOut(System.IO.TextWriter.Synchronized(shown));
			NSApplication.QueueAnswers("OK", "OK");
			Launched.OnMain(() => login.LostPasswordButton.PerformClick(null));
			Wait(() => shown.ToString().Contains(string.Format(Mirilix.Apple.Resources.Resources.StudioLostPasswordEmailSentMessage, Email)));
			Assert.Contains(Email, s_server.LostPasswordRequests);
			SignIn(login, "wrong");
			Console.SetOut(output);
			Assert.Contains(new LegacyStudioException(StudioServerHost.ErrorWrongEmailOrPassword).Message, shown.ToString());
			Assert.False(Launched.OnMain(() => Studio.IsLoggedIn));
			Assert.Same(login, Launched.OnMain(() => NSApplication.SharedApplication.ModalWindow));
			SignIn(login, "secret");
			Assert.True(Launched.OnMain(() => tab.IsLoggedIn));
			Assert.Equal("Ann", Launched.OnMain(() => Studio.StudioUser.Name));
			Assert.Equal(Email + " (" + Server + ")", Launched.OnMain(() => tab.TextSignIn));

			Launched.OnMain(() => tab.LogoutCommand.Execute(null));
			Assert.False(Launched.OnMain(() => tab.IsLoggedIn));
			Assert.Null(Launched.OnMain(() => tab.ProjectList));

			// Sign In's Create New Account: the e-mail, the password twice and the name typed in their fields, each clicked at
			// its place, make the account and sign in to it.
			login = Modal<StudioLoginDialog>(() => tab.LoginCommand.Execute(null));
			var create = Modal<CreateAccountDialog>(() => login.CreateAccount());
			Launched.OnMain(() =>
			{
				foreach (var (field, text) in new[] { (create.UsernameField, "bo@example.test"), (create.PasswordField, "pw"), (create.ConfirmField, "pw"), (create.NameField, "Bo") })
				{
					Jobs.KeyboardShortcutJobTests.ClickIn(field.TextField);
					Jobs.KeyboardShortcutJobTests.Type(text);
				}
				create.OkPressed();
			});
			Wait(() => Launched.OnMain(() => Studio.IsLoggedIn));
			Assert.Equal(("bo@example.test", "Bo"), Launched.OnMain(() => (Studio.StudioUser.Email, Studio.StudioUser.Name)));
			Launched.OnMain(() => tab.LogoutCommand.Execute(null));
		}

		[Fact]
		public void SignInThroughTheServersOpenIDProviderOnTheStudioTab()
		{
			Start();
			const string user = "olga@openid.test";
			var provider = Launched.OnMain(() => Studio.Descriptor.ServerProvider);
			// The profile in use, as it was: signing in takes it for the server and the OpenID e-mail.
			var active = Launched.OnMain(() => Studio.ServerManager.Active);
			string url = active.ServerURL, email = active.ServerEmail, server = Launched.OnMain(() => Studio.ActiveServer);
			using (var openID = new ClientServers.OpenIdProvider(0, user))
			{
				Environment.SetEnvironmentVariable(StudioServerHost.OpenIDSetting, openID.DiscoveryAddress);
				// A deployment's setting: the server signs users in through its OpenID provider only.
				Launched.OnMain(() => provider.OpenIDAuthenticationOnly = true);
				try
				{
					var tab = Launched.OnMain(() => Launched.Core.StudioTabViewModel);
					var login = Modal<StudioLoginDialog>(() => tab.LoginCommand.Execute(null));
					Assert.False(Launched.OnMain(() => login.EmailTextField.Enabled));
					Launched.OnMain(() =>
					{
						Views<NSComboBox>(login.ContentView).Single().StringValue = Server;
						login.OkPressed();
					});
					Wait(() => Launched.OnMain(() => tab.IsLoggedIn));
					Assert.Equal(user + " (" + Server + ")", Launched.OnMain(() => tab.TextSignIn));
					Launched.OnMain(() => tab.LogoutCommand.Execute(null));

					// A token the provider did not give is refused.
					var refused = Assert.ThrowsAsync<LegacyStudioException>(() => AuthenticatedConnection.SignInWithOpenID(new StudioEndpoint(Server), "not.a.token")).GetAwaiter().GetResult();
					Assert.Equal(StudioServerHost.ErrorWrongEmailOrPassword, refused.ErrorCode);
				}
				finally
				{
					Launched.OnMain(() =>
					{
						provider.OpenIDAuthenticationOnly = false;
						active.ServerURL = url;
						active.ServerEmail = email;
						Studio.SetActive(server);
					});
					Environment.SetEnvironmentVariable(StudioServerHost.OpenIDSetting, null);
				}
			}
		}

		[Fact]
		public void AnOfflinePinOfFourDigitsIsKeptAndSignsInOffline()
		{
			Start();
			Launched.OnMain(() => Studio.SignIn(Server, Email, "secret")).GetAwaiter().GetResult();
			// Preferences > Studio > Offline Access…: "12x3" is no PIN, "1234" is set up and kept; its digits and Set Up
			// are clicked at their places. From the first digit, '1243' typed, Shift-Tab back to the first (its text
			// selected), '1234': each digit moves the keys on, even one typed over the same.
			var window = Modal<NSWindow>(() => Studio.ShowOfflineAccessViewCommand.Execute(null));
			var access = Launched.OnMain(() => (OfflineAccessViewController)window.ContentViewController);
			TypePin(access, "12x3");
			Assert.False(Launched.OnMain(() => access.SetupButton.Enabled));
			Launched.OnMain(() =>
			{
				Jobs.KeyboardShortcutJobTests.ClickIn(access.PinDigit1);
				Jobs.KeyboardShortcutJobTests.Type("1243\u0019\u0019\u00191234");
			});
			Assert.Equal("1234", Launched.OnMain(() => string.Concat(new[] { access.PinDigit1, access.PinDigit2, access.PinDigit3, access.PinDigit4 }.Select(d => d.StringValue))));
			Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(access.SetupButton));
			Wait(() => Launched.OnMain(() => Studio.HasOfflinePin));

			// Signed out, with the server out of reach: signing in offers the offline sign-in, where the PIN signs in.
			Launched.OnMain(() => Studio.SignOut(true));
			Assert.False(Launched.OnMain(() => Studio.SignInOffline(Email, "1243")));
			Environment.SetEnvironmentVariable(StudioEndpoint.ServerSetting, "http://127.0.0.1:9/");
			try
			{
				var login = Modal<StudioLoginDialog>(() => Launched.Core.StudioTabViewModel.LoginCommand.Execute(null));
				Launched.OnMain(() =>
				{
					Views<NSComboBox>(login.ContentView).Single().StringValue = Server;
					login.EmailTextField.StringValue = Email;
					Views<NSSecureTextField>(login.ContentView).Single().StringValue = "secret";
					login.OkPressed();
				});
				var offline = Modal<NSWindow>(null, login);
				var fields = Launched.OnMain(() => Views<ElriLio.UIControls.BBStyledTextField>(offline.ContentView).ToArray());
				Type(fields, Email + "1234");
				Launched.OnMain(() => Views<ElriLio.UIControls.BBStyledButton>(offline.ContentView).Last().PerformClick(null));
				Wait(() => Launched.OnMain(() => Studio.IsLoggedIn));
			}
			finally
			{
				Environment.SetEnvironmentVariable(StudioEndpoint.ServerSetting, s_server.Address);
			}
			Assert.False(Launched.OnMain(() => Studio.Online));
			Assert.Equal(Email, Launched.OnMain(() => Studio.StudioUser.Email));
			Launched.OnMain(() => Studio.SignOut(true));
		}

		/// <summary>Each digit clicked at its place, emptied and given its character by the keyboard.</summary>
		static void TypePin(OfflineAccessViewController pAccess, string pPin) => Launched.OnMain(() =>
		{
			foreach (var (digit, c) in new[] { pAccess.PinDigit1, pAccess.PinDigit2, pAccess.PinDigit3, pAccess.PinDigit4 }.Zip(pPin))
			{
				Jobs.KeyboardShortcutJobTests.ClickIn(digit);
				Jobs.KeyboardShortcutJobTests.Type(new string('\b', digit.StringValue.Length) + c);
			}
		});

		/// <summary>Types into the fields as the user does: the text's head into the first, then one character into
		/// each of the others.</summary>
		static void Type(NSTextField[] pFields, string pText)
		{
			Launched.OnMain(() =>
			{
				int head = pText.Length - (pFields.Length - 1);
				for (int i = 0; i < pFields.Length; i++)
				{
					pFields[i].StringValue = i == 0 ? pText.Substring(0, head) : pText.Substring(head + i - 1, 1);
					((EventHandler)typeof(NSTextField).GetField("Changed", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pFields[i]))?.Invoke(pFields[i], EventArgs.Empty);
				}
			});
		}

		internal static void SignIn(StudioLoginDialog pLogin, string pPassword)
		{
			Launched.OnMain(() =>
			{
				Views<NSSecureTextField>(pLogin.ContentView).Single().StringValue = pPassword;
				pLogin.OkPressed();
			});
			Wait(() => Launched.OnMain(() => NSApplication.SharedApplication.ModalWindow != pLogin || !LoginDialogViewModelOf(pLogin).IsBusy));
		}

		static LoginDialogViewModel LoginDialogViewModelOf(StudioLoginDialog pLogin) =>
			(LoginDialogViewModel)typeof(StudioLoginDialog).GetProperty("ViewModel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pLogin);

		/// <summary>Runs pOpen (if given) on the main thread, where a window other than pNot opens modally, and gives
		/// back that window.</summary>
		internal static T Modal<T>(Action pOpen, NSWindow pNot = null) where T : NSWindow
		{
			if (pOpen != null)
				NSApplication.SharedApplication.BeginInvokeOnMainThread(pOpen);
			T window = null;
			Wait(() => (window = Launched.OnMain(() => NSApplication.SharedApplication.ModalWindow as T)) != null && window != pNot);
			return window;
		}

		internal static void Wait(Func<bool> pDone)
		{
			for (int i = 0; i < 200 && !pDone(); i++)
				Thread.Sleep(50);
			Assert.True(pDone(), "timed out");
		}

		internal static IEnumerable<T> Views<T>(NSView pView) where T : NSView
		{
			foreach (var view in pView.Subviews)
			{
				if (view is T found)
					yield return found;
				foreach (var inner in Views<T>(view))
					yield return inner;
			}
		}
	}
}
