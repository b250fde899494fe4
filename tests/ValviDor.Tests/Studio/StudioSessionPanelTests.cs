/*
 * Checks the Studio session panel's view model: who may delete a session document, when following
 * an attendee is allowed, how leaving ends the following, and how a chat message is trimmed and
 * queued. The session is created with 7, and the tests treat that as the current user, comparing
 * it with the documents' uploader and the attendees' ids.
 */
using System.Collections.Generic;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges;
using Xunit;

namespace ValviDor.Tests.Studio
{
	public class StudioSessionPanelTests
	{
		/// <summary>
		/// Builds a document with the given id and name whose info records the uploader, which is
		/// the value the delete rule checks.
		/// </summary>
		static StudioSessionDocument Doc(int pId, string pName, int pUploader)
		{
			var doc = new StudioSessionDocument { Id = new SessionDocumentId(pId, pName) };
			doc.Info.data = new SessionDocumentData { UploaderID = pUploader };
			return doc;
		}

		[Fact]
		public void OnlyTheUploaderOrFullControlMayDeleteADocument()
		{
			var session = new StudioSession(7);
			var mine = Doc(1, "b.pdf", 7);
			var theirs = Doc(2, "a.pdf", 8);
			session.Documents.AddRange(new[] { mine, theirs });
			var vm = new StudioSessionViewModel { Session = session };

			// The list is ordered by name, so a.pdf comes first even though it was added second.
			Assert.Equal("a.pdf", vm.SessionDocumentList[0].Id.name);
			Assert.True(vm.DeleteDocumentCommand.CanExecute(mine));
			Assert.False(vm.DeleteDocumentCommand.CanExecute(theirs));
			// Asked without a document, as the rows do for their delete button.
			Assert.False(vm.DeleteDocumentCommand.CanExecute(null));

			// Full control lifts the uploader rule, both for another user's document and when no
			// document is given.
			vm.MyPermissions = new List<SessionPermissionType> { SessionPermissionType.FullControl };
			Assert.True(vm.DeleteDocumentCommand.CanExecute(theirs));
			Assert.True(vm.DeleteDocumentCommand.CanExecute(null));
			// Deleting removes the document both from the panel's list and from the session
			// itself.
			vm.DeleteDocumentCommand.ExecuteAsync(theirs).Wait();
			Assert.DoesNotContain(theirs, vm.SessionDocumentList);
			Assert.DoesNotContain(theirs, session.Documents);
		}

		[Fact]
		public void FollowingNeedsAnotherAttendeeWhoIsOnlineAndLeavingEndsIt()
		{
			var me = new StudioSessionAttendee { UserID = 7, Name = "me", Online = true };
			var away = new StudioSessionAttendee { UserID = 8, Name = "away" };
			var here = new StudioSessionAttendee { UserID = 9, Name = "here", Online = true };
			var vm = new StudioSessionViewModel { Session = new StudioSession(7) };
			vm.SessionAttendeesList.Add(me);
			vm.SessionAttendeesList.Add(away);
			vm.SessionAttendeesList.Add(here);
			int started = 0;
			vm.FollowingStarted += () => started++;

			// Following is refused for yourself and for an attendee who is offline.
			Assert.False(vm.FollowAttendeeCommand.CanExecute(me));
			Assert.False(vm.FollowAttendeeCommand.CanExecute(away));
			vm.FollowAttendeeCommand.Execute(here);
			Assert.Same(here, me.FollowTarget);
			Assert.Equal(1, started);

			// Leaving clears the follow target and the session, after which leaving again is
			// disabled.
			vm.LeaveSessionCommand.ExecuteAsync().Wait();
			Assert.Null(me.FollowTarget);
			Assert.Null(vm.Session);
			Assert.False(vm.LeaveSessionCommand.CanExecute(null));
		}

		[Fact]
		public void AChatWaitsInThePendingListAndABlankOneIsNotSent()
		{
			var vm = new StudioSessionViewModel { Session = new StudioSession(7) };
			vm.ChatMessage = "   ";
			// A message made only of spaces cannot be sent.
			Assert.False(vm.ChatCommand.CanExecute(null));

			vm.ChatMessage = " hello ";
			vm.ChatCommand.ExecuteAsync().Wait();
			// The message is queued after trimming, and the input text is cleared.
			Assert.Equal("hello", Assert.Single(vm.PendingList).Message);
			Assert.Equal(string.Empty, vm.ChatMessage);
		}
	}
}
