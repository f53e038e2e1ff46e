/*
 * Declares a facility record for COM clients: registry ID, name, address, phone, authorizing
 * officer and lock flag, all as strings, plus its providers. Its DispIds 900 to 913 sit just below
 * the provider range that starts at 914.
 */
using System;
using System.Runtime.InteropServices;

namespace CyreVio
{
	[Guid("EB352A58-4E90-4d1f-85BF-9A3E4A59219A")]
	public interface FacilityInterface
	{
		[DispId(900)]
		string HCAI_Facility_Registry_ID
		{
			get;set;
		}

		[DispId(901)]
		string Facility_Name
		{
			get;set;
		}

		[DispId(902)]
		string Address_Line_1
		{
			get;set;
		}

		[DispId(903)]
		string Address_Line_2
		{
			get;set;
		}

		[DispId(904)]
		string City
		{
			get;set;
		}

		[DispId(905)]
		string Province
		{
			get;set;
		}

		[DispId(906)]
		string Postal_Code
		{
			get;set;
		}

		[DispId(907)]
		string AISI_Facility_Number
		{
			get;set;
		}

		[DispId(908)]
		string Telephone_Number
		{
			get;set;
		}

		[DispId(909)]
		string Authorizing_Officer_First_Name
		{
			get;set;
		}

		[DispId(910)]
		string Authorizing_Officer_Last_Name
		{
			get;set;
		}

		[DispId(911)]
		string Authorizing_Officer_Title
		{
			get;set;
		}

		[DispId(912)]
		string Lock_Payable_Flag
		{
			get;set;
		}

		/// <summary>
		/// Typed as one ProviderList object, not an indexed collection.
		/// </summary>
		[DispId(913)]
		ProviderList Providers
		{
			get;set;
		}
	}
}
