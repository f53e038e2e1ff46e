/*
 * Declares a message that reports a line count for each group code.
 */
using System;
using System.Runtime.InteropServices;

namespace CyreVio
{
	[Guid("82B6C2CB-71D0-4147-9A1F-BB502544172F")]
	public interface HCAITableLeftSideInterface : CyreVio.IDataType
	{
		[DispId(2010)]
		int GetGroupCount(int group);
	}
}
