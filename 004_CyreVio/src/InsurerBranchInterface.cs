/*
 * Declares an insurer branch as three strings: ID, name and status, with DispIds 947 to 949 right
 * after the insurer's own.
 */
using System;
using System.Runtime.InteropServices;

namespace CyreVio
{
	[Guid("A149FF17-9535-4112-992D-AB84C390B537")]
	public interface InsurerBranchInterface
	{
		[DispId(947)]
		string Branch_ID
		{
			get;set;
		}

		[DispId(948)]
		string Branch_Name
		{
			get;set;
		}

		[DispId(949)]
		string Branch_Status
		{
			get;set;
		}

	}
}
