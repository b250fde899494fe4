using System;
#if __IOS__
using Foundation;
#endif
using System.Runtime.Serialization;


namespace Mirilix.Studio.HttpServices
{
#if __IOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class StudioHttpResponse
	{
		[DataMember]
		public Int32 ErrorCode;
	}

#if __IOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class AbortS3AddProjectFileResponse : StudioHttpResponse
	{
	}

#if __IOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class AbortS3AddSessionDocumentResponse : StudioHttpResponse
	{
	}

#if __IOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class AbortS3CheckinProjectFileResponse : StudioHttpResponse
	{
	}

#if __IOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class AccountExistsResponse : StudioHttpResponse
	{
		[DataMember]
		public Boolean Exists;
	}

#if __IOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class BeginCopyProjectFileResponse : StudioHttpResponse
	{
	}

#if __IOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class BeginS3AddProjectFileResponse : StudioHttpResponse
	{
		[DataMember]
		public String MirilixCollaborationResponseXml;
	}

#if __IOS__
	[Preserve(AllMembers = true)]
#endif
	[DataContract(Namespace = "")]
	public class BeginS3AddSessionDocumentResponse : StudioHttpResponse
	{
		[DataMember]
		public String MirilixCollaborationResponseXml;
	}
}
