/*
 * Declares one HCAI table row: document type, ID and status, status date and time as strings,
 * client and MVA names, invoice totals and plan data.
 */
using System;
using System.Runtime.InteropServices;

namespace CyreVio
{
	[Guid("C79AC426-D7C8-42f4-8D09-069A842C29F4")]
	public interface HCAITableLineItemInterface
	{
		/// <summary>
		/// The seventeen properties run in the same order as the parameters of
		/// AddDocumentToHCAIMap, which sends each of them as a string.
		/// </summary>
		[DispId(5000)]
		string OCFType
		{
			get;set;
		}

		[DispId(5001)]
		string OCFID
		{
			get;set;
		}

		[DispId(5002)]
		int OCFStatus
		{
			get;set;
		}

		[DispId(5003)]
		string StatusDate
		{
			get;set;
		}

		[DispId(5004)]
		string StatusTime
		{
			get;set;
		}

		[DispId(5005)]
		int client_id
		{
			get;set;
		}

		[DispId(5006)]
		string last_name
		{
			get;set;
		}

		[DispId(5007)]
		string first_name
		{
			get;set;
		}

		[DispId(5008)]
		string CaseID
		{
			get;set;
		}

		[DispId(5009)]
		string MVAAFirstName
		{
			get;set;
		}

		[DispId(5010)]
		string MVAALastName
		{
			get;set;
		}

		[DispId(5011)]
		string MVAInsName
		{
			get;set;
		}

		/// <summary>
		/// Total and ATotal are single-precision floats.
		/// </summary>
		[DispId(5012)]
		float Total
		{
			get;set;
		}

		[DispId(5013)]
		string InvoiceVersion
		{
			get;set;
		}

		[DispId(5014)]
		float ATotal
		{
			get;set;
		}

		[DispId(5015)]
		int PlanNo
		{
			get;set;
		}

		[DispId(5016)]
		int NumberOfDays
		{
			get;set;
		}
	}
}
