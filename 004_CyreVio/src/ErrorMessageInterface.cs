/*
 * Declares the COM shape of an error message: nine error fields added to the message header and
 * XML round trip inherited from IDataType.
 */
using System;
using System.Runtime.InteropServices;

namespace CyreVio
{
	[Guid("4A1AA52F-605D-4563-84BA-828C4C606B90")]
	public interface ErrorMessageInterface : IDataType
	{
		[DispId(3600)]
		string Error_OCFType
		{
			get;set;
		}

		[DispId(3601)]
		string Error_Applicant_FirstName
		{
			get;set;
		}

		[DispId(3602)]
		string Error_Applicant_LastName
		{
			get;set;
		}

		[DispId(3603)]
		string Error_PlanNumber
		{
			get;set;
		}

		[DispId(3604)]
		string Error_HCAI_ErrorType
		{
			get;set;
		}

		[DispId(3605)]
		string Error_ErrorList
		{
			get;set;
		}

		[DispId(3606)]
		string Error_PMS_Document_Key
		{
			get;set;
		}

		/// <summary>
		/// The only numeric error field; the HCAI error type above is a string.
		/// </summary>
		[DispId(3607)]
		int Error_ErrorType
		{
			get;set;
		}

		[DispId(3608)]
		string Error_HCAI_Document_Number
		{
			get;set;
		}
	}
}
