using System;

namespace CyreVio
{
	/// <summary>
	/// The message codes carried in the MessageType attribute of every message. The codes that
	/// the server also sends are the server's own numbers; ReceivedHcaiTableLeftSide,
	/// ReceivedAppointmentString and DocumentStatusChanged are given to messages built here and
	/// take the numbers their DispIds follow.
	/// </summary>
	public enum MessageDirection
	{
		Empty = 0,
		RequestFacilityInfo = 1,
		ReceivedFacilityInfo = 2,
		RequestInsurerList = 3,
		ReceivedInsurerList = 4,
		SubmitResponse = 5,
		SubmitOCF18 = 6,
		SubmitOCF21C = 7,
		SubmitOCF23 = 8,
		SubmitOCF22 = 9,
		SubmitOCF21B = 10,
		ReceivedHcaiTableLeftSide = 11,
		ReceivedAppointmentString = 12,
		DocumentStatusChanged = 13,
		Error = 14,
		AdjusterResponseAcknowledged = 15,
		VoidDocument = 16,
		VoidDocumentResponse = 17,
		RequestActivityList = 18,
		ActivityListReceived = 19,
		BatchProcessingCompleted = 20
	}
}
