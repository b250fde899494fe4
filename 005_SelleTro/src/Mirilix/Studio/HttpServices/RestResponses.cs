/*
 * Declares the shapes that Studio HTTP replies are read into by the data contract serializer, plus
 * an adaptor that exposes byte data as a Foundation input stream and a .NET stream. Most reply
 * types extend StudioHttpResponse and add only a little: nothing, one XML string, an integer ID, a
 * flag or a nested object. Every contract here except the alert value types uses an empty
 * namespace, so reply elements must carry no namespace to match. The alert value types form a
 * class hierarchy that AlertResponse and GetAlertsResponse hold through the base type, and within
 * this file SessionData appears only as CreateSessionResponse.Session.
 */
using System;
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    /// <summary>
    /// The empty namespace means the serializer matches the root and member elements only when they
    /// have no XML namespace.
    /// </summary>
    [DataContract(Namespace = "")]
    public class BeginS3CheckinProjectFileResponse : StudioHttpResponse
    {
        /// <summary>
        /// The string holds XML as plain text, so on the wire its markup is escaped inside the
        /// element and the caller must parse the string again to use it.
        /// </summary>
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    /// <summary>
    /// This reply declares no members of its own, so anything it reports comes only from the
    /// StudioHttpResponse base type; the other empty reply classes below follow the same pattern.
    /// </summary>
    [DataContract(Namespace = "")]
    public class CheckinProjectItemFromSessionResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class CheckinProjectItemResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class CheckoutProjectFileToSessionResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class CheckoutProjectItemResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class CleansePublicIDResponse : StudioHttpResponse
    {
        /// <summary>
        /// The DataMember has no Name, so the element must be named exactly CleansedID; if it is
        /// absent the field stays null.
        /// </summary>
        [DataMember]
        public string CleansedID;
    }

    [DataContract(Namespace = "")]
    public class ConfirmS3AddProjectFileResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class ConfirmS3AddSessionDocumentResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class ConfirmS3CheckinProjectFileResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class CreateGroupResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class CreateProjectFolderResponse : StudioHttpResponse
    {
        /// <summary>
        /// An int member left out of the reply is not an error for the serializer; it keeps its
        /// default of 0, which callers cannot tell apart from a returned zero.
        /// </summary>
        [DataMember]
        public int ProjectFolderID;
    }

    [DataContract(Namespace = "")]
    public class CreateProjectResponse : StudioHttpResponse
    {
        /// <summary>
        /// Stays null when the reply omits the element, so callers should check it before use.
        /// </summary>
        [DataMember]
        public string PublicProjectID;
    }

    [DataContract(Namespace = "")]
    public class DeleteFileByIDResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class DeleteFileByNameResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class DeleteGroupResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class DeleteMarkupResourceResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class DeleteMarkupResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class DeleteProjectItemResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class DeleteProjectResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class DeleteSequenceResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class DeleteSessionResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class DownloadProjectFileResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class DownloadS3ProjectFileResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class DownloadS3SessionDocumentResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class EndCopyProjectFileResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class GetAccountInfoResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class GetDocument3DViewsResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class GetDocumentAnnotation3DViewsResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class GetDocumentMarkupsResponse : StudioHttpResponse
    {
        /// <summary>
        /// The element name here is Xml rather than MirilixCollaborationResponseXml, so a reply
        /// sending the longer name would leave this field null; the other Xml members behave the
        /// same way.
        /// </summary>
        [DataMember]
        public string Xml;
    }

    [DataContract(Namespace = "")]
    public class DownloadMarkupPageResponse : StudioHttpResponse
    {
        [DataMember]
        public string Xml;
    }

    [DataContract(Namespace = "")]
    public class GetDocumentSequencesResponse : StudioHttpResponse
    {
        [DataMember]
        public string Xml;
    }

    [DataContract(Namespace = "")]
    public class GetErrorMessageResponse : StudioHttpResponse
    {
        /// <summary>
        /// The message arrives as plain text in the ErrorMessage element and is null if the element
        /// is missing.
        /// </summary>
        [DataMember]
        public string ErrorMessage;
    }

    [DataContract(Namespace = "")]
    public class GetFilePropertiesResponse : StudioHttpResponse
    {
        [DataMember]
        public string Xml;
    }

    [DataContract(Namespace = "")]
    public class GetGroupMembersResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class GetGroupsResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class GetMarkupResourcesResponse : StudioHttpResponse
    {
        [DataMember]
        public string Xml;
    }

    [DataContract(Namespace = "")]
    public class GetProjectGroupMembersResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class GetProjectGroupsResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class GetProjectInfoResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class GetProjectItemHistoryResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class GetProjectItemIDFromPathResponse : StudioHttpResponse
    {
        /// <summary>
        /// As with the other int IDs, a missing element leaves 0 here.
        /// </summary>
        [DataMember]
        public int ProjectItemID;
    }

    [DataContract(Namespace = "")]
    public class GetProjectItemInfoResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class GetProjectMembersResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class GetProjectPermissionsResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class GetProjectSessionsResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class GetProjectStatisticsResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class GetProjectUserAccessSettingsResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class GetProjectUserPrivilegesResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class GetProjectsJoinedResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class GetProjectsOwnedResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class GetSessionAttendeesResponse : StudioHttpResponse
    {
        [DataMember]
        public string Xml;
    }

    [DataContract(Namespace = "")]
    public class GetSessionChatHistoryResponse : StudioHttpResponse
    {
        [DataMember]
        public string Xml;
    }

    [DataContract(Namespace = "")]
    public class GetSessionDocumentInfoResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class GetSessionDocumentsResponse : StudioHttpResponse
    {
        [DataMember]
        public string Xml;
    }

    [DataContract(Namespace = "")]
    public class GetSessionGroupsResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class GetSessionPermissionsResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class GetSessionRestrictedUsersResponse : StudioHttpResponse
    {
        [DataMember]
        public string Xml;
    }

    [DataContract(Namespace = "")]
    public class GetSessionUserPrivilegesResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class GetStudioConfigurationResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class GetUserSessionsResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    /// <summary>
    /// Preserve keeps every member through the platform linker, which matters because the
    /// serializer reaches the fields by reflection and a trimmed field would just stay unset.
    /// </summary>
    [DataContract(Namespace = "")]
    [global::Foundation.Preserve(AllMembers = true)]
    public class GetUserTokenResponse : StudioHttpResponse
    {
        [DataMember]
        public string UserToken;
    }

    /// <summary>
    /// Unlike most replies this one does not extend StudioHttpResponse, so it carries only the
    /// Version element and none of the base type's members.
    /// </summary>
    [DataContract(Namespace = "")]
    [global::Foundation.Preserve(AllMembers = true)]
    public class GetVersionResponse
    {
        [DataMember]
        public string Version;
    }

    [DataContract(Namespace = "")]
    public class InviteToProjectResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class JoinProjectResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class LinkSessionToProjectResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class ListProjectFolderContentsResponse : StudioHttpResponse
    {
        [DataMember]
        public string MirilixCollaborationResponseXml;
    }

    [DataContract(Namespace = "")]
    public class MoveMarkupResponse : StudioHttpResponse
    {
        /// <summary>
        /// SortKey is a string in this reply, so it is read as text and not parsed as a number.
        /// </summary>
        [DataMember]
        public string SortKey;
    }

    [DataContract(Namespace = "")]
    public class MoveProjectSubtreeResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class ProjectExistsResponse : StudioHttpResponse
    {
        /// <summary>
        /// False both when the reply says no and when the element is missing, because bool defaults
        /// to false.
        /// </summary>
        [DataMember]
        public bool Exists;
    }

    [DataContract(Namespace = "")]
    public class RenameGroupResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class RenameProjectItemResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class RenameProjectResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class SessionExistsResponse : StudioHttpResponse
    {
        [DataMember]
        public bool Exists;
    }

    [DataContract(Namespace = "")]
    public class UndoProjectItemCheckoutResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class UpdateGroupMembershipResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class UpdateMarkupPopupResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class UpdateProjectGroupPermissionResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class UpdateProjectPermissionResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class UpdateProjectSettingsResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class UpdateProjectUserAccessResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class UpdateProjectUserPermissionResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class UpdateSessionGroupPermissionResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class UpdateSessionPermissionResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class UpdateSessionUserPermissionResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class Upload3DViewResponse : StudioHttpResponse
    {
        [DataMember]
        public int ViewID;
    }

    [DataContract(Namespace = "")]
    public class UploadFileResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class UploadMarkupResourceResponse : StudioHttpResponse
    {
        [DataMember]
        public int MarkupResourceID;
    }

    [DataContract(Namespace = "")]
    public class UploadMarkupResponse : StudioHttpResponse
    {
        /// <summary>
        /// Without an explicit Order the serializer expects members alphabetically, so MarkupID
        /// must come before SortKey in the reply; an element out of order is skipped and its field
        /// keeps its default.
        /// </summary>
        [DataMember]
        public int MarkupID;
        /// <summary>
        /// Read as a double, so the element text must be a valid xs:double such as 1.5, or
        /// deserialization fails.
        /// </summary>
        [DataMember]
        public double SortKey;
    }

    [DataContract(Namespace = "")]
    public class UploadProjectFileResponse : StudioHttpResponse
    {
        [DataMember]
        public int ProjectItemID;
    }

    [DataContract(Namespace = "")]
    public class UploadSequenceResponse : StudioHttpResponse
    {
        [DataMember]
        public int SequenceID;
    }
	[DataContract(Namespace = "")]
    public class CreateAccountResponse : StudioHttpResponse
	{
	}

	[DataContract(Namespace = "")]
    public class LostPasswordResponse : StudioHttpResponse
	{
	}

	[DataContract(Namespace = "")]
    public class CreateSessionResponse : StudioHttpResponse
	{
		/// <summary>
		/// The nested Session element is read with SessionData's own contract; if it is absent the
		/// field is null.
		/// </summary>
		[DataMember]
		public SessionData Session;
	}

	[DataContract(Namespace = "")]
    public class ChatResponse : StudioHttpResponse
	{
	}

	[DataContract(Namespace = "")]
    public class InviteToSessionResponse : StudioHttpResponse
	{
	}

	/// <summary>
	/// A plain contract with no base type, used here as a nested value. Its fields are declared in
	/// the alphabetical order the serializer expects: ContentHost, Created, EmailNotifications,
	/// Name, Permission, PublicID, RestrictAttendees, Version.
	/// </summary>
	[DataContract(Namespace = "")]
    public class SessionData
	{
		[DataMember]
		public string ContentHost;

		/// <summary>
		/// Read as a DateTime, so the element text must be in xs:dateTime form; a missing element
		/// leaves DateTime.MinValue.
		/// </summary>
		[DataMember]
		public DateTime Created;

		/// <summary>
		/// Kept as a raw int; a missing element gives 0.
		/// </summary>
		[DataMember]
		public int EmailNotifications;

		[DataMember]
		public string Name;

		[DataMember]
		public int Permission;

		[DataMember]
		public string PublicID;

		/// <summary>
		/// Kept as a raw int like EmailNotifications and Permission, with 0 when absent.
		/// </summary>
		[DataMember]
		public int RestrictAttendees;

		[DataMember]
		public int Version;
	}
    /// <summary>
    /// The alert value types carry an explicit Name and a data contract namespace, so the type name
    /// and namespace in a reply's type attribute must match these values for a subject to be read
    /// as this class or a subclass.
    /// </summary>
    [DataContract(Name = "AAlertValue", Namespace = "http://schemas.datacontract.org/2004/07/Mirilix.Studio.Data")]
    public class AAlertValue
    {
    }

    /// <summary>
    /// Adds no members; it marks a subject as belonging to a session and is the base of
    /// MarkupAlertValue.
    /// </summary>
    [DataContract(Name = "SessionAlertValue", Namespace = "http://schemas.datacontract.org/2004/07/Mirilix.Studio.Data")]
    public class SessionAlertValue : AAlertValue
    {
    }

    /// <summary>
    /// Base members come before derived ones in the serialized order, and these two have none above
    /// them, so a markup subject is read as DocumentID then MarkupID.
    /// </summary>
    [DataContract(Name = "MarkupAlertValue", Namespace = "http://schemas.datacontract.org/2004/07/Mirilix.Studio.Data")]
    public class MarkupAlertValue : SessionAlertValue
    {
        [DataMember]
        public int DocumentID;

        [DataMember]
        public int MarkupID;
    }

    /// <summary>
    /// Not a StudioHttpResponse; it appears only as an element of GetAlertsResponse.Alerts.
    /// </summary>
    [DataContract(Namespace = "")]
	public class AlertResponse
	{
		[DataMember]
		public int AlertID;

		/// <summary>
		/// Declared as the base type, so each element keeps its concrete class, such as
		/// MarkupAlertValue, only when the serializer knows that derived type; otherwise reading
		/// the reply fails.
		/// </summary>
		[DataMember]
		public AAlertValue[] Subjects;
	}
    [DataContract(Namespace = "")]
    public class GetIdentityResponse : StudioHttpResponse
    {
        [DataMember]
        public string DefaultName;

        [DataMember]
        public string EmailAddress;

        [DataMember]
        public string EmailAddressKey;

        /// <summary>
        /// Has no DataMember, so the serializer neither reads nor writes it; after deserialization
        /// it is false unless code sets it.
        /// </summary>
        public Boolean ShowEmail;
    }

    [DataContract(Namespace = "")]
    public class GetAlertsResponse : StudioHttpResponse
    {
        /// <summary>
        /// Null when the reply has no Alerts element, and an empty array when the element is
        /// present but holds no items.
        /// </summary>
        [DataMember]
        public AlertResponse[] Alerts;
    }

    [DataContract(Namespace = "")]
    public class RegisterDeviceResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class UnregisterDeviceResponse : StudioHttpResponse
    {
    }

    [DataContract(Namespace = "")]
    public class UpdateDeviceResponse : StudioHttpResponse
    {
    }
    /// <summary>
    /// Wraps one source of bytes so it can be read either as a Foundation NSInputStream or as a
    /// .NET Stream, depending on which constructor was used.
    /// </summary>
    public class StreamAdaptor
    {
        /// <summary>
        /// Set by the byte array and NSInputStream constructors; null after the Stream constructor.
        /// </summary>
        private global::Foundation.NSInputStream m_oInputStream;

        /// <summary>
        /// Set by the byte array and Stream constructors; null after the NSInputStream constructor.
        /// </summary>
        private System.IO.Stream m_oStream;

        /// <summary>
        /// The only constructor that fills both views. They are separate stream objects with their
        /// own read positions, so reading one does not advance the other.
        /// </summary>
        public StreamAdaptor(byte[] data)
        {
            // The Foundation stream is built over an NSData made from the array.
            var nsdata = global::Foundation.NSData.FromArray(data);
            this.m_oInputStream = global::Foundation.NSInputStream.FromData(nsdata);
            // The MemoryStream reads the caller's array directly, so later changes to that array
            // show through this view.
            this.m_oStream = new System.IO.MemoryStream(data);
        }

        /// <summary>
        /// Keeps only the given NSInputStream, so Stream returns null for this instance.
        /// </summary>
        public StreamAdaptor(global::Foundation.NSInputStream pInputStream)
        {
            this.m_oInputStream = pInputStream;
        }

        /// <summary>
        /// Keeps only the given .NET stream, so InputStream returns null for this instance.
        /// </summary>
        public StreamAdaptor(System.IO.Stream pStream)
        {
            this.m_oStream = pStream;
        }

        public global::Foundation.NSInputStream InputStream
        {
            get
            {
                return this.m_oInputStream;
            }
        }

        public System.IO.Stream Stream
        {
            get
            {
                return this.m_oStream;
            }
        }

        /// <summary>
        /// No constructor sets Length, so it stays 0 until a caller assigns it; the byte array
        /// constructor does not take it from the array's length.
        /// </summary>
        public int Length { get; set; }
    }
}
