/*
 * Declares read-only integer message codes for COM clients, covering requests and their replies,
 * the five OCF submission kinds, table and appointment data, status changes, errors, voids,
 * activity lists and batch completion.
 */
using System;
using System.Runtime.InteropServices;

namespace CyreVio
{
	[Guid("41815949-582E-4651-8261-F523ACDACEB8")]
	public interface MessageTypeInterface
	{
		/// <summary>
		/// Values are not fixed here; DispIds only need to be unique within one interface, so this
		/// block may reuse numbers that IDataType also uses.
		/// </summary>
		[DispId(5010)]
		int Empty
		{
			get;
		}

		[DispId(5011)]
		int RequestFacilityInfo
		{
			get;
		}

		[DispId(5012)]
		int ReceivedFacilityInfo
		{
			get;
		}

		[DispId(5013)]
		int RequestInsurerList
		{
			get;
		}

		[DispId(5014)]
		int ReceivedInsurerList
		{
			get;
		}

		[DispId(5015)]
		int SubmitResponse
		{
			get;
		}

		[DispId(5016)]
		int SubmitOCF18
		{
			get;
		}

		[DispId(5017)]
		int SubmitOCF21C
		{
			get;
		}

		[DispId(5018)]
		int SubmitOCF23
		{
			get;
		}

		[DispId(5019)]
		int SubmitOCF22
		{
			get;
		}

		[DispId(5020)]
		int SubmitOCF21B
		{
			get;
		}

		[DispId(5021)]
		int ReceivedHcaiTableLeftSide
		{
			get;
		}

		[DispId(5023)]
		int ReceivedAppointmentString
		{
			get;
		}

		[DispId(5024)]
		int DocumentStatusChanged
		{
			get;
		}

		[DispId(5025)]
		int Error
		{
			get;
		}

		[DispId(5026)]
		int VoidDocument
		{
			get;
		}

		[DispId(5027)]
		int VoidDocumentResponse
		{
			get;
		}

		[DispId(5028)]
		int RequestActivityList
		{
			get;
		}

		[DispId(5029)]
		int ActivityListRecieved
		{
			get;
		}

		[DispId(5030)]
		int BatchProcessingCompleted
		{
			get;
		}
	}
}
