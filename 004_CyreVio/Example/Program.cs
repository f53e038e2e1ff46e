/*
 * Connects using the host and port from the command line, then makes three requests in turn, each
 * answered through an event. The handlers only set AutoResetEvents; the main thread waits up to 30
 * seconds on each before reading the answer from the client. A missing answer prints a notice and
 * the run moves on to the next request. Exit codes are 1 for bad usage, 2 for a failed connect and
 * 0 otherwise.
 */
using System;
using System.Threading;
using CyreVio;

namespace CyreVioExample
{
	/// <summary>
	/// The example caller of GalneVo: connects to the server, asks for the insurer list, the
	/// table map and the left-side counts, prints what comes back and disconnects.
	/// Usage: CyreVioExample host port [dbServer] [dbName]
	/// </summary>
	class Program
	{
		static int Main(string[] args)
		{
			if(args.Length < 2)
			{
				Console.WriteLine("Usage: CyreVioExample host port [dbServer] [dbName]");
				return 1;
			}
			// Without the optional arguments, the local SQLEXPRESS instance and the UniversalCPR
			// database are used.
			string dbServer = args.Length > 2 ? args[2] : "(local)\\SQLEXPRESS";
			string dbName = args.Length > 3 ? args[3] : "UniversalCPR";

			GalneVo client = new GalneVo();
			AutoResetEvent tableMap = new AutoResetEvent(false);
			AutoResetEvent leftSide = new AutoResetEvent(false);
			AutoResetEvent insurers = new AutoResetEvent(false);
			// NetEvent passes a command name; only the insurer-list command releases the insurer
			// wait, and other names are just printed.
			client.NetEvent += delegate(string s)
			{
				Console.WriteLine("NetEvent: " + s);
				if(s == Commands.GET_HCAI_INSURERS)
					insurers.Set();
			};
			client.TableMapEvent += delegate { tableMap.Set(); };
			client.TableMapLeftSideEvent += delegate { leftSide.Set(); };

			// A port that isn't a number makes int.Parse throw before any connection is tried.
			int result = client.Connect(args[0], int.Parse(args[1]), "CyreVioExample", dbServer, dbName);
			Console.WriteLine("Connect: " + result);
			if(result != 0)
				return 2;

			client.GetInsurerList();
			// WaitOne returns false after 30000 ms, 30 seconds, if the event was not set.
			if(insurers.WaitOne(30000))
			{
				IDataType d = client.GetResponse();
				// The response is read as an InsurerList or an ErrorMessage; any other type prints
				// nothing.
				InsurerList list = d as InsurerList;
				if(list != null)
				{
					Console.WriteLine("Insurers: " + list.Count);
					for(int i = 0; i < list.Count; i++)
					{
						Insurer ins = list.GetInsurer(i);
						Console.WriteLine("  " + ins.Insurer_ID + " " + ins.Insurer_Name + " " + ins.Insurer_Status);
					}
				}
				else if(d is ErrorMessage)
					Console.WriteLine("Insurers: error message from the server");
			}
			else
				Console.WriteLine("Insurers: no answer");

			client.RequestTableMapFromServer();
			if(tableMap.WaitOne(30000))
			{
				HCAITableInfo tbl = client.GetTableMap();
				Console.WriteLine("Table map of " + tbl.ServerName + "/" + tbl.DBName);
				// Line items are grouped by status: the outer loop walks the statuses, the inner
				// loop the rows of each.
				for(int i = 0; i < tbl.GetNumberOfStatuses(); i++)
				{
					for(int j = 0; j < tbl.GetNumberOfRowsInStatus(i); j++)
					{
						HCAITableLineItem li = tbl.GetLineItemByStatus(i, j);
						Console.WriteLine("  " + li.OCFType + " " + li.OCFID + " status " + li.OCFStatus);
					}
				}
			}
			else
				Console.WriteLine("Table map: no answer");

			client.RequestTableMapLeftSideFromServer();
			if(leftSide.WaitOne(30000))
			{
				HCAITableLeftSide ls = client.GetTableMapLeftSide();
				string counts = "";
				// Appends one count per group, for indexes 0 up to NumberOfGroups - 1, each after
				// a space.
				for(int i = 0; i < (int)HCAIGroup.NumberOfGroups; i++)
					counts += " " + ls.GetGroupCount(i);
				Console.WriteLine("Left side:" + counts);
			}
			else
				Console.WriteLine("Left side: no answer");

			client.Disconnect();
			return 0;
		}
	}
}
