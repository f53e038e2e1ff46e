/*
 * The submit, void and adjuster-response methods build an XML payload and post it through Call.
 * They read the answer's message type with TypeOf and the element after the header with Body, turn
 * the outcome into an OCFMapReturnType via Result, and write it through StoreStatus, which opens
 * its own connection for each status. Lists go through GetList, which turns any failure into an
 * ErrorMessage instead. The credentials from the constructor or setIdLoginPass go into every
 * request, and the static count of adjuster responses per HCAI number is shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using CyreVio;

namespace QuabeVan
{
	/// <summary>
	/// The link between a business database and the HCAI web service (its address is the setting
	/// "HCAIUrl"): it reads a document from the database, sends it to HCAI, stores the status that
	/// HCAI's answer gives in HCAIStatusLog and returns it for the map. Every request carries the
	/// clinic's HCAI id, login and password; every answer is a root element whose first child is
	/// a basicmessage with a MessageType code.
	/// </summary>
	public class HCAIModule
	{
		private string mServer;
		private string mDB;
		private string mLogin;
		private string mPassword;
		private string mClinicID;
		private DateTime mSept2010;
		/// <summary>
		/// Holds the message-type codes that TypeOf results are compared with and that Error stamps
		/// on its messages; being static, one instance serves all modules.
		/// </summary>
		private static MessageType mTypes = new MessageType();

		/// <summary>How often the same document may come back as an adjuster response before it is only acknowledged.</summary>
		public int mAdjResponseDocNumberMax;
		/// <summary>
		/// Counts how many times getAdjusterResponse has seen each HCAI document number. It is
		/// static and locked, so the counts are shared by every HCAIModule in the process, and
		/// nothing here removes them.
		/// </summary>
		private static Dictionary<string, int> mAdjResponseSeen = new Dictionary<string, int>();

		public string BusinessName { get; set; }
		public string BusinessPhone { get; set; }
		public string WebID { get; set; }

		public HCAIModule(string server, string db, string login, string password, string clinicID, DateTime sept2010)
		{
			mServer = server;
			mDB = db;
			mLogin = login;
			mPassword = password;
			mClinicID = clinicID;
			mSept2010 = sept2010;
			// With this default, a response for one document number is stored up to 10000 times
			// before it is only handed back.
			mAdjResponseDocNumberMax = 10000;
		}

		/// <summary>
		/// Replaces the credentials that Call puts on each later request.
		/// </summary>
		public void setIdLoginPass(string id, string login, string pass)
		{
			mClinicID = id;
			mLogin = login;
			mPassword = pass;
		}

		/// <summary>
		/// Opens a new connection to the module's server and database on each call and returns a
		/// command on it. The caller owns the connection and must close cmd.Connection, as
		/// StoreStatus and ReadDocument do in finally blocks.
		/// </summary>
		public SqlCommand GetSqlDBConnection()
		{
			SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder();
			csb.InitialCatalog = mDB;
			csb.UserID = "uouser";
			csb.Password = "PLACEHOLDER_PASSWORD";
			csb.DataSource = mServer;
			SqlConnection conn = new SqlConnection(csb.ConnectionString);
			conn.Open();
			return conn.CreateCommand();
		}

		/// <summary>Invoices (OCF21B, OCF21C) are kept by InvoiceID, plans by ReportID.</summary>
		private static string IdColumn(string ocfType)
		{
			// Example: "OCF21B" and "OCF21C" give InvoiceID; "OCF18", "OCF22" and "OCF23" give
			// ReportID.
			return ocfType.StartsWith("OCF21") ? "InvoiceID" : "ReportID";
		}

		/// <summary>The document's current HCAIStatusLog row gives way to a new one with the status.</summary>
		public void ResetOCFToNewHCAIStatus(SqlCommand cmd, long ocfID, int status, string ocfType, string hcaiNo)
		{
			string id = IdColumn(ocfType);
			DateTime now = DateTime.Now;
			// Clearing first lets a command be reused after earlier calls left their parameters on
			// it.
			cmd.Parameters.Clear();
			// Both statements run as one batch. The update drops the current flag from the old
			// rows, so after the insert only the new row has IsCurrentStatus = 1 for that id and
			// type. The id column comes from IdColumn, since a column name can't be a parameter.
			cmd.CommandText = "UPDATE HCAIStatusLog SET IsCurrentStatus = 0 WHERE " + id + " = @id AND OCFType = @type AND IsCurrentStatus = 1; "
				+ "INSERT INTO HCAIStatusLog (" + id + ", OCFType, OCFStatus, StatusDate, StatusTime, IsCurrentStatus, Archived, HCAIDocumentNumber) "
				+ "VALUES (@id, @type, @status, @date, @time, 1, 0, @hcaiNo)";
			// The id goes as a double and the status as a short; an empty or null HCAI number is
			// stored as NULL.
			cmd.Parameters.AddWithValue("@id", (double)ocfID);
			cmd.Parameters.AddWithValue("@type", ocfType);
			cmd.Parameters.AddWithValue("@status", (short)status);
			cmd.Parameters.AddWithValue("@date", now.Date);
			// Date and time are split: the date column gets today at midnight, the time column the
			// time of day on the first day of 1900, so 14:30:05 becomes that day at 14:30:05.
			cmd.Parameters.AddWithValue("@time", new DateTime(1900, 1, 1) + now.TimeOfDay);
			cmd.Parameters.AddWithValue("@hcaiNo", string.IsNullOrEmpty(hcaiNo) ? (object)DBNull.Value : hcaiNo);
			cmd.ExecuteNonQuery();
		}

		private void StoreStatus(OCFMapReturnType r)
		{
			// Each stored status uses its own connection, closed in finally even when the insert
			// throws.
			SqlCommand cmd = GetSqlDBConnection();
			try
			{
				ResetOCFToNewHCAIStatus(cmd, r.OCFID, (int)r.New_HCAI_Status, r.OCFType, r.HCAI_Document_Number);
			}
			finally
			{
				cmd.Connection.Close();
			}
		}

		private static OCFMapReturnType Result(long ocfID, string ocfType, HCAIStatus status, string hcaiNo)
		{
			DateTime now = DateTime.Now;
			OCFMapReturnType r = new OCFMapReturnType();
			r.OCFID = ocfID;
			r.OCFType = ocfType;
			r.New_HCAI_Status = status;
			// A null HCAI number becomes "", and date and time use HCAITableInfo's formats for the
			// map.
			r.HCAI_Document_Number = hcaiNo ?? "";
			r.StatusDate = now.ToString(HCAITableInfo.DateFormat);
			r.StatusTime = now.ToString(HCAITableInfo.TimeFormat);
			return r;
		}

		#region HCAI requests

		/// <summary>Posts the request to HCAI and returns its answer; throws WebException when HCAI can't be reached.</summary>
		private XmlDocument Call(string operation, XmlElement payload)
		{
			// With a payload, the root is built in the payload's own document, so the payload is
			// appended without importing. That document must still have no root element, as each
			// caller's fresh XmlDocument does, or appending root fails.
			XmlDocument req = payload != null ? payload.OwnerDocument : new XmlDocument();
			XmlElement root = req.CreateElement("request");
			root.SetAttribute("FacilityID", mClinicID);
			root.SetAttribute("Login", mLogin);
			root.SetAttribute("Password", mPassword);
			if (payload != null)
				root.AppendChild(payload);
			req.AppendChild(root);

			string url = ConfigurationManager.AppSettings["HCAIUrl"];
			// A missing setting is raised as WebException, so callers' WebException handlers treat
			// it like an unreachable HCAI; Submit, for example, records DeliveryFailed.
			if (string.IsNullOrEmpty(url))
				throw new WebException("The HCAI address (setting HCAIUrl) is not set.");
			// Trailing slashes are trimmed, so a setting with or without a final '/' gives exactly
			// one '/' before the operation name.
			HttpWebRequest http = (HttpWebRequest)WebRequest.Create(url.TrimEnd('/') + "/" + operation);
			http.Method = "POST";
			http.ContentType = "text/xml; charset=utf-8";
			// A request with no answer within 30000 ms, 30 seconds, ends in a WebException.
			http.Timeout = 30000;
			byte[] body = Encoding.UTF8.GetBytes(req.OuterXml);
			using (Stream s = http.GetRequestStream())
				s.Write(body, 0, body.Length);
			using (WebResponse resp = http.GetResponse())
			using (Stream s = resp.GetResponseStream())
			{
				XmlDocument answer = new XmlDocument();
				// With no resolver, loading the answer fetches no external DTDs or entities.
				answer.XmlResolver = null;
				answer.Load(s);
				return answer;
			}
		}

		private static int TypeOf(XmlDocument answer)
		{
			// Parses the answer with BasicMessage and keeps only its MessageType, which callers
			// compare against mTypes.
			BasicMessage header = new BasicMessage();
			header.ReadXMLDocument(answer);
			return header.MessageType;
		}

		private static XmlElement Body(XmlDocument answer)
		{
			// The body is the header's next sibling; an answer with no children, with a header
			// alone, or with a non-element after the header gives null.
			XmlNode n = answer.DocumentElement.FirstChild;
			return n == null ? null : n.NextSibling as XmlElement;
		}

		private static ErrorMessage Error(string ocfType, string key, string type, string text)
		{
			// Builds an ErrorMessage locally, stamped with the Error code and the current date and
			// time, so GetList's callers handle local and HCAI errors the same way.
			ErrorMessage e = new ErrorMessage();
			e.MessageType = mTypes.Error;
			e.MessageDate = DateTime.Now.ToString(HCAITableInfo.DateFormat);
			e.MessageTime = DateTime.Now.ToString(HCAITableInfo.TimeFormat);
			e.MessageOCFType = ocfType;
			e.Error_OCFType = ocfType;
			e.Error_PMS_Document_Key = key;
			e.Error_HCAI_ErrorType = type;
			e.Error_ErrorList = text;
			return e;
		}

		private IDataType GetList(string operation, int expected, IDataType list)
		{
			try
			{
				XmlDocument answer = Call(operation, null);
				// If the type matches, the answer is read into the caller's list; otherwise it is
				// read into a fresh ErrorMessage, so a refusal comes back as an error rather than
				// an empty list.
				IDataType result = TypeOf(answer) == expected ? list : new ErrorMessage();
				result.ReadXMLDocument(answer);
				return result;
			}
			catch (Exception e)
			{
				// Any failure, network or parsing, becomes an ErrorMessage of type "Connection"
				// carrying the exception's text, instead of propagating.
				return Error("", "", "Connection", e.Message);
			}
		}

		public IDataType getInsurerList()
		{
			return GetList("insurers", mTypes.ReceivedInsurerList, new InsurerList());
		}

		public IDataType getFacilityList()
		{
			return GetList("facilities", mTypes.ReceivedFacilityInfo, new FacilityList());
		}

		#endregion

		#region Submissions

		/// <summary>Adds the current row of the reader as attributes of the element.</summary>
		private static void AddRow(XmlElement el, SqlDataReader r)
		{
			for (int i = 0; i < r.FieldCount; i++)
			{
				object v = r.GetValue(i);
				// Nulls and binary columns are left out, so a missing attribute stands for a null
				// column.
				if (v is DBNull || v is byte[])
					continue;
				// Dates keep only the day, as yyyy-MM-dd, and numbers use the invariant culture,
				// so 12.5 stays "12.5" whatever the machine's culture.
				string text = v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd") : Convert.ToString(v, CultureInfo.InvariantCulture);
				el.SetAttribute(r.GetName(i), text);
			}
		}

		/// <summary>The document as HCAI takes it: the plan's row, or the invoice with its items.</summary>
		private XmlElement ReadDocument(XmlDocument doc, string ocfID, string ocfType)
		{
			XmlElement el = doc.CreateElement("document");
			el.SetAttribute("OCFType", ocfType);
			el.SetAttribute("PMS_Document_Key", ocfID);
			SqlCommand cmd = GetSqlDBConnection();
			try
			{
				// The key is parsed with the invariant culture and sent as a double, as
				// ResetOCFToNewHCAIStatus does.
				cmd.Parameters.AddWithValue("@id", Convert.ToDouble(ocfID, CultureInfo.InvariantCulture));
				bool invoice = ocfType.StartsWith("OCF21");
				// Invoices come from MVAInvoice joined with InvoceGeneralInfo. A plan comes from
				// the table named by the first five characters of its type, so "OCF23" reads
				// OCF23.
				cmd.CommandText = invoice
					? "SELECT M.*, I.CaseID, I.MVATotal FROM MVAInvoice M INNER JOIN InvoceGeneralInfo I ON I.InvoiceID = M.InvoiceID WHERE M.InvoiceID = @id"
					: "SELECT * FROM " + ocfType.Substring(0, 5) + " WHERE ReportID = @id";
				using (SqlDataReader r = cmd.ExecuteReader())
				{
					// No row means the document isn't in the database; the null tells Submit to
					// record InformationError, and finally still closes the connection.
					if (!r.Read())
						return null;
					AddRow(el, r);
				}
				if (invoice)
				{
					// The same @id parameter is reused; the first reader is disposed before this
					// one runs, since the connection serves one reader at a time.
					cmd.CommandText = "SELECT * FROM InvoiceItemDetails WHERE InvoiceID = @id";
					using (SqlDataReader r = cmd.ExecuteReader())
					{
						while (r.Read())
						{
							XmlElement item = doc.CreateElement("item");
							AddRow(item, r);
							el.AppendChild(item);
						}
					}
				}
			}
			finally
			{
				cmd.Connection.Close();
			}
			return el;
		}

		/// <summary>
		/// Sends the document and stores what came back: SuccessfullyDelivered with HCAI's document
		/// number, InformationError when HCAI refuses it or it is not in the database,
		/// DeliveryFailed when HCAI can't be reached.
		/// </summary>
		private OCFMapReturnType Submit(string ocfID, string ocfType)
		{
			// Parsed once, so every outcome's result carries the same id, the failure paths
			// included.
			long id = MyConvert.ConvertStrToLong(ocfID);
			OCFMapReturnType r;
			try
			{
				XmlDocument doc = new XmlDocument();
				XmlElement document = ReadDocument(doc, ocfID, ocfType);
				if (document == null)
					r = Result(id, ocfType, HCAIStatus.InformationError, "");
				else
				{
					XmlDocument answer = Call("submit", document);
					XmlElement body = Body(answer);
					// Success needs both the SubmitResponse type and a body element carrying
					// HCAI_Document_Number; any other answer type counts as InformationError.
					if (TypeOf(answer) == mTypes.SubmitResponse && body != null)
						r = Result(id, ocfType, HCAIStatus.SuccessfullyDelivered, body.GetAttribute("HCAI_Document_Number"));
					else
						r = Result(id, ocfType, HCAIStatus.InformationError, "");
				}
			}
			catch (WebException)
			{
				r = Result(id, ocfType, HCAIStatus.DeliveryFailed, "");
			}
			// The status is stored on the failure paths as well, so the log also records failed
			// attempts.
			StoreStatus(r);
			return r;
		}

		public OCFMapReturnType submitOCF18(string ocfID) { return Submit(ocfID, "OCF18"); }
		public OCFMapReturnType submitOCF21B(string ocfID) { return Submit(ocfID, "OCF21B"); }
		public OCFMapReturnType submitOCF21C(string ocfID) { return Submit(ocfID, "OCF21C"); }
		public OCFMapReturnType submitOCF22(string ocfID) { return Submit(ocfID, "OCF22"); }
		public OCFMapReturnType submitOCF23(string ocfID) { return Submit(ocfID, "OCF23"); }

		/// <summary>Asks HCAI to void the document: WithdrawGranted or WithdrawDenied, WithdrawRequestFailed when it can't be asked.</summary>
		public OCFMapReturnType VoidDocumentRequest(string ocfID, string ocfType, string hcaiNo)
		{
			long id = MyConvert.ConvertStrToLong(ocfID);
			OCFMapReturnType r;
			try
			{
				XmlDocument doc = new XmlDocument();
				XmlElement v = doc.CreateElement("void");
				v.SetAttribute("HCAI_Document_Number", hcaiNo);
				v.SetAttribute("PMS_Document_Key", ocfID);
				v.SetAttribute("OCFType", ocfType);
				XmlDocument answer = Call("void", v);
				XmlElement body = Body(answer);
				// Only a Result of exactly "Granted" grants; any other value, or none, is
				// WithdrawDenied. A wrong type or a missing body is WithdrawRequestFailed.
				if (TypeOf(answer) == mTypes.VoidDocumentResponse && body != null)
					r = Result(id, ocfType, body.GetAttribute("Result") == "Granted" ? HCAIStatus.WithdrawGranted : HCAIStatus.WithdrawDenied, hcaiNo);
				else
					r = Result(id, ocfType, HCAIStatus.WithdrawRequestFailed, hcaiNo);
			}
			catch (WebException)
			{
				// Unlike getAdjusterResponse, a network failure here is recorded as a status
				// rather than thrown.
				r = Result(id, ocfType, HCAIStatus.WithdrawRequestFailed, hcaiNo);
			}
			StoreStatus(r);
			return r;
		}

		#endregion

		#region Adjuster responses and activity

		/// <summary>
		/// The next adjuster response HCAI holds for this clinic, stored as the plan's status;
		/// null when there is none.
		/// </summary>
		public OCFMapReturnType getAdjusterResponse()
		{
			// Call is outside any try here, so an unreachable HCAI or a missing HCAIUrl throws
			// WebException to the caller.
			XmlDocument answer = Call("adjusterresponse", null);
			XmlElement body = Body(answer);
			if (TypeOf(answer) != mTypes.AdjusterResponseRecieved || body == null)
				return null;
			string hcaiNo = body.GetAttribute("HCAI_Document_Number");
			HCAIStatus status;
			// Any decision other than the three approvals, a missing one included, maps to
			// NotApproved.
			switch (body.GetAttribute("Decision"))
			{
				case "Approved": status = HCAIStatus.Approved; break;
				case "PartiallyApproved": status = HCAIStatus.PartiallyApproved; break;
				case "DeemedApproved": status = HCAIStatus.DeemedApproved; break;
				default: status = HCAIStatus.NotApproved; break;
			}
			OCFMapReturnType r = Result(MyConvert.ConvertStrToLong(body.GetAttribute("PMS_Document_Key")), body.GetAttribute("OCFType"), status, hcaiNo);
			r.ATotal = MyConvert.ConvertStrToFloat(body.GetAttribute("Approved_Total"));
			// The lock guards the static dictionary when modules poll from several threads.
			lock (mAdjResponseSeen)
			{
				int seen;
				// TryGetValue leaves seen at 0 for a new number, so the first response counts as
				// 1. With a maximum of 2, the third response for one number is handed back with
				// OCFID 0 and not stored.
				mAdjResponseSeen.TryGetValue(hcaiNo, out seen);
				mAdjResponseSeen[hcaiNo] = ++seen;
				if (seen > mAdjResponseDocNumberMax)
				{
					// the same response keeps coming back: only acknowledge it
					r.OCFID = 0;
					return r;
				}
			}
			StoreStatus(r);
			return r;
		}

		public void sendAdjusterResponseAck(string hcaiNo)
		{
			XmlDocument doc = new XmlDocument();
			XmlElement ack = doc.CreateElement("ack");
			ack.SetAttribute("HCAI_Document_Number", hcaiNo);
			// The answer is not examined, but a network failure still throws WebException from
			// Call.
			Call("adjusterresponse/ack", ack);
		}

		/// <summary>The documents that HCAI lists as pending among those submitted in the period.</summary>
		public Batch GetActivityList_ToFindPendingOCFS_ByPeriods(DateTime from, DateTime to)
		{
			XmlDocument doc = new XmlDocument();
			XmlElement period = doc.CreateElement("period");
			// Sortable invariant timestamps, so 3:05 PM is sent as T15:05:00 on any culture.
			period.SetAttribute("From", from.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));
			period.SetAttribute("To", to.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));
			XmlDocument answer = Call("activity", period);
			Batch batch = new Batch();
			// Any other answer type, an error included, yields an empty batch rather than an
			// exception.
			if (TypeOf(answer) != mTypes.ActivityListRecieved)
				return batch;
			// Walks the body element and each element sibling after it; the walk stops at the
			// first sibling that isn't an element.
			for (XmlElement el = Body(answer); el != null; el = el.NextSibling as XmlElement)
			{
				if (el.GetAttribute("Document_Status") != "Pending")
					continue;
				BatchItem item = new BatchItem();
				item.OCFID = el.GetAttribute("PMS_Document_Key");
				item.OCFType = el.GetAttribute("OCFType");
				item.HCAINumber = el.GetAttribute("HCAI_Document_Number");
				item.NewStatus = (int)HCAIStatus.Pending;
				item.ATotal = -1;
				// Submission_Date is parsed with the invariant culture, and a malformed value
				// throws FormatException, ending the whole list. The parsed date and time are
				// reformatted with HCAITableInfo's formats.
				DateTime submitted = DateTime.Parse(el.GetAttribute("Submission_Date"), CultureInfo.InvariantCulture);
				item.StatusDate = submitted.ToString(HCAITableInfo.DateFormat);
				item.StatusTime = submitted.ToString(HCAITableInfo.TimeFormat);
				batch.AddItem(item);
			}
			return batch;
		}

		#endregion
	}
}
