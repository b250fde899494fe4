using System;
#if __IOS__ || __MACOS__
using Foundation;
#endif
using System.Runtime.Serialization;


namespace Mirilix.Studio.HttpServices
{
#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class GetProjectStatisticsRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicProjectID;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class GetProjectUserAccessSettingsRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicProjectID;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class GetProjectUserPrivilegesRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicProjectID;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class GetProjectsJoinedRequest
	{
		[DataMember]
		public String UserToken;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class GetProjectsOwnedRequest
	{
		[DataMember]
		public String UserToken;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class GetSessionAttendeesRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String MeetingID;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class GetSessionChatHistoryRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String MeetingID;
		[DataMember]
		public Int32? count;
		[DataMember]
		public Boolean? desc;
		[DataMember]
		public Int32? fromID;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class GetSessionDocumentInfoRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicSessionID;
		[DataMember]
		public Int32 DocumentID;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class GetSessionDocumentsRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String MeetingID;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class GetSessionGroupsRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicSessionID;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class GetSessionPermissionsRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicSessionID;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class GetSessionRestrictedUsersRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicSessionID;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class GetSessionUserPrivilegesRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicSessionID;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class GetStudioConfigurationRequest
	{
		[DataMember]
		public String UserToken;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class CreateSessionRequest
	{
		[DataMember]
		public String Name;
		[DataMember]
		public Int32 Notification;
		[DataMember]
		public Int32 RestrictAttendees;
		[DataMember]
		public Int32 Version;
		[DataMember]
		public String UserToken;
		[DataMember]
		public Int64? SessionEndDate;
		[DataMember]
		public Boolean Expired;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class GetIdentityRequest
	{
		[DataMember]
		public String UserToken;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class GetAlertsRequest
	{
		[DataMember]
		public String UserToken;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class RegisterDeviceRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String UserAgent;
		[DataMember]
		public String DeviceToken;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class UnregisterDeviceRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String UserAgent;
		[DataMember]
		public String DeviceToken;
	}

	[DataContract(Namespace = "")]
	public class UpdateDeviceRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String OldDeviceToken;
		[DataMember]
		public String NewDeviceToken;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class CreateAccountRequest
	{
		[DataMember]
		public String DefaultName;
		[DataMember]
		public String Email;
		[DataMember]
		public String Language;
		[DataMember]
		public String Password;
		[DataMember]
		public Boolean ShowEmail;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class LostPasswordRequest
	{
		[DataMember]
		public String UserEmail;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class ChatRequest
	{
		[DataMember]
		public String ChatMessage;
		[DataMember]
		public String ChatType;
		[DataMember]
		public String DocumentID;
		[DataMember]
		public String PagePosition;
		[DataMember]
		public String PublicSessionID;
		[DataMember]
		public String ThreeDPosition;
		[DataMember]
		public String UserToken;
		[DataMember]
		public Int32[] markupIDs;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class GetUserSessionsRequest
	{
		[DataMember]
		public String UserToken;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class GetUserTokenRequest
	{
		[DataMember]
		public String UserEmail;
		[DataMember]
		public String UserPassword;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class InviteToProjectRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicProjectID;
		[DataMember]
		public String InviteeEmail;
		[DataMember]
		public String InviteMessage;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class InviteToSessionRequest
	{
		[DataMember]
		public String EmailList;
		[DataMember]
		public String InviteMessage;
		[DataMember]
		public String PublicSessionID;
		[DataMember]
		public String UserToken;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class JoinProjectRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicProjectID;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class LinkSessionToProjectRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicSessionID;
		[DataMember]
		public String PublicProjectID;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class ListProjectFolderContentsRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicProjectID;
		[DataMember]
		public Int32 FolderItemID;
		[DataMember]
		public Boolean Recursive;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class MoveMarkupRequest
	{
		[DataMember]
		public Int32 MarkupID;
		[DataMember]
		public Int32 AfterMarkupID;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class MoveProjectSubtreeRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicProjectID;
		[DataMember]
		public Int32 ProjectItemID;
		[DataMember]
		public Int32 DestinationFolderID;
		[DataMember]
		public String NewItemName;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class ProjectExistsRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicProjectID;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class RenameGroupRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String OldName;
		[DataMember]
		public String NewName;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class RenameProjectRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicProjectID;
		[DataMember]
		public String NewName;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class RenameProjectItemRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicProjectID;
		[DataMember]
		public Int32 ProjectItemID;
		[DataMember]
		public String NewName;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class SessionExistsRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicSessionID;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class UndoProjectItemCheckoutRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicProjectID;
		[DataMember]
		public Int32 ProjectItemID;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class UpdateGroupMembershipRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String GroupName;
		[DataMember]
		public String MemberEmail;
		[DataMember]
		public Boolean IsGroupMember;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class UpdateMarkupPopupRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public Int32 MarkupID;
		[DataMember]
		public String MarkupPopup;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class UpdateProjectGroupPermissionRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String GroupName;
		[DataMember]
		public String PublicProjectID;
		[DataMember]
		public Int32 PermissionType;
		[DataMember]
		public Int32 PermissionSetting;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class UpdateProjectPermissionRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicProjectID;
		[DataMember]
		public Int32 PermissionType;
		[DataMember]
		public Int32 PermissionSetting;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class UpdateProjectSettingsRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicProjectID;
		[DataMember]
		public Int32 AccessControlMode;
		[DataMember]
		public Boolean Notifications;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class UpdateProjectUserAccessRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String UserEmail;
		[DataMember]
		public String PublicProjectID;
		[DataMember]
		public Int32 Status;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class UpdateProjectUserPermissionRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String UserEmail;
		[DataMember]
		public String PublicProjectID;
		[DataMember]
		public Int32 PermissionType;
		[DataMember]
		public Int32 PermissionSetting;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class UpdateSessionGroupPermissionRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String GroupName;
		[DataMember]
		public String PublicSessionID;
		[DataMember]
		public Int32 PermissionType;
		[DataMember]
		public Int32 PermissionSetting;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class UpdateSessionPermissionRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicSessionID;
		[DataMember]
		public Int32 PermissionType;
		[DataMember]
		public Int32 PermissionSetting;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class UpdateSessionUserPermissionRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String UserEmail;
		[DataMember]
		public String PublicSessionID;
		[DataMember]
		public Int32 PermissionType;
		[DataMember]
		public Int32 PermissionSetting;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class Upload3DViewCancelRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicSessionID;
		[DataMember]
		public String UploadKey;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class Upload3DViewStartRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicSessionID;
		[DataMember]
		public Int32 DocumentID;
		[DataMember]
		public Int32 AnnotationXRef;
		[DataMember]
		public Int32 PageIndex;
		[DataMember]
		public String ViewName;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class UploadFileCancelRequest
	{
		[DataMember]
		public String Key;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class UploadFileStartRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicSessionID;
		[DataMember]
		public String FileName;
		[DataMember]
		public String Source;
		[DataMember]
		public Int32 Size;
		[DataMember]
		public String CRC;
		[DataMember]
		public DateTime created;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class UploadMarkupCancelRequest
	{
		[DataMember]
		public String Key;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class UploadMarkupResourceCancelRequest
	{
		[DataMember]
		public String Key;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class UploadMarkupResourceStartRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicSessionID;
		[DataMember]
		public Int32 DocumentID;
		[DataMember]
		public Int32 MarkupID;
		[DataMember]
		public Int32 Size;
		[DataMember]
		public String CRC;
		[DataMember]
		public String Name;
		[DataMember]
		public Int32 MarkupResourceID;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class UploadMarkupStartRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicSessionID;
		[DataMember]
		public Int32 DocumentID;
		[DataMember]
		public Int32 PageNumber;
		[DataMember]
		public Int32 Size;
		[DataMember]
		public String CRC;
		[DataMember]
		public String Type;
		[DataMember]
		public Int32 MarkupID;
	}

#if __IOS__ || __MACOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class UploadSequenceRequest
	{
		[DataMember]
		public String UserToken;
		[DataMember]
		public String PublicSessionID;
		[DataMember]
		public Int32 DocumentID;
		[DataMember]
		public String Xml;
		[DataMember]
		public Int32 SequenceID;
	}
}
