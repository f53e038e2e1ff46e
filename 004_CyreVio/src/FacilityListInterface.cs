/*
 * Declares an indexed facility list message with a settable Count and position-based get and set,
 * with the facility passed before its index when setting.
 */
using System;
using System.Runtime.InteropServices;

namespace CyreVio
{
	[Guid("4F644FA5-F124-4fc2-9214-7ECE35753869")]
	public interface FacilityListInterface : CyreVio.IDataType
	{
		[DispId(920)]
		int Count
		{
			get;set;
		}

		[DispId(921)]
		Facility GetFacility(int num);

		[DispId(922)]
		void SetFacility(Facility f, int num);
	}

}
