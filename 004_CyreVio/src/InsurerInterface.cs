/*
 * Declares an insurer as ID, name and status strings plus its branches, which are typed as a
 * single InsurerBranch object.
 */
using System;
using System.Runtime.InteropServices;

namespace CyreVio
{
	[Guid("D21CD779-7610-4fb5-8B43-9D5D8AC316DF")]
	public interface InsurerInterface
	{
		[DispId(943)]
		string Insurer_ID
		{
			get;set;
		}

		[DispId(944)]
		string Insurer_Name
		{
			get;set;
		}

		[DispId(945)]
		string Insurer_Status
		{
			get;set;
		}

		[DispId(946)]
		InsurerBranch Branches
		{
			get;set;
		}
	}
}
