/*
 * Despite the list name, declares the fields of one provider: registry ID, last and first name,
 * and a single ProviderRegistration.
 */
using System;
using System.Runtime.InteropServices;

namespace CyreVio
{
	[Guid("24A28950-5A25-49b6-B233-36EDD1118084")]
	public interface ProviderListInterface
	{
		[DispId(914)]
		string HCAI_Provider_Registry_ID
		{
			get;set;
		}

		[DispId(915)]
		string Provider_Last_Name
		{
			get;set;
		}

		[DispId(916)]
		string Provider_First_Name
		{
			get;set;
		}

		[DispId(917)]
		CyreVio.ProviderRegistration ProviderReg
		{
			get;set;
		}

	}
}
