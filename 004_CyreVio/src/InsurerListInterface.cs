/*
 * Declares an indexed insurer list message with a settable Count and position-based get and set,
 * the insurer passed before its index.
 */
using System;
using System.Runtime.InteropServices;

namespace CyreVio
{
	[Guid("BECF9992-5800-4ab3-BB14-EB46A5C4AE89")]
	public interface InsurerListInterface : CyreVio.IDataType
	{
		[DispId(940)]
		int Count
		{
			get;set;
		}

		[DispId(941)]
		void SetInsurer(Insurer ns, int num);

		[DispId(942)]
		Insurer GetInsurer(int num);
	}
}
