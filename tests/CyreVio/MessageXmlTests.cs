/*
 * Round-trips the message classes through their XML. Each document is turned into text and parsed
 * again before it is read, so only what is in the text carries over. Batch is written by one side
 * and read by the QuabeVan counterpart under different cultures. HCAITableInfo is checked for its
 * status lists, its groups and the group-only document. The insurer list is checked together with
 * the header that BasicMessage reads.
 */
using System.Globalization;
using System.Threading;
using System.Xml;
using CyreVio;
using Xunit;

namespace Tests.CyreVio
{
	/// <summary>
	/// The XML that 004's messages write and read back: the wire format shared with 005.
	/// </summary>
	public class MessageXmlTests
	{
		/// <summary>
		/// Loading OuterXml into a new document keeps nothing from the original objects, just as a
		/// document received over the socket would.
		/// </summary>
		static XmlDocument Reparse(XmlDocument doc)
		{
			XmlDocument copy = new XmlDocument();
			copy.LoadXml(doc.OuterXml);
			return copy;
		}

		[Fact]
		public void BatchRoundTripsItsItems()
		{
			Batch b = new Batch();
			b.AddItem(new BatchItem { OCFID = "12", OCFType = "OCF18", NewStatus = (int)HCAIStatus.Submitted, HCAINumber = "H1", ATotal = 10.5f, StatusDate = "01/02/2026", StatusTime = "10:15 AM" });
			// The second item sets only the ID, the type and OldStatus; the other fields keep
			// their defaults.
			b.AddItem(new BatchItem { OCFID = "13", OCFType = "OCF23", OldStatus = 2 });

			Batch read = new Batch();
			read.ParseXmlDocument(Reparse(b.CreateXmlDocument()));

			Assert.Equal(2, read.Count);
			BatchItem first = read.GetItem(0);
			Assert.Equal("12", first.OCFID);
			Assert.Equal("OCF18", first.OCFType);
			Assert.Equal((int)HCAIStatus.Submitted, first.NewStatus);
			Assert.Equal("H1", first.HCAINumber);
			// 10.5 is exactly 21/2 in binary, so exact float equality is safe here; the same holds
			// for 20.25 (81/4) and 125.25 (501/4).
			Assert.Equal(10.5f, first.ATotal);
			Assert.Equal("01/02/2026", first.StatusDate);
			Assert.Equal("OCF23", read.GetItem(1).OCFType);
			Assert.Equal(2, read.GetItem(1).OldStatus);
		}

		[Fact]
		public void BatchTotalsPassBetweenClientAndServerWhateverTheirCultures()
		{
			// The thread's culture is saved here and restored in finally, so later tests on this
			// thread do not run under de-DE.
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			try
			{
				Batch b = new Batch();
				b.AddItem(new BatchItem { OCFID = "12", OCFType = "OCF18", ATotal = 10.5f });
				// The document is written under de-DE, where 10.5 is formatted "10,5", and read
				// under en-US. The assertion passes only if the written total reads back as 10.5.
				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				XmlDocument client = Reparse(b.CreateXmlDocument());
				QuabeVan.Batch server = new QuabeVan.Batch();
				Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
				server.ParseXmlDocument(client);
				Assert.Equal(10.5f, server.GetItem(0).ATotal);

				// The same check in the other direction: the server's document is written under
				// de-DE and the client reads it under en-US.
				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				server.GetItem(0).ATotal = 20.25f;
				XmlDocument answer = Reparse(server.CreateXmlDocument());
				Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
				Batch read = new Batch();
				read.ParseXmlDocument(answer);
				Assert.Equal(20.25f, read.GetItem(0).ATotal);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void VoidResponseRoundTripsItsOutcome()
		{
			QuabeVan.VoidDocumentResponse r = new QuabeVan.VoidDocumentResponse { MessageType = 17, HCAI_DocumentNumber = "H77", PMS_Document_Key = "501", Result = "Voided" };

			QuabeVan.VoidDocumentResponse read = new QuabeVan.VoidDocumentResponse();
			// The test expects ReadXMLDocument to return 0 for a document it can read.
			Assert.Equal(0, read.ReadXMLDocument(Reparse(r.CreateXMLDocument())));

			Assert.Equal(17, read.MessageType);
			Assert.Equal("H77", read.HCAI_DocumentNumber);
			Assert.Equal("501", read.PMS_Document_Key);
			Assert.Equal("Voided", read.Result);
		}

		static HCAITableLineItem Line(string type, string id, HCAIStatus status, string date, string time)
		{
			// The last name and total are fixed, so the round trip also carries fields beyond an
			// item's key.
			return new HCAITableLineItem { OCFType = type, OCFID = id, OCFStatus = (int)status, StatusDate = date, StatusTime = time, last_name = "Doe", Total = 125.25f };
		}

		[Fact]
		public void TableMapRoundTripsByStatusAndGroup()
		{
			HCAITableInfo tbl = new HCAITableInfo { ServerName = "srv", DBName = "UniversalCPR", ServerVersion = 3 };
			// Two Created OCF18 items with IDs "10" and "9", and one Approved OCF23 item.
			tbl.AddLineItemToMap(Line("OCF18", "10", HCAIStatus.Created, "01/02/2026", "09:00 AM"));
			tbl.AddLineItemToMap(Line("OCF18", "9", HCAIStatus.Created, "01/03/2026", "09:00 AM"));
			tbl.AddLineItemToMap(Line("OCF23", "5", HCAIStatus.Approved, "01/01/2026", "08:00 AM"));

			HCAITableInfo read = new HCAITableInfo(Reparse(tbl.CreateXMLDocument()));

			Assert.Equal("srv", read.ServerName);
			Assert.Equal("UniversalCPR", read.DBName);
			Assert.Equal(3, read.ServerVersion);
			// A document for the whole table reads back with RequestedGroup -1; a group's document
			// carries its group number.
			Assert.Equal(-1, read.RequestedGroup);
			Assert.Equal(2, read.GetNumberOfRowsInStatus((int)HCAIStatus.Created));
			// status lists are in ID order, "9" before "10"
			Assert.Equal("9", read.GetLineItemByStatus((int)HCAIStatus.Created, 0).OCFID);
			Assert.Equal("Doe", read.GetLineItemByStatus((int)HCAIStatus.Created, 1).last_name);
			Assert.Equal(125.25f, read.GetLineItemByStatus((int)HCAIStatus.Created, 1).Total);
			// The test expects the Approved item in group 6 and the two Created items in group 0.
			Assert.Equal(1, read.GetNumberOfRowsInGroup(6));
			Assert.NotNull(read.FindLineItem("5", "OCF23"));

			// The document for group 0 carries only that group, so group 6 reads back empty.
			HCAITableInfo group = new HCAITableInfo(Reparse(tbl.CreateXMLDocumentForGroup(0)));
			Assert.Equal(0, group.RequestedGroup);
			Assert.Equal(2, group.GetNumberOfRowsInGroup(0));
			Assert.Equal(0, group.GetNumberOfRowsInGroup(6));

			// cleared, the groups are empty too and a reload files each item once
			tbl.ClearAll();
			Assert.Equal(0, tbl.GetNumberOfRowsInGroup(0));
			// After ClearAll, adding the same item again gives a count of 1, not 2.
			tbl.AddLineItemToMap(Line("OCF18", "10", HCAIStatus.Created, "01/02/2026", "09:00 AM"));
			Assert.Equal(1, tbl.GetNumberOfRowsInGroup(0));
		}

		[Fact]
		public void InsurerListRoundTripsWithBranches()
		{
			// Sized for two, and filled by index with SetInsurer.
			InsurerList list = new InsurerList(2);
			list.MessageType = new MessageType().ReceivedInsurerList;
			Insurer a = new Insurer { Insurer_ID = "I1", Insurer_Name = "First", Insurer_Status = "Active" };
			// Assigning Branches twice gives the insurer two branches. The reads below expect
			// North, then South, then null.
			a.Branches = new InsurerBranch { Branch_ID = "B1", Branch_Name = "North", Branch_Status = "Active" };
			a.Branches = new InsurerBranch { Branch_ID = "B2", Branch_Name = "South", Branch_Status = "Closed" };
			list.SetInsurer(a, 0);
			list.SetInsurer(new Insurer { Insurer_ID = "I2", Insurer_Name = "Second", Insurer_Status = "Active" }, 1);

			XmlDocument doc = Reparse(list.CreateXMLDocument());
			BasicMessage header = new BasicMessage();
			// BasicMessage reads only the common header, which holds the message type the list was
			// given.
			header.ReadXMLDocument(doc);
			Assert.Equal(4, header.MessageType);

			InsurerList read = new InsurerList();
			Assert.Equal(0, read.ReadXMLDocument(doc));
			Assert.Equal(2, read.Count);
			Insurer first = read.GetInsurer(0);
			Assert.Equal("First", first.Insurer_Name);
			Assert.Equal("North", first.Branches.Branch_Name);
			Assert.Equal("South", first.Branches.Branch_Name);
			Assert.Null(first.Branches);
			Assert.Equal("I2", read.GetInsurer(1).Insurer_ID);

			// a list whose Count is set after it is made holds as many
			FacilityList facilities = new FacilityList();
			// Count is set before SetFacility, so index 0 is accepted and kept.
			facilities.Count = 1;
			facilities.SetFacility(new Facility(), 0);
			Assert.NotNull(facilities.GetFacility(0));
		}
	}
}
