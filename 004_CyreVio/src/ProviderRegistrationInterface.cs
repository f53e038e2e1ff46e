/*
 * Declares a provider registration as two strings, a registration number and a profession.
 */
using System;
using System.Runtime.InteropServices;

namespace CyreVio
{
	[Guid("E9385852-CBC8-437c-96C3-4D748701103D")]
	public interface ProviderRegistrationInterface
	{
		[DispId(918)]
		string Registration_Number
		{
			get;set;
		}

		[DispId(919)]
		string Profession
		{
			get;set;
		}

	}
}
