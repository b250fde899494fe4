/*
 * Two kinds of types back a web-service client: plain classes of string constants giving key names
 * for upload and check-in values, and request classes that DataContractSerializer turns into XML
 * message bodies. Every request class is marked with an empty contract namespace and with the
 * linker attribute Preserve(AllMembers = true), so its fields survive linking even though only the
 * serializer reads them through reflection. Request classes come in matching sets, such as Begin,
 * Confirm and Abort, or Start and Finalize, and these share the same identifying fields so one
 * operation can be followed through each step. No request class has logic: callers fill the public
 * fields and hand the object to the service layer.
 */
using System;
using System.Runtime.Serialization;
using Foundation;

namespace Mirilix.Studio.HttpServices{
    /// <summary>
    /// Key names for a project item check-in; the values are lower camel case, while the DataMember
    /// fields below keep their Pascal case names, so the two sets of names do not match letter for
    /// letter.
    /// </summary>
    public class CheckinProjectItemParameters
    {
        /// <summary>
        /// A DataMember without an explicit Name serializes as the field name, so this key
        /// "userToken" differs from the element "UserToken" written for each request class.
        /// </summary>
        public const string UserToken = "userToken";
        public const string PublicProjectID = "publicProjectID";
        public const string ProjectItemID = "projectItemID";
        /// <summary>
        /// The CRC key appears in every upload parameter set except the 3D view one, where the view
        /// is named instead of checksummed.
        /// </summary>
        public const string CRC = "crc";
        public const string Comment = "comment";
    }

    /// <summary>
    /// Keys for a markup upload, addressed by session, document and markup IDs, with page, size,
    /// checksum and type.
    /// </summary>
    public class UploadMarkupParameters
    {
        public const string UserToken = "userToken";
        public const string PublicSessionID = "publicSessionID";
        public const string DocumentID = "documentID";
        public const string MarkupID = "markupID";
        /// <summary>
        /// Markup uploads use the key "pageNumber", while 3D view uploads use "pageIndex"; the two
        /// are separate keys and cannot be swapped.
        /// </summary>
        public const string PageNumber = "pageNumber";
        public const string Size = "size";
        public const string CRC = "crc";
        public const string Type = "type";
    }

    /// <summary>
    /// Keys for a session file upload; Source and Created extend the set used for project files.
    /// </summary>
    public class UploadFileParameters
    {
        public const string UserToken = "userToken";
        public const string PublicSessionID = "publicSessionID";
        public const string FileName = "fileName";
        public const string Source = "source";
        public const string Size = "size";
        public const string CRC = "crc";
        public const string Created = "created";
    }
    
    /// <summary>
    /// Keys for a project file upload, placed by destination folder; unlike the session file set it
    /// has a comment key and no size key.
    /// </summary>
    public class UploadProjectFileParameters
    {
        public const string UserToken = "userToken";
        public const string PublicProjectID = "publicProjectID";
        public const string DestinationFolderID = "destinationFolderID";
        public const string FileName = "fileName";
        public const string CRC = "crc";
        public const string Comment = "comment";
    }

    /// <summary>
    /// Keys for a 3D view upload, tied to a document annotation by AnnotationXRef and labelled by
    /// ViewName.
    /// </summary>
    public class Upload3DViewParameters
    {
        public const string UserToken = "userToken";
        public const string PublicSessionID = "publicSessionID";
        public const string DocumentID = "documentID";
        public const string AnnotationXRef = "annotationXRef";
        public const string PageIndex = "pageIndex";
        public const string ViewName = "viewName";
    }

    
#region Request Classes
    /// <summary>
    /// The empty Namespace writes elements with no XML namespace instead of the default contract
    /// namespace, so the server must expect unqualified names; Preserve keeps every member when the
    /// linker trims unused code.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class AbortS3AddProjectFileRequest
    {
        /// <summary>
        /// Setting a reference field to null matches its default, so these initializers change
        /// nothing; with EmitDefaultValue left true, a null string is still written as an element
        /// marked nil.
        /// </summary>
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicProjectID = null;
        /// <summary>
        /// An int left unset goes out as 0 rather than being left out, so the service receives 0
        /// for any ID the caller forgot.
        /// </summary>
        [DataMember]
        public int ProjectItemID;
    }

    /// <summary>
    /// Same shape as the project abort request, but the item is named by session ID and document
    /// ID.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class AbortS3AddSessionDocumentRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicSessionID = null;
        [DataMember]
        public int DocumentID;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class AbortS3CheckinProjectFileRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicProjectID = null;
        [DataMember]
        public int ProjectItemID;
    }

    /// <summary>
    /// DataContractSerializer orders members alphabetically when no Order is set, so this class
    /// serializes UserEmail before UserToken, the reverse of declaration order.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class AccountExistsRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string UserEmail = null;
    }

    /// <summary>
    /// The last two fields follow the Begin/End asynchronous pattern: a callback and a state object
    /// go in here, and EndCopyProjectFileRequest later carries the matching IAsyncResult.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class BeginCopyProjectFileRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicProjectID = null;
        [DataMember]
        public int ProjectItemID;
        [DataMember]
        public int DestinationFolderID;
        [DataMember]
        public string NewFileName = null;
        /// <summary>
        /// These two members are lower camel case, so their element names are "asyncCallback" and
        /// "asyncState", unlike the Pascal case names elsewhere.
        /// </summary>
        [DataMember]
        public AsyncCallback asyncCallback = null;
        [DataMember]
        public object asyncState = null;
    }

    /// <summary>
    /// Opens a project file add; the checksum and byte length are supplied up front, and the
    /// confirm and abort requests later name the item by ProjectItemID.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class BeginS3AddProjectFileRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicProjectID = null;
        [DataMember]
        public int DestinationFolderID;
        [DataMember]
        public string FileName = null;
        [DataMember]
        public int CRC;
        /// <summary>
        /// Size is a long, so byte lengths beyond int.MaxValue fit; CRC stays a signed 32-bit int.
        /// </summary>
        [DataMember]
        public long Size;
    }

    /// <summary>
    /// Size is declared before CRC here and after it in the project variant, but alphabetical
    /// member ordering writes CRC first in both.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class BeginS3AddSessionDocumentRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicSessionID = null;
        [DataMember]
        public string FileName = null;
        [DataMember]
        public string Source = null;
        [DataMember]
        public long Size;
        [DataMember]
        public int CRC;
    }

    /// <summary>
    /// Unlike the add variant, the check-in begin step carries no checksum or size; those travel on
    /// ConfirmS3CheckinProjectFileRequest instead.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class BeginS3CheckinProjectFileRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicProjectID = null;
        [DataMember]
        public int ProjectItemID;
    }

    /// <summary>
    /// The only request that carries both a project ID and a session ID, naming the project item as
    /// the source and the session as the target.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class CheckoutProjectFileToSessionRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicProjectID = null;
        [DataMember]
        public int ProjectItemID;
        [DataMember]
        public string PublicSessionID = null;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class CheckoutProjectItemRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicProjectID = null;
        [DataMember]
        public int ProjectItemID;
    }

    /// <summary>
    /// Takes one PublicID string beside the token; it names neither a project nor a session.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class CleansePublicIDRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicID = null;
    }

    /// <summary>
    /// Completes a project file add; the comment is attached here, not on the begin request.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class ConfirmS3AddProjectFileRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicProjectID = null;
        [DataMember]
        public int ProjectItemID;
        [DataMember]
        public string Comment = null;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class ConfirmS3AddSessionDocumentRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicSessionID = null;
        [DataMember]
        public int DocumentID;
    }
    
    /// <summary>
    /// Completes a check-in and carries CRC, Size and Comment, the values that the matching begin
    /// request leaves out.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class ConfirmS3CheckinProjectFileRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicProjectID = null;
        [DataMember]
        public int ProjectItemID;
        [DataMember]
        public int CRC;
        [DataMember]
        public long Size;
        [DataMember]
        public string Comment = null;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class CreateGroupRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string GroupName = null;
    }

    /// <summary>
    /// AccessControlMode and Version are raw ints with no enum, so callers must pass the values the
    /// service expects; Notifications defaults to false when unset.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class CreateProjectRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string ProjectName = null;
        [DataMember]
        public int AccessControlMode;
        [DataMember]
        public bool Notifications;
        [DataMember]
        public int Version;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class CreateProjectFolderRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicProjectID = null;
        [DataMember]
        public int ParentFolderID;
        [DataMember]
        public string FolderName = null;
        [DataMember]
        public string Comment = null;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class DeleteFileByIDRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicSessionID = null;
        [DataMember]
        public int DocumentID;
    }

    /// <summary>
    /// These fields have no initializers, which behaves the same as the explicit null initializers
    /// in the other classes.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class DeleteFileByNameRequest
    {
        [DataMember]
        public string UserToken;
        [DataMember]
        public string PublicSessionID;
        [DataMember]
        public string FileName;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class DeleteGroupRequest
    {
        [DataMember]
        public string UserToken = null;
        /// <summary>
        /// This member is spelled "Groupname", so its element name differs from "GroupName" in
        /// CreateGroupRequest and GetGroupMembersRequest; renaming it would change what is sent.
        /// </summary>
        [DataMember]
        public string Groupname = null;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class DeleteMarkupRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public int MarkupID;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class DeleteMarkupResourceRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public int MarkupResourceID;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class DeleteProjectRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicProjectID = null;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class DeleteProjectItemRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicProjectID = null;
        [DataMember]
        public int ProjectItemID;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class DeleteSequenceRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public int SequenceID;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class DeleteSessionRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string MeetingID = null;
    }

    /// <summary>
    /// The single-call form of a 3D view download; the Start and Finalize requests below split the
    /// same transfer into two calls.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class Download3DViewRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicSessionID = null;
        [DataMember]
        public int ViewID;
    }

    /// <summary>
    /// Finalize repeats the start request's fields and adds DownloadKey, the string that links this
    /// call to its start.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class Download3DViewFinalizeRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicSessionID = null;
        [DataMember]
        public int ViewID;
        [DataMember]
        public string DownloadKey = null;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class Download3DViewStartRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicSessionID = null;
        [DataMember]
        public int ViewID;
    }

    /// <summary>
    /// Unlike most document requests, the file download requests name the document by DocumentID
    /// alone, with no session ID.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class DownloadFileRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public int DocumentID;
    }

    /// <summary>
    /// Carries only a key, with no user token, so the key by itself identifies the transfer being
    /// finalized.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class DownloadFileFinalizeRequest
    {
        [DataMember]
        public string Key;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class DownloadFileStartRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public int DocumentID;
    }
    
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class DownloadMarkupRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicSessionID = null;
        [DataMember]
        public int DocumentID;
        [DataMember]
        public int MarkupID;
    }

    /// <summary>
    /// Extends DownloadMarkupRequest with FromID and Count; both are sent as 0 when left unset.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class DownloadMarkupPageRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicSessionID = null;
        [DataMember]
        public int DocumentID;
        [DataMember]
        public int MarkupID;
        [DataMember]
        public int FromID;
        [DataMember]
        public int Count;
    }

    /// <summary>
    /// Like the file finalize request, this sends only the key.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class DownloadMarkupFinalizeRequest
    {
        [DataMember]
        public string Key;
    }

    /// <summary>
    /// Markup resources are addressed by both the markup ID and the resource ID within one session.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class DownloadMarkupResourceRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicSessionID = null;
        [DataMember]
        public int MarkupID;
        [DataMember]
        public int MarkupResourceID;
    }

    /// <summary>
    /// Fields match DownloadMarkupResourceRequest exactly; only the class, and so the root element
    /// name, differs.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class DownloadMarkupResourceStartRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicSessionID = null;
        [DataMember]
        public int MarkupID;
        [DataMember]
        public int MarkupResourceID;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class DownloadMarkupStartRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicSessionID = null;
        [DataMember]
        public int DocumentID;
        [DataMember]
        public int MarkupID;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class DownloadProjectFileRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicProjectID = null;
        [DataMember]
        public int ProjectItemID;
    }

    /// <summary>
    /// Same fields as DownloadProjectFileRequest; the class name alone selects the S3 form of the
    /// call.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class DownloadS3ProjectFileRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicProjectID = null;
        [DataMember]
        public int ProjectItemID;
    }

    /// <summary>
    /// Session counterpart of the S3 project download, naming the item by session ID and document
    /// ID.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class DownloadS3SessionDocumentRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicSessionID = null;
        [DataMember]
        public int DocumentID;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class EndCopyProjectFileRequest
    {
        /// <summary>
        /// Holds the IAsyncResult that the begin call returned, which is how the end step is
        /// matched to the begin step.
        /// </summary>
        [DataMember]
        public IAsyncResult asyncResult;
    }

    /// <summary>
    /// Needs only the token, so the account is the one behind the token.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class GetAccountInfoRequest
    {
        [DataMember]
        public string UserToken = null;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class GetDocument3DViewsRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicSessionID = null;
        [DataMember]
        public int DocumentID;
    }

    /// <summary>
    /// AnnotationXRef narrows the 3D views of a document to those tied to one annotation, the same
    /// value the upload key "annotationXRef" names.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class GetDocumentAnnotation3DViewsRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicSessionID = null;
        [DataMember]
        public int DocumentID;
        [DataMember]
        public int AnnotationXRef;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class GetDocumentMarkupsRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public int DocumentID;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class GetDocumentSequencesRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public int DocumentID;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class GetErrorMessageRequest
    {
        [DataMember]
        public string UserToken = null;
        /// <summary>
        /// The error code is passed as a bare int, and the service returns its message.
        /// </summary>
        [DataMember]
        public int ErrorCodeToTranslate;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class GetFilePropertiesRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public int DocumentID;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class GetGroupMembersRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string GroupName = null;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class GetGroupsRequest
    {
        [DataMember]
        public string UserToken = null;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class GetMarkupResourcesRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public int MarkupID;
    }

    /// <summary>
    /// Same as GetGroupMembersRequest but scoped to a project by PublicProjectID.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class GetProjectGroupMembersRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicProjectID = null;
        [DataMember]
        public string GroupName = null;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class GetProjectGroupsRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicProjectID = null;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class GetProjectInfoRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicProjectID = null;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class GetProjectItemHistoryRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicProjectID = null;
        [DataMember]
        public int ProjectItemID;
    }

    /// <summary>
    /// The only project request that names an item by a path string; its result is the
    /// ProjectItemID that the other project item requests take.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class GetProjectItemIDFromPathRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicProjectID = null;
        [DataMember]
        public string ProjectItemPath = null;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class GetProjectItemInfoRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicProjectID = null;
        [DataMember]
        public int ProjectItemID;
    }

    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class GetProjectMembersRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicProjectID = null;
    }
    /// <summary>
    /// Like the members and sessions requests, needs only the token and project ID.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class GetProjectPermissionsRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicProjectID = null;
    }

    /// <summary>
    /// Last request class in the region; like the classes before it, it only carries data and
    /// depends on the serializer and the service layer to use it.
    /// </summary>
    [DataContract(Namespace = "")]
    [Preserve(AllMembers = true)]    
    public class GetProjectSessionsRequest
    {
        [DataMember]
        public string UserToken = null;
        [DataMember]
        public string PublicProjectID = null;
    }
#endregion
}
