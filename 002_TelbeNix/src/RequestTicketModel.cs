/*
 * Maps a data-contract "response" element with no namespace onto its status and ticket strings.
 */
using System.Runtime.Serialization;

using Mirilix.PDF.Util;

namespace TelbeNix
{
	[DataContract(Name = "response", Namespace = "")]
	public class RequestTicketModel
	{
		#region public Properties

		[DataMember(Name = "status")]
		public string Status { get; set; }

		[DataMember(Name = "ticket")]
		public string Ticket { get; set; }
		
#endregion
	}
}
