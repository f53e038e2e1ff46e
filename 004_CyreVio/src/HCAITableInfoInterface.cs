/*
 * Declares a table of HCAI line items that COM clients can walk by status or by group, search by
 * document ID and type, or extend, alongside the server and database it came from.
 */
using System;
using System.Runtime.InteropServices;

namespace CyreVio
{
	[Guid("16422849-9B01-41c2-BB11-945F79847C3D")]
	public interface HCAITableInfoInterface
	{
		[DispId(6000)]
		string ServerName
		{
			get;set;
		}

		[DispId(6001)]
		string DBName
		{
			get;set;
		}

		[DispId(6002)]
		int ServerVersion
		{
			get;set;
		}

		[DispId(6003)]
		int GetNumberOfStatuses();

		[DispId(6004)]
		int GetNumberOfRowsInStatus(int status);
		
		[DispId(6005)]
		HCAITableLineItem GetLineItemByStatus (int status, int pos);

		/// <summary>
		/// Takes the ID before the type, the reverse of the order AddDocumentToHCAIMap uses.
		/// </summary>
		[DispId(6006)]
		HCAITableLineItem FindLineItem(string ocfID, string ocfType);

		[DispId(6007)]
		int RequestedGroup
		{
			get;set;
		}

		[DispId(6008)]
		int GetNumberOfRowsInGroup(int group);

		[DispId(6009)]
		HCAITableLineItem GetLineItemByGroup(int group, int pos);

		[DispId(6010)]
		bool AddLineItemToMap(HCAITableLineItem li);

	}
}
