using System;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CyreVio;
using Tests.StandIns;
using Xunit;
using HCAIModule = QuabeVan.HCAIModule;

namespace Tests.Server
{
	/// <summary>005's jobs, through 004's GalneVo against the started service.</summary>
	[Collection("SqlServer")]
	public class ServiceTests : IClassFixture<QuabeVanFixture>
	{
		private readonly QuabeVanFixture svc;

		public ServiceTests(SqlServerFixture sql, QuabeVanFixture svc)
		{
			this.svc = svc;
			// xUnit builds a new ServiceTests for each test while sharing the class fixture, so
			// Start is called before every test with MakeRows as its seeding callback.
			svc.Start(sql, () => MakeRows(sql));
		}

		/// <summary>Plans 501-506 of one client case, each with its current HCAIStatusLog row.</summary>
		private static void MakeRows(SqlServerFixture sql)
		{
			using (SqlConnection c = new SqlConnection(sql.ConnectionString()))
			{
				c.Open();
				string rows = "INSERT Client VALUES (7001, 'Doe', 'John'); INSERT Client_Case VALUES ('C7001', 7001);";
				// Each tuple is (report id, form table, status code). 505 at 3 and 506 at 6 are
				// the ones the skip test expects to stay unchanged; its row count of 2 shows they
				// read back as Submitted and SuccessfullyDelivered.
				foreach (var d in new[] { Tuple.Create(501, "OCF18", 2), Tuple.Create(502, "OCF23", 2), Tuple.Create(504, "OCF22", 2),
					Tuple.Create(505, "OCF18", 3), Tuple.Create(506, "OCF18", 6), Tuple.Create(507, "OCF18", 2) })
				{
					// For 501 this appends INSERT OCF18 VALUES (501, ...), INSERT PaperWork VALUES
					// (501, 'C7001'), and a current, unarchived status row stamped with the
					// server's time.
					rows += "INSERT " + d.Item2 + " VALUES (" + d.Item1 + ", 'Ann', 'Adjuster', 'Northern Mutual', 1000, 0, 1);"
						+ "INSERT PaperWork VALUES (" + d.Item1 + ", 'C7001');"
						+ "INSERT HCAIStatusLog (ReportID, OCFType, OCFStatus, StatusDate, StatusTime, IsCurrentStatus, Archived) VALUES ("
						+ d.Item1 + ", '" + d.Item2 + "', " + d.Item3 + ", GETDATE(), GETDATE(), 1, 0);";
				}
				// All the inserts go to the server as one command text on one connection.
				new SqlCommand(rows, c).ExecuteNonQuery();
			}
		}

		private static void WaitFor(Func<bool> done)
		{
			// Polls up to 150 times, 100 ms apart (about 15 seconds), and stops early once done is
			// true. The final Assert calls done once more, so a timeout fails the test.
			for (int i = 0; i < 150 && !done(); i++)
				Thread.Sleep(100);
			Assert.True(done());
		}

		private object Current(string what, int id)
		{
			// Only the row flagged IsCurrentStatus = 1 is read, so earlier statuses kept in the
			// log do not interfere.
			return svc.Scalar("SELECT " + what + " FROM HCAIStatusLog WHERE ReportID = " + id + " AND IsCurrentStatus = 1");
		}

		private static Batch Batch(params string[] idAndTypes)
		{
			Batch b = new Batch();
			// Arguments come in pairs, id then type, so the count must be even:
			// Batch("505","OCF18","507","OCF18") makes two items.
			for (int i = 0; i < idAndTypes.Length; i += 2)
				b.AddItem(new BatchItem { OCFID = idAndTypes[i], OCFType = idAndTypes[i + 1] });
			return b;
		}

		[Fact]
		public void ClientsShareTheMapAndMessages()
		{
			GalneVo a = svc.Connect("FrontDesk");
			GalneVo b = svc.Connect("Billing");
			try
			{
				ManualResetEvent table = new ManualResetEvent(false), left = new ManualResetEvent(false), test = new ManualResetEvent(false), appt = new ManualResetEvent(false);
				a.TableMapEvent += delegate { table.Set(); };
				a.TableMapLeftSideEvent += delegate { left.Set(); };
				// Billing's handler watches for both the TestConnection text and the appointment
				// notice, which FrontDesk sends later in this test.
				b.NetEvent += delegate(string s) { if (s == "hello") test.Set(); if (s == Commands.APPT_STRING) appt.Set(); };

				HCAITableInfo add = new HCAITableInfo();
				add.AddLineItemToMap(new HCAITableLineItem { OCFType = "OCF21B", OCFID = "9001", OCFStatus = (int)HCAIStatus.Created, StatusDate = "01/02/2026", StatusTime = "10:00 AM", last_name = "Roe" });
				add.AddLineItemToMap(new HCAITableLineItem { OCFType = "OCF21C", OCFID = "9002", OCFStatus = (int)HCAIStatus.Approved, StatusDate = "01/03/2026", StatusTime = "10:00 AM", last_name = "Poe" });
				a.BatchAddDocumentToHCAIMap(add);
				// the server tells every client of the database its new left side; the next
				// request waits for that, as the messages of both directions share one lock
				Assert.True(left.WaitOne(15000));
				Assert.True(a.GetTableMapLeftSide().GetGroupCount(0) >= 1);
				// Reset so the explicit left-side request below has to raise a new event rather
				// than pass on this one.
				left.Reset();

				a.RequestTableMapFromServer();
				Assert.True(table.WaitOne(15000));
				HCAITableInfo all = a.GetTableMap();
				Assert.Equal("UNIVERSALCPR", all.DBName);
				Assert.Equal("Roe", all.FindLineItem("9001", "OCF21B").last_name);
				// The full map holds both the documents added above and the seeded plans, such as
				// 501.
				Assert.NotNull(all.FindLineItem("501", "OCF18"));

				table.Reset();
				a.RequestTableMapGroupFromServer(6);
				Assert.True(table.WaitOne(15000));
				HCAITableInfo group = a.GetTableMap();
				Assert.Equal(6, group.RequestedGroup);
				// Of the two added items, only 9002 is expected in group 6. Filtering ids that
				// start with 9 leaves just it, whatever seeded rows the group also holds.
				Assert.Equal(new[] { "9002" }, Enumerable.Range(0, group.GetNumberOfRowsInGroup(6)).Select(i => group.GetLineItemByGroup(6, i).OCFID).Where(id => id.StartsWith("9")));

				a.RequestTableMapLeftSideFromServer();
				Assert.True(left.WaitOne(15000));
				Assert.True(a.GetTableMapLeftSide().GetGroupCount(6) >= 1);

				a.TestConnection("hello");
				Assert.True(test.WaitOne(15000));
				a.SendApptMsgToServer("case C7001 opened");
				Assert.True(appt.WaitOne(15000));
				IDataType d;
				while ((d = b.GetResponse()).MessageType != new MessageType().ReceivedAppointmentString) Assert.NotEqual(0, d.MessageType);
				Assert.Equal("case C7001 opened", ((AppBook)d).AppBookString);
			}
			finally
			{
				a.Disconnect();
				b.Disconnect();
			}
		}

		[Fact]
		public void InsurerAndFacilityListsComeFromHCAI()
		{
			GalneVo a = svc.Connect("FrontDesk");
			try
			{
				// An AutoResetEvent clears itself after each wait, so one event serves the insurer
				// wait and then the facility wait. The handler sets it only on GET_HCAI_INSURERS,
				// so the facility reply must raise that same notice.
				AutoResetEvent got = new AutoResetEvent(false);
				a.NetEvent += delegate(string s) { if (s == Commands.GET_HCAI_INSURERS) got.Set(); };
				a.GetInsurerList();
				Assert.True(got.WaitOne(15000));
				InsurerList insurers = (InsurerList)a.GetResponse();
				Assert.Equal(2, insurers.Count);
				Assert.Equal("Northern Mutual", insurers.GetInsurer(0).Insurer_Name);
				Assert.Equal("Toronto Claims", insurers.GetInsurer(0).Branches.Branch_Name);

				a.GetFacilityInfo();
				Assert.True(got.WaitOne(15000));
				FacilityList facilities = (FacilityList)a.GetResponse();
				Assert.Equal("Sample Clinic", facilities.GetFacility(0).Facility_Name);
				Assert.Equal("Smith", facilities.GetFacility(0).Providers.Provider_Last_Name);
			}
			finally
			{
				a.Disconnect();
			}
		}

		[Fact]
		public void SubmittedBatchGetsHCAIsAnswerThenWithdrawIsGranted()
		{
			GalneVo a = svc.Connect("FrontDesk");
			try
			{
				a.BatchSubmit(Batch("501", "OCF18"));
				// Polls the map rather than the database. The status column reads back as a short,
				// so the enum is cast to short for Assert.Equal to match the boxed value.
				WaitFor(() => svc.MapStatus(501, "OCF18") == (int)HCAIStatus.SuccessfullyDelivered);
				Assert.Equal((short)HCAIStatus.SuccessfullyDelivered, Current("OCFStatus", 501));
				string number = (string)Current("HCAIDocumentNumber", 501);
				// The document number HCAI returned is all digits, and the withdraw below sends it
				// back.
				Assert.Matches("^[0-9]+$", number);
				// the log keeps the earlier statuses: compliant, submitted, delivered
				Assert.Equal(3, Convert.ToInt32(svc.Scalar("SELECT COUNT(*) FROM HCAIStatusLog WHERE ReportID = 501")));

				a.WithdrawDocumentFromHCAI("501", "OCF18", number);
				WaitFor(() => svc.MapStatus(501, "OCF18") == (int)HCAIStatus.WithdrawGranted);
				Assert.Equal((short)HCAIStatus.WithdrawGranted, Current("OCFStatus", 501));
			}
			finally
			{
				a.Disconnect();
			}
		}

		[Fact]
		public void BatchSkipsSubmittedAndFinishedDocuments()
		{
			GalneVo a = svc.Connect("FrontDesk");
			try
			{
				// 507 is the last item, so waiting for it to be delivered gives the batch time to
				// pass over 505 and 506.
				a.BatchSubmit(Batch("505", "OCF18", "506", "OCF18", "507", "OCF18"));
				WaitFor(() => svc.MapStatus(507, "OCF18") == (int)HCAIStatus.SuccessfullyDelivered);
				Assert.Equal((short)HCAIStatus.Submitted, Current("OCFStatus", 505));
				Assert.Equal((short)HCAIStatus.SuccessfullyDelivered, Current("OCFStatus", 506));
				// 506 never went to HCAI, so it has no document number.
				Assert.Equal(DBNull.Value, Current("HCAIDocumentNumber", 506));
				// Two rows means only the seeded status row of each; a skipped document gets no
				// new log entry.
				Assert.Equal(2, Convert.ToInt32(svc.Scalar("SELECT COUNT(*) FROM HCAIStatusLog WHERE ReportID IN (505, 506)")));
				// The service's state file must not record 505 as a document key.
				Assert.DoesNotContain("PMS_Document_Key=\"505\"", System.IO.File.ReadAllText(svc.StateFile));
			}
			finally
			{
				a.Disconnect();
			}
		}

		[Fact]
		public void SubmitOfAFormHCAIDoesNotTakeLeavesTheMapToTheOthers()
		{
			GalneVo a = svc.Connect("FrontDesk");
			GalneVo b = null;
			try
			{
				int sides = 0;
				// The counter is raised from the client's event thread, hence Interlocked.
				a.TableMapLeftSideEvent += delegate { Interlocked.Increment(ref sides); };
				HCAITableInfo add = new HCAITableInfo();
				add.AddLineItemToMap(new HCAITableLineItem { OCFType = "FORM1", OCFID = "9101", OCFStatus = (int)HCAIStatus.HCAICompliant, StatusDate = "01/02/2026", StatusTime = "10:00 AM", last_name = "Roe" });
				a.BatchAddDocumentToHCAIMap(add);
				WaitFor(() => sides >= 1);
				// the batch's new left side, then its submit, then the left side at its end
				sides = 0;
				a.BatchSubmit(Batch("9101", "FORM1"));
				WaitFor(() => sides >= 2);

				// A second client connects after the FORM1 submit has ended, and its left-side
				// request must still be answered within 15 seconds.
				b = svc.Connect("Billing");
				ManualResetEvent left = new ManualResetEvent(false);
				b.TableMapLeftSideEvent += delegate { left.Set(); };
				b.RequestTableMapLeftSideFromServer();
				Assert.True(left.WaitOne(15000));
			}
			finally
			{
				a.Disconnect();
				if (b != null)
					b.Disconnect();
			}
		}

		[Fact]
		public void AdjusterResponsePassTakesAndAcksQueuedResponses()
		{
			HCAIModule hcai = new HCAIModule(svc.MapServer, "UNIVERSALCPR", "hcaiuser", "hcaipass", "FAC-0001", new DateTime(2010, 9, 1));
			// 502 is submitted as an OCF23 and must come back delivered before any responses are
			// taken.
			Assert.Equal(HCAIStatus.SuccessfullyDelivered, hcai.submitOCF23("502").New_HCAI_Status);
			// above the most Lakeshore General approves for a plan; an insurer HCAI does not know
			svc.Scalar("INSERT OCF18 VALUES (508, 'Ann', 'Adjuster', 'Lakeshore General', 1000, 0, 1); INSERT OCF18 VALUES (509, 'Ann', 'Adjuster', 'Nowhere Insurance', 1000, 0, 1)");
			hcai.submitOCF18("508");
			hcai.submitOCF18("509");

			// Runs one adjuster-response pass at once, with a null argument.
			svc.Service.CheckAdjusterResponse(null);

			// After the pass, the map and the log agree on each response: 502 Approved, 508
			// PartiallyApproved, 509 NotApproved. A null from getAdjusterResponse shows nothing is
			// left queued.
			Assert.Equal((int)HCAIStatus.Approved, svc.MapStatus(502, "OCF23"));
			Assert.Equal((short)HCAIStatus.Approved, Current("OCFStatus", 502));
			Assert.Equal((short)HCAIStatus.PartiallyApproved, Current("OCFStatus", 508));
			Assert.Equal((short)HCAIStatus.NotApproved, Current("OCFStatus", 509));
			Assert.Null(hcai.getAdjusterResponse());
		}

		[Fact]
		public void PendingCheckListsPendingPlans()
		{
			HCAIModule hcai = new HCAIModule(svc.MapServer, "UNIVERSALCPR", "hcaiuser", "hcaipass", "FAC-0001", new DateTime(2010, 9, 1));
			string number = hcai.submitOCF22("504").HCAI_Document_Number;

			// A window of an hour on either side of now takes in the OCF22 just submitted.
			global::QuabeVan.Batch pending = hcai.GetActivityList_ToFindPendingOCFS_ByPeriods(DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1));

			// Finds the item by the number HCAI returned. Single throws if that number appears
			// zero times or more than once.
			global::QuabeVan.BatchItem item = Enumerable.Range(0, pending.Count).Select(pending.GetItem).Single(i => i.HCAINumber == number);
			Assert.Equal("504", item.OCFID);
			Assert.Equal((int)HCAIStatus.Pending, item.NewStatus);
		}

		/// <summary>
		/// Frames a message the way the service reads it: a 4-byte zero, a 4-byte body length, then
		/// the ASCII body. BitConverter uses the machine's byte order, so "abc" goes out as 00 00
		/// 00 00, 03 00 00 00, then the three bytes.
		/// </summary>
		internal static void Send(Socket s, string text)
		{
			byte[] body = Encoding.ASCII.GetBytes(text);
			s.Send(BitConverter.GetBytes(0));
			s.Send(BitConverter.GetBytes(body.Length));
			s.Send(body);
		}

		internal static string Receive(Socket s)
		{
			// Reads the 8-byte header in full, takes the body length from bytes 4-7, then reads
			// exactly that many bytes; the first four header bytes are not checked.
			byte[] head = new byte[8];
			int got = 0;
			while (got < 8) got += Read(s, head, got, 8 - got);
			byte[] body = new byte[BitConverter.ToInt32(head, 4)];
			got = 0;
			while (got < body.Length) got += Read(s, body, got, body.Length - got);
			return Encoding.ASCII.GetString(body);
		}

		/// <summary>Some of the bytes asked for; a connection closed by the other end throws.</summary>
		private static int Read(Socket s, byte[] buffer, int offset, int size)
		{
			int n = s.Receive(buffer, offset, size, SocketFlags.None);
			// Receive returns 0 when the other end closed, so this is turned into an exception to
			// keep the read loops from spinning.
			if (n == 0)
				throw new SocketException((int)SocketError.ConnectionReset);
			return n;
		}

		[Fact]
		public void CommandsAreAnsweredByTheirOutcome()
		{
			using (Socket inbound = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
			using (Socket outbound = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
			{
				// Both sockets give up after 15 seconds, so a missing reply fails the test instead
				// of hanging it.
				inbound.ReceiveTimeout = outbound.ReceiveTimeout = 15000;
				inbound.Connect("127.0.0.1", svc.Port);
				// The service takes two connections: Port, which greets with CON_SUCCESS and takes
				// the client parameters, and Port + 1, where the commands below are sent.
				outbound.Connect("127.0.0.1", svc.Port + 1);
				Assert.Equal(Commands.CON_SUCCESS, Receive(inbound));
				string sep = Commands.SEP[0];
				// The parameters are server, database and client name, each between separators;
				// the name here is Raw.
				Send(inbound, sep + Commands.CLIENT_PARAMS + sep + "(local)\\SQLEXPRESS" + sep + "UniversalCPR" + sep + "Raw" + sep);
				Assert.Equal(Commands.RECV_OK, Receive(inbound));

				Send(outbound, sep + "NO_SUCH_COMMAND" + sep);
				Assert.Equal(Commands.ERROR_UNKNOWN_COMMAND, Receive(outbound));
				Send(outbound, sep + Commands.HCAI_CHANGE_CREDENTIALS + sep + "FAC-0001" + sep + "hcaiuser" + sep + "hcaipass" + sep);
				Assert.Equal(Commands.RECV_OK, Receive(outbound));
				Send(outbound, sep + Commands.DISCONNECT + sep);
				Assert.Equal(Commands.RECV_OK, Receive(outbound));
			}
		}
	}
}
