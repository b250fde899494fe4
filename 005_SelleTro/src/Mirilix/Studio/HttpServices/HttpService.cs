/*
 * Declares the WCF service contract for the server's sessions, documents, markups, files,
 * projects, groups, accounts and devices. Most operations take one request object and return a
 * response object of the matching name. Uploads work differently. Their metadata arrives in a POST
 * query string bound by a UriTemplate. Their content arrives in a trailing StreamAdaptor parameter
 * that the template leaves unbound, which the web programming model reads from the request body.
 * Several downloads return a StreamAdaptor directly instead of a response object. The static class
 * at the end records the query names of one upload as string constants.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Xml.XPath;
using System.Security.Authentication;
using System.ServiceModel;
using SelleTro;


namespace Mirilix.Studio.HttpServices
{
	/// <summary>
	/// Only members that carry OperationContract become service operations, and every member of
	/// this interface has one. Leaving the attribute's arguments empty lets WCF derive the contract
	/// name and namespace from its defaults.
	/// </summary>
	[ServiceContract()]
	public interface IHttpService
	{
		
		/// <summary>
		/// The plain operations share this shape: a single request object in, and a response type
		/// named after the operation out. They have no WebInvoke, so how they map onto HTTP or SOAP
		/// is decided by the endpoint binding, not here.
		/// </summary>
		[OperationContract()]
		GetDocumentSequencesResponse GetDocumentSequences(GetDocumentSequencesRequest request);
		
		[OperationContract()]
		DeleteSequenceResponse DeleteSequence(DeleteSequenceRequest request);
		
		/// <summary>
		/// UploadSequence takes a request object, unlike the streamed uploads further down, so its
		/// content travels inside that object rather than as a raw body.
		/// </summary>
		[OperationContract()]
		UploadSequenceResponse UploadSequence(UploadSequenceRequest request);
		
		[OperationContract()]
		GetUserTokenResponse GetUserToken(GetUserTokenRequest request);
		
		[OperationContract()]
		AccountExistsResponse AccountExists(AccountExistsRequest request);
		
		[OperationContract()]
		GetStudioConfigurationResponse GetStudioConfiguration(GetStudioConfigurationRequest request);
		
		[OperationContract()]
		DeleteMarkupResourceResponse DeleteMarkupResource(DeleteMarkupResourceRequest request);
		
		/// <summary>
		/// Each {name} in the template binds to the parameter spelled the same way. documentID,
		/// markupID, markupResourceID and size are converted from query text to int, so a request
		/// carrying size=abc fails conversion before this method is called. inputStream fills no
		/// template slot and is therefore read from the body.
		/// </summary>
		[OperationContract()]
		[System.ServiceModel.Web.WebInvoke(Method="POST", UriTemplate="UploadMarkupResource?userToken={userToken}&publicSessionID={publicSessionID}&documentID={documentID}&markupID={markupID}&markupResourceID={markupResourceID}&size={size}&crc={crc}&name={name}")]
		UploadMarkupResourceResponse UploadMarkupResource(string userToken, string publicSessionID, int documentID, int markupID, int markupResourceID, int size, string crc, string name, StreamAdaptor inputStream);
		
		/// <summary>
		/// The return value is the StreamAdaptor itself rather than a response object, so the
		/// content is the whole reply. DownloadMarkup, DownloadFile, DownloadProjectFile and
		/// Download3DView follow the same pattern.
		/// </summary>
		[OperationContract()]
		StreamAdaptor DownloadMarkupResource(DownloadMarkupResourceRequest request);
		
		[OperationContract()]
		UpdateMarkupPopupResponse UpdateMarkupPopup(UpdateMarkupPopupRequest request);
		
		[OperationContract()]
		MoveMarkupResponse MoveMarkup(MoveMarkupRequest request);
		
		[OperationContract()]
		GetMarkupResourcesResponse GetMarkupResources(GetMarkupResourcesRequest request);
		
		[OperationContract()]
		DeleteMarkupResponse DeleteMarkup(DeleteMarkupRequest request);
		
		/// <summary>
		/// Bound like UploadMarkupResource, but pageNumber and type take the place of
		/// markupResourceID and name. pageNumber must parse as int, while crc and type pass through
		/// as strings.
		/// </summary>
		[OperationContract()]
		[System.ServiceModel.Web.WebInvoke(Method="POST", UriTemplate="UploadMarkup?userToken={userToken}&publicSessionID={publicSessionID}&documentID={documentID}&markupID={markupID}&pageNumber={pageNumber}&size={size}&crc={crc}&type={type}")]
		UploadMarkupResponse UploadMarkup(string userToken, string publicSessionID, int documentID, int markupID, int pageNumber, int size, string crc, string type, StreamAdaptor inputStream);
		
		[OperationContract()]
		StreamAdaptor DownloadMarkup(DownloadMarkupRequest request);
		
		/// <summary>
		/// Unlike DownloadMarkup just above, this returns a response object rather than a stream.
		/// </summary>
		[OperationContract()]
		DownloadMarkupPageResponse DownloadMarkupPage(DownloadMarkupPageRequest request);
		
		[OperationContract()]
		GetDocumentMarkupsResponse GetDocumentMarkups(GetDocumentMarkupsRequest request);
		
		[OperationContract()]
		GetUserSessionsResponse GetUserSessions(GetUserSessionsRequest request);
		
		[OperationContract()]
		DeleteSessionResponse DeleteSession(DeleteSessionRequest request);
		
		[OperationContract()]
		GetSessionDocumentsResponse GetSessionDocuments(GetSessionDocumentsRequest request);
		
		[OperationContract()]
		GetSessionDocumentInfoResponse GetSessionDocumentInfo(GetSessionDocumentInfoRequest request);
		
		[OperationContract()]
		GetSessionChatHistoryResponse GetSessionChatHistory(GetSessionChatHistoryRequest request);
		
		[OperationContract()]
		GetSessionAttendeesResponse GetSessionAttendees(GetSessionAttendeesRequest request);
		
		[OperationContract()]
		GetSessionGroupsResponse GetSessionGroups(GetSessionGroupsRequest request);
		
		[OperationContract()]
		GetSessionUserPrivilegesResponse GetSessionUserPrivileges(GetSessionUserPrivilegesRequest request);
		
		[OperationContract()]
		GetSessionPermissionsResponse GetSessionPermissions(GetSessionPermissionsRequest request);
		
		[OperationContract()]
		UpdateSessionPermissionResponse UpdateSessionPermission(UpdateSessionPermissionRequest request);
		
		[OperationContract()]
		UpdateSessionUserPermissionResponse UpdateSessionUserPermission(UpdateSessionUserPermissionRequest request);
		
		[OperationContract()]
		UpdateSessionGroupPermissionResponse UpdateSessionGroupPermission(UpdateSessionGroupPermissionRequest request);
		
		/// <summary>
		/// Files can be removed either by name or by ID, through two separate operations and
		/// request types.
		/// </summary>
		[OperationContract()]
		DeleteFileByNameResponse DeleteFileByName(DeleteFileByNameRequest request);
		
		[OperationContract()]
		DeleteFileByIDResponse DeleteFileByID(DeleteFileByIDRequest request);
		
		/// <summary>
		/// created is bound as DateTime, so its query text must parse as a date and time or the
		/// call fails before reaching the method. fileName and source are plain strings, and an
		/// &amp; or = inside them must be percent-encoded or it splits the query.
		/// </summary>
		[OperationContract()]
		[System.ServiceModel.Web.WebInvoke(Method="POST", UriTemplate="UploadFile?userToken={userToken}&publicSessionID={publicSessionID}&fileName={fileName}&source={source}&size={size}&crc={crc}&created={created}")]
		UploadFileResponse UploadFile(string userToken, string publicSessionID, string fileName, string source, int size, string crc, DateTime created, StreamAdaptor inputStream);
		
		[OperationContract()]
		StreamAdaptor DownloadFile(DownloadFileRequest request);
		
		[OperationContract()]
		GetFilePropertiesResponse GetFileProperties(GetFilePropertiesRequest request);
		
		[OperationContract()]
		GetSessionRestrictedUsersResponse GetSessionRestrictedUsers(GetSessionRestrictedUsersRequest request);
		
		/// <summary>
		/// The only operation with no parameter: the call carries nothing and returns a
		/// GetVersionResponse.
		/// </summary>
		[OperationContract()]
		GetVersionResponse GetVersion();
		
		[OperationContract()]
		CreateGroupResponse CreateGroup(CreateGroupRequest request);
		
		[OperationContract()]
		UpdateGroupMembershipResponse UpdateGroupMembership(UpdateGroupMembershipRequest request);
		
		[OperationContract()]
		RenameGroupResponse RenameGroup(RenameGroupRequest request);
		
		[OperationContract()]
		DeleteGroupResponse DeleteGroup(DeleteGroupRequest request);
		
		[OperationContract()]
		GetGroupMembersResponse GetGroupMembers(GetGroupMembersRequest request);
		
		[OperationContract()]
		GetProjectGroupMembersResponse GetProjectGroupMembers(GetProjectGroupMembersRequest request);
		
		[OperationContract()]
		GetGroupsResponse GetGroups(GetGroupsRequest request);
		
		[OperationContract()]
		CreateProjectResponse CreateProject(CreateProjectRequest request);
		
		[OperationContract()]
		CreateProjectFolderResponse CreateProjectFolder(CreateProjectFolderRequest request);
		
		/// <summary>
		/// publicProjectID and projectItemID are bound as strings here, so no numeric conversion is
		/// applied to them, unlike the int IDs of the markup uploads. The checked-in content comes
		/// from the body.
		/// </summary>
		[OperationContract()]
		[System.ServiceModel.Web.WebInvoke(Method="POST", UriTemplate="CheckinProjectItem?userToken={userToken}&publicProjectID={publicProjectID}&projectItemID={projectItemID}&crc={crc}&comment={comment}")]
		CheckinProjectItemResponse CheckinProjectItem(string userToken, string publicProjectID, string projectItemID, string crc, string comment, StreamAdaptor inputStream);
		
		[OperationContract()]
		CheckoutProjectItemResponse CheckoutProjectItem(CheckoutProjectItemRequest request);
		
		[OperationContract()]
		UndoProjectItemCheckoutResponse UndoProjectItemCheckout(UndoProjectItemCheckoutRequest request);
		
		[OperationContract()]
		ListProjectFolderContentsResponse ListProjectFolderContents(ListProjectFolderContentsRequest request);
		
		[OperationContract()]
		GetProjectsOwnedResponse GetProjectsOwned(GetProjectsOwnedRequest request);
		
		[OperationContract()]
		GetProjectItemInfoResponse GetProjectItemInfo(GetProjectItemInfoRequest request);
		
		[OperationContract()]
		GetProjectInfoResponse GetProjectInfo(GetProjectInfoRequest request);
		
		[OperationContract()]
		GetProjectStatisticsResponse GetProjectStatistics(GetProjectStatisticsRequest request);
		
		[OperationContract()]
		StreamAdaptor DownloadProjectFile(DownloadProjectFileRequest request);
		
		[OperationContract()]
		RenameProjectResponse RenameProject(RenameProjectRequest request);
		
		[OperationContract()]
		RenameProjectItemResponse RenameProjectItem(RenameProjectItemRequest request);
		
		[OperationContract()]
		DeleteProjectResponse DeleteProject(DeleteProjectRequest request);
		
		[OperationContract()]
		DeleteProjectItemResponse DeleteProjectItem(DeleteProjectItemRequest request);
		
		[OperationContract()]
		JoinProjectResponse JoinProject(JoinProjectRequest request);
		
		/// <summary>
		/// First of a Begin, Confirm and Abort trio for adding a project file. Project file checkin
		/// and session document adding below use the same three-part naming. Nothing in this
		/// interface ties the three calls together or fixes their order.
		/// </summary>
		[OperationContract()]
		BeginS3AddProjectFileResponse BeginS3AddProjectFile(BeginS3AddProjectFileRequest request);
		
		[OperationContract()]
		ConfirmS3AddProjectFileResponse ConfirmS3AddProjectFile(ConfirmS3AddProjectFileRequest request);
		
		[OperationContract()]
		AbortS3AddProjectFileResponse AbortS3AddProjectFile(AbortS3AddProjectFileRequest request);
		
		[OperationContract()]
		BeginS3CheckinProjectFileResponse BeginS3CheckinProjectFile(BeginS3CheckinProjectFileRequest request);
		
		[OperationContract()]
		ConfirmS3CheckinProjectFileResponse ConfirmS3CheckinProjectFile(ConfirmS3CheckinProjectFileRequest request);
		
		[OperationContract()]
		AbortS3CheckinProjectFileResponse AbortS3CheckinProjectFile(AbortS3CheckinProjectFileRequest request);
		
		/// <summary>
		/// Like DownloadS3SessionDocument further down, this returns a response object, not the
		/// StreamAdaptor that DownloadProjectFile returns.
		/// </summary>
		[OperationContract()]
		DownloadS3ProjectFileResponse DownloadS3ProjectFile(DownloadS3ProjectFileRequest request);
		
		[OperationContract()]
		GetProjectsJoinedResponse GetProjectsJoined(GetProjectsJoinedRequest request);
		
		[OperationContract()]
		GetProjectItemHistoryResponse GetProjectItemHistory(GetProjectItemHistoryRequest request);
		
		[OperationContract()]
		LinkSessionToProjectResponse LinkSessionToProject(LinkSessionToProjectRequest request);
		
		[OperationContract()]
		GetProjectSessionsResponse GetProjectSessions(GetProjectSessionsRequest request);
		
		[OperationContract()]
		CheckoutProjectFileToSessionResponse CheckoutProjectFileToSession(CheckoutProjectFileToSessionRequest request);
		
		[OperationContract()]
		DownloadS3SessionDocumentResponse DownloadS3SessionDocument(DownloadS3SessionDocumentRequest request);
		
		[OperationContract()]
		GetProjectItemIDFromPathResponse GetProjectItemIDFromPath(GetProjectItemIDFromPathRequest request);
		
		/// <summary>
		/// These six operations, three queries and three updates, mirror the six session operations
		/// from GetSessionGroups to UpdateSessionGroupPermission, with a project in place of a
		/// session.
		/// </summary>
		[OperationContract()]
		GetProjectGroupsResponse GetProjectGroups(GetProjectGroupsRequest request);
		
		[OperationContract()]
		GetProjectUserPrivilegesResponse GetProjectUserPrivileges(GetProjectUserPrivilegesRequest request);
		
		[OperationContract()]
		GetProjectPermissionsResponse GetProjectPermissions(GetProjectPermissionsRequest request);
		
		[OperationContract()]
		UpdateProjectPermissionResponse UpdateProjectPermission(UpdateProjectPermissionRequest request);
		
		[OperationContract()]
		UpdateProjectUserPermissionResponse UpdateProjectUserPermission(UpdateProjectUserPermissionRequest request);
		
		[OperationContract()]
		UpdateProjectGroupPermissionResponse UpdateProjectGroupPermission(UpdateProjectGroupPermissionRequest request);
		
		[OperationContract()]
		BeginS3AddSessionDocumentResponse BeginS3AddSessionDocument(BeginS3AddSessionDocumentRequest request);
		
		[OperationContract()]
		ConfirmS3AddSessionDocumentResponse ConfirmS3AddSessionDocument(ConfirmS3AddSessionDocumentRequest request);
		
		[OperationContract()]
		AbortS3AddSessionDocumentResponse AbortS3AddSessionDocument(AbortS3AddSessionDocumentRequest request);
		
		[OperationContract()]
		GetProjectMembersResponse GetProjectMembers(GetProjectMembersRequest request);
		
		[OperationContract()]
		UpdateProjectUserAccessResponse UpdateProjectUserAccess(UpdateProjectUserAccessRequest request);
		
		[OperationContract()]
		GetProjectUserAccessSettingsResponse GetProjectUserAccessSettings(GetProjectUserAccessSettingsRequest request);
		
		[OperationContract()]
		UpdateProjectSettingsResponse UpdateProjectSettings(UpdateProjectSettingsRequest request);
		
		[OperationContract()]
		ProjectExistsResponse ProjectExists(ProjectExistsRequest request);
		
		[OperationContract()]
		SessionExistsResponse SessionExists(SessionExistsRequest request);
		
		[OperationContract()]
		CleansePublicIDResponse CleansePublicID(CleansePublicIDRequest request);
		
		[OperationContract()]
		InviteToProjectResponse InviteToProject(InviteToProjectRequest request);
		
		[OperationContract()]
		MoveProjectSubtreeResponse MoveProjectSubtree(MoveProjectSubtreeRequest request);
		
		[OperationContract()]
		GetDocument3DViewsResponse GetDocument3DViews(GetDocument3DViewsRequest request);
		
		[OperationContract()]
		GetDocumentAnnotation3DViewsResponse GetDocumentAnnotation3DViews(GetDocumentAnnotation3DViewsRequest request);
		
		/// <summary>
		/// Unlike the other uploads, this template carries no size or crc, so nothing in the query
		/// describes the body. documentID, annotationXRef and pageIndex must parse as int.
		/// </summary>
		[OperationContract()]
		[System.ServiceModel.Web.WebInvoke(Method="POST", UriTemplate="Upload3DView?userToken={userToken}&publicSessionID={publicSessionID}&documentID={documentID}&annotationXRef={annotationXRef}&pageIndex={pageIndex}&viewName={viewName}")]
		Upload3DViewResponse Upload3DView(string userToken, string publicSessionID, int documentID, int annotationXRef, int pageIndex, string viewName, StreamAdaptor inputStream);
		
		/// <summary>
		/// Here the checksum variable is spelled CRC and bound as int, whereas UploadMarkup,
		/// UploadMarkupResource, UploadFile and CheckinProjectItem take a string crc. A client must
		/// therefore send a numeric value, and destinationFolderID must parse as int as well.
		/// </summary>
		[OperationContract()]
		[System.ServiceModel.Web.WebInvoke(Method="POST", UriTemplate="UploadProjectFile?userToken={userToken}&publicProjectID={publicProjectID}&destinationFolderID={destinationFolderID}&fileName={fileName}&CRC={CRC}&comment={comment}")]
		UploadProjectFileResponse UploadProjectFile(string userToken, string publicProjectID, int destinationFolderID, string fileName, int CRC, string comment, StreamAdaptor inputStream);
		
		[OperationContract()]
		StreamAdaptor Download3DView(Download3DViewRequest request);
		
		[OperationContract()]
		GetAccountInfoResponse GetAccountInfo(GetAccountInfoRequest request);
		
		[OperationContract()]
		GetErrorMessageResponse GetErrorMessage(GetErrorMessageRequest request);
		
		[OperationContract()]
		CreateAccountResponse CreateAccount(CreateAccountRequest request);
		
		[OperationContract()]
		LostPasswordResponse LostPassword(LostPasswordRequest request);
		
		[OperationContract()]
		CreateSessionResponse CreateSession(CreateSessionRequest request);
		
		[OperationContract()]
		ChatResponse Chat(ChatRequest request);
		
		[OperationContract()]
		InviteToSessionResponse InviteToSession(InviteToSessionRequest request);
		
		[OperationContract()]
		GetIdentityResponse GetIdentity(GetIdentityRequest request);
		
		[OperationContract()]
		GetAlertsResponse GetAlerts(GetAlertsRequest request);
		
		/// <summary>
		/// RegisterDevice, UnregisterDevice and UpdateDevice form the device group, and each takes
		/// one request object like the other plain operations.
		/// </summary>
		[OperationContract()]
		RegisterDeviceResponse RegisterDevice(RegisterDeviceRequest request);
		
		[OperationContract()]
		UnregisterDeviceResponse UnregisterDevice(UnregisterDeviceRequest request);
		
		[OperationContract()]
		UpdateDeviceResponse UpdateDevice(UpdateDeviceRequest request);
	}
	
	// Individual operation Parameters
	// =============================
	public static class UploadMarkupResourceParameters
	{
		/// <summary>
		/// Each constant equals one query variable in the UploadMarkupResource template, in the
		/// same order and case. Code using these names stays correct only while the two are edited
		/// together. For example, renaming crc in the template without changing CRC here leaves the
		/// constant naming a variable the template no longer has.
		/// </summary>
		public const string UserToken = "userToken";
		public const string PublicSessionID = "publicSessionID";
		public const string DocumentID = "documentID";
		public const string MarkupID = "markupID";
		public const string MarkupResourceID = "markupResourceID";
		public const string Size = "size";
		public const string CRC = "crc";
		public const string Name = "name";
	}
}
