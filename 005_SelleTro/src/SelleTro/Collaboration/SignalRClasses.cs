/*
 * Response shapes for SignalR calls. Each class inherits errorCode and errorMessage from
 * SignalRResponse. LoginToSessionResponse adds session, attendee and user details, and
 * FollowResponse adds FolloweeID. The exit, logout and follow-me responses add nothing, so their
 * error fields carry their whole outcome.
 */
using System;

namespace SelleTro.Collaboration
{
	public class SignalRResponse
	{
		public int errorCode;
		public string errorMessage;
	}
	
	public class LoginToSessionResponse : SignalRResponse
	{
		public string SessionPublicID;
		public string SessionName;
		public string SessionContentHost;
		public int SessionVersion;
		public int SessionV1Permissions;
		public bool SessionRestrictedAttendees;
		public DateTime SessionCreated;
		public string AttendeeName;
		public bool AttendeeIsHost;
		public int UserID;
		public int UserToken;
		public string UDPKey;
		public string DefaultName;
		public bool ShowEmail;
	}
	
	public class ExitSessionResponse : SignalRResponse
	{
		
	}
	
	public class LogoutResponse : SignalRResponse
	{
	}
	
	public class FollowMeResponse : SignalRResponse
	{
	}
	
	public class FollowResponse : SignalRResponse
	{
		public int FolloweeID;
	}
}
