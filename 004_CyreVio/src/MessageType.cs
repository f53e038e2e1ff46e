/*
 * Publishes the integer values of the MessageDirection enum to COM callers. MessageTypeInterface
 * gives each value a read-only int property with a fixed dispatch ID. MessageType implements each
 * property by casting the matching enum member, so the numbers follow the enum and none can be set
 * from outside.
 */
using System;
using System.Runtime.InteropServices;

namespace CyreVio
{
	//
	//This declaration is required to avoid issues calling the COM object
	//from a COM Application.
	//

	[Guid("18D1B1A9-4786-4f67-92C3-B1776344C11D")]
	public interface MessageTypeInterface
	{
		#region Properties

		#region Empty

		/// <summary>
		/// Dispatch IDs pin each property's identity for COM callers that bind by ID, so existing
		/// IDs keep their meaning when a new property gets an unused one.
		/// </summary>
		[DispId(0x60040000)]
		int Empty{get;}

		#endregion

		#region RequestFacilityInfo

		[DispId(0x60040001)]
		int RequestFacilityInfo{get;}

		#endregion

		#region ReceivedFacilityInfo

		[DispId(0x60040002)]
		int ReceivedFacilityInfo{get;}

		#endregion

		#region RequestInsurerList

		[DispId(0x60040003)]
		int RequestInsurerList{get;}

		#endregion

		#region ReceivedInsurerList
		
		[DispId(0x60040004)]
		int ReceivedInsurerList{get;}

		#endregion

		#region SubmitResponse

		[DispId(0x60040005)]
		int SubmitResponse{get;}

		#endregion

		#region SubmitOCF18

		[DispId(0x60040006)]
		int SubmitOCF18{get;}

		#endregion

		#region SubmitOCF21C

		[DispId(0x60040007)]
		int SubmitOCF21C{get;}

		#endregion

		#region SubmitOCF23

		[DispId(0x60040008)]
		int SubmitOCF23{get;}

		#endregion

		#region SubmitOCF22

		[DispId(0x60040009)]
		int SubmitOCF22{get;}

		#endregion

		#region SubmitOCF21B
		
		[DispId(0x6004000A)]
		int SubmitOCF21B{get;}

		#endregion

		#region ReceivedHcaiTableLeftSide

		[DispId(0x6004000B)]
		int ReceivedHcaiTableLeftSide{get;}

		#endregion

		#region ReceivedAppointmentString

		[DispId(0x6004000C)]
		int ReceivedAppointmentString{get;}

		#endregion

		#region DocumentStatusChanged

		[DispId(0x6004000D)]
		int DocumentStatusChanged{get;}

		#endregion

		#region Error

		[DispId(0x6004000E)]
		int Error{get;}

		#endregion

		#region AdjusterResponseAcknowledged

		[DispId(0x6004000F)]
		int AdjusterResponseAcknowledged{get;}

		#endregion

		#region VoidDocument

		[DispId(0x60040010)]
		int VoidDocument{get;}

		#endregion

		#region VoidDocumentResponse

		[DispId(0x6004011)]
		int VoidDocumentResponse{get;}

		#endregion

		#region RequestActivityList

		[DispId(0x6004012)]
		int RequestActivityList{get;}

		#endregion

		#region ActivityListRecieved

		/// <summary>
		/// This spelling is the name COM callers see; the enum member it returns is spelled
		/// ActivityListReceived.
		/// </summary>
		[DispId(0x6004013)]
		int ActivityListRecieved{get;}

		#endregion

		#region BatchProcessingCompleted

		[DispId(0x6004014)]
		int BatchProcessingCompleted{get;}

		#endregion

		#endregion
	}

	/// <summary>
	/// With ClassInterfaceType.None, COM callers reach these values through MessageTypeInterface
	/// rather than through a generated class interface.
	/// </summary>
	[Guid("B84EAB3E-8F50-414d-9802-50C7EE8F943B")]
	[ClassInterface (ClassInterfaceType.None)]
	[Serializable]
	public class MessageType : MessageTypeInterface
	{
		/// <summary>
		/// Each getter is a cast with no stored state, so any instance returns the same numbers;
		/// reordering or renumbering MessageDirection changes what callers receive.
		/// </summary>
		public int Empty
		{
			get
			{
				return ((int)MessageDirection.Empty);
			}
		}

		public int RequestFacilityInfo
		{
			get
			{
				return ((int)MessageDirection.RequestFacilityInfo);
			}
		}

		public int ReceivedFacilityInfo
		{
			get
			{
				return ((int)MessageDirection.ReceivedFacilityInfo);
			}
		}

		public int RequestInsurerList
		{
			get
			{
				return ((int)MessageDirection.RequestInsurerList);
			}
		}

		public int ReceivedInsurerList
		{
			get
			{
				return ((int)MessageDirection.ReceivedInsurerList);
			}
		}

		public int SubmitResponse
		{
			get
			{
				return ((int)MessageDirection.SubmitResponse);
			}
		}
	
		public int SubmitOCF18
		{
			get
			{
				// Each Submit property returns its own MessageDirection member; the integer is
				// whatever that enum assigns.
				return ((int)MessageDirection.SubmitOCF18);
			}
		}
	
		public int SubmitOCF21C
		{
			get
			{
				return ((int)MessageDirection.SubmitOCF21C);
			}
		}
	
		public int SubmitOCF23
		{
			get
			{
				return ((int)MessageDirection.SubmitOCF23);
			}
		}
	
		public int SubmitOCF22
		{
			get
			{
				return ((int)MessageDirection.SubmitOCF22);
			}
		}

		public int SubmitOCF21B
		{
			get
			{
				return ((int)MessageDirection.SubmitOCF21B);
			}
		}

		public int ReceivedHcaiTableLeftSide
		{
			get
			{
				return ((int)MessageDirection.ReceivedHcaiTableLeftSide);
			}
		}

		public int ReceivedAppointmentString
		{
			get
			{
				return ((int)MessageDirection.ReceivedAppointmentString);
			}
		}

		public int DocumentStatusChanged
		{
			get
			{
				return ((int)MessageDirection.DocumentStatusChanged);
			}
		}

		public int Error
		{
			get
			{
				return ((int)MessageDirection.Error);
			}
		}

		public int AdjusterResponseAcknowledged
		{
			get
			{
				return ((int)MessageDirection.AdjusterResponseAcknowledged);
			}
		}

		public int VoidDocument
		{
			get
			{
				return ((int)MessageDirection.VoidDocument);
			}
		}

		public int VoidDocumentResponse
		{
			get
			{
				return ((int)MessageDirection.VoidDocumentResponse);
			}
		}

		public int RequestActivityList
		{
			get
			{
				return ((int)MessageDirection.RequestActivityList);
			}
		}

		public int ActivityListRecieved
		{
			get
			{
				return ((int)MessageDirection.ActivityListReceived);
			}
		}

		public int BatchProcessingCompleted
		{
			get
			{
				// Because the class implements the interface, a new message kind needs both an
				// interface property with a dispatch ID and a matching getter here.
				return ((int)MessageDirection.BatchProcessingCompleted);
			}
		}
	}
}
