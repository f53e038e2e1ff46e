/*
 * Keeps a set of document line items indexed two ways: one list per status, each sorted by OCF
 * type and ID, and one list per status group, each sorted newest first by status date and time.
 * Items come in through AddLineItemToMap, either one at a time or from parsed XML, and both lists
 * are written together so that every stored item sits in one status list and one group list.
 * Status changes take the item out of both lists, update its fields and then add it back. The
 * tables can be written back to XML as a whole or for one group. HCAITableLineItem uses reflection
 * to turn its public properties into XML attributes and back.
 */
using System;
using System.Collections;
using System.Xml;
using System.Threading;
using CyreVio;

namespace QuabeVan
{
	/// <summary>
	/// Sorts by OCFType first and then by OCFID, so items of the same type sit next to each other;
	/// FindLineItem's binary search relies on the status lists staying in this order.
	/// </summary>
	public class CompareByInvoiceNumber : IComparer
	{
		int IComparer.Compare(object x, object y)
		{
			HCAITableLineItem first = (HCAITableLineItem) x;
			HCAITableLineItem second = (HCAITableLineItem) y;

			int result = first.OCFType.CompareTo(second.OCFType);
			if(result == 0)
				result = first.OCFID.CompareTo(second.OCFID);

			return result;
		}
	}

	/// <summary>
	/// Swaps the arguments so that a later CombinedDataTime comes before an earlier one, giving a
	/// descending order.
	/// </summary>
	public class CompareByDate : IComparer
	{
		int IComparer.Compare(object x, object y)
		{
			HCAITableLineItem first = (HCAITableLineItem) x;
			HCAITableLineItem second = (HCAITableLineItem) y;

			// newest first
			return second.CombinedDataTime.CompareTo(first.CombinedDataTime);
		}
	}

	/// <summary>
	/// Summary description for HCAITableInfo.
	/// </summary>
	public class HCAITableInfo
	{
		/// <summary>
		/// Indexed by the HCAIStatus value, with one list per status; each list is kept sorted by
		/// CompareByInvoiceNumber.
		/// </summary>
		private ArrayList[] mHcaiMap;
		/// <summary>
		/// Indexed by the group number from GetStatusGroup; each list is kept sorted by
		/// CompareByDate and holds the same item objects as the status lists.
		/// </summary>
		private ArrayList[] mGroupMap;

		public string ServerName { get; set; }
		public string DBName { get; set; }
		public int ServerVersion { get; set; }
		public int RequestedGroup { get; set; }

		/// <summary>
		/// UpdateDocumentStatus uses these formats to write dates and SetDateTime uses them to
		/// parse, so a date and time written here, such as "02:30 PM" for the time, will parse back
		/// again.
		/// </summary>
		public static string DateFormat = "MM/dd/yyyy";
		public static string TimeFormat = "hh:mm tt";

		public Mutex mLocalMutex = new Mutex();

		private CompareByInvoiceNumber mInvoiceCompare = new CompareByInvoiceNumber();
		private CompareByDate mDateCompare = new CompareByDate();

		public HCAITableInfo()
		{
			Init();
		}

		public int GetTotalCount()
		{
			int total = 0;
			for(int i = 0; i < (int)HCAIStatus.NumberOfStatuses; i++)
			{
				total += mHcaiMap[i].Count;
			}
			return total;
		}

		public HCAITableInfo(XmlDocument doc)
		{
			Init();
			ParseXML(doc);
		}

		/// <summary>
		/// Creates an empty list for every status and every group, so later code can index mHcaiMap
		/// and mGroupMap without null checks.
		/// </summary>
		private void Init()
		{
			mHcaiMap = new ArrayList[(int)HCAIStatus.NumberOfStatuses];

			for(int i = 0; i < (int)HCAIStatus.NumberOfStatuses; i++)
				mHcaiMap[i] = new ArrayList();

			mGroupMap = new ArrayList[(int)HCAIGroup.NumberOfGroups];
			for(int i = 0; i < (int)HCAIGroup.NumberOfGroups; i++)
				mGroupMap[i] = new ArrayList();
		}

		/// <summary>
		/// Groups several statuses into one bucket for display; for example, Submitted and
		/// WithdrawRequested both map to group 3. A value outside the enum range returns -1.
		/// </summary>
		public static int GetStatusGroup(HCAIStatus status)
		{
			if(status < 0 || status >= HCAIStatus.NumberOfStatuses)
				return -1;

			int tGroup;
			switch(status)
			{
				case HCAIStatus.Created:
					tGroup = 0;
					break;
				case HCAIStatus.Draft:
				case HCAIStatus.InformationError:
				case HCAIStatus.WithdrawGranted:
					tGroup = 1;
					break;
				case HCAIStatus.HCAICompliant:
				case HCAIStatus.DeliveryFailed:
					tGroup = 2;
					break;
				case HCAIStatus.Submitted:
				case HCAIStatus.WithdrawRequested:
					tGroup = 3;
					break;
				case HCAIStatus.SuccessfullyDelivered:
				case HCAIStatus.WithdrawRequestFailed:
				case HCAIStatus.WithdrawDenied:
					tGroup = 4;
					break;
				case HCAIStatus.Pending:
					tGroup = 5;
					break;
				case HCAIStatus.NotApproved:
				case HCAIStatus.PartiallyApproved:
				case HCAIStatus.Approved:
				case HCAIStatus.DeemedApproved:
					tGroup = 6;
					break;
				default:
					tGroup = -1;
					break;
			}

			return tGroup;
		}

		/// <summary>
		/// Returns false if an item with the same type and ID is already stored, or if its status
		/// is outside the enum range. Otherwise the item goes into its status list and its group
		/// list at sorted positions.
		/// </summary>
		public bool AddLineItemToMap(HCAITableLineItem li)
		{
			bool success = true;

			//checks if item already exists
			if(FindLineItem(li.OCFID, li.OCFType) != null)
			{
				success = false;
			}
			else if(li.OCFStatus >= 0 && li.OCFStatus < (int)HCAIStatus.NumberOfStatuses)
			{
				//status tab
				int index = mHcaiMap[li.OCFStatus].BinarySearch(li, mInvoiceCompare);
				// A miss from BinarySearch gives the bitwise complement of the insertion point;
				// for example, -3 becomes index 2, which keeps the list in order.
				if(index < 0)
				{
					index = ~index;
				}
				mHcaiMap[li.OCFStatus].Insert(index, li);

				//group map tab
				int group = HCAITableInfo.GetStatusGroup((HCAIStatus)li.OCFStatus);
				// The group list is searched by date, so several items with the same timestamp can
				// share one insertion point.
				index = mGroupMap[group].BinarySearch(li, mDateCompare);
				if(index < 0)
				{
					index = ~index;
				}
				mGroupMap[group].Insert(index, li);
			}
			else
				success = false;

			return success;
		}

		/// <summary>
		/// ConvertStrToLong turns an ID that is not numeric into 0 instead of throwing, so such an
		/// ID looks up OCFID 0. The result is the removed item's old status, or -1 if no item was
		/// found.
		/// </summary>
		public int RemoveItemFromMap(string ocfID, string ocfType)
		{
			try
			{
				return RemoveItemFromMap(MyConvert.ConvertStrToLong(ocfID), ocfType);
			}
			catch
			{
				return -1;
			}
		}

		/// <summary>
		/// Uses the item's current OCFStatus to find both lists, so the status must not change
		/// while the item is stored.
		/// </summary>
		public int RemoveItemFromMap(long ocfID, string ocfType)
		{
			int status = -1;
			HCAITableLineItem li = FindLineItem(ocfID, ocfType);

			if(li != null)
			{
				//Status
				mHcaiMap[li.OCFStatus].Remove(li);

				//Group Status
				int group = HCAITableInfo.GetStatusGroup((HCAIStatus)li.OCFStatus);
				mGroupMap[group].Remove(li);
	
				status = li.OCFStatus;
			}

			return status;
		}

		public int GetNumberOfStatuses()
		{
			return mHcaiMap.Length;
		}

		public int GetNumberOfRowsInStatus(int status)
		{
			if(status < 0 || status > 15)
				return -1;
			return mHcaiMap[status].Count;
		}

		public int GetNumberOfRowsInGroup(int group)
		{
			if(group < 0 || group > 6)
				return -1;
			return mGroupMap[group].Count;
		}

		public HCAITableLineItem GetLineItemByStatus(int status, int pos)
		{
			if(status < 0 || status > 15 || pos < 0 || pos >= mHcaiMap[status].Count)
				return null;
			return (HCAITableLineItem) mHcaiMap[status][pos];
		}

		public HCAITableLineItem GetLineItemByGroup(int group, int pos)
		{
			if(group < 0 || group > 6 || pos < 0 || pos >= mGroupMap[group].Count)
				return null;
			return (HCAITableLineItem) mGroupMap[group][pos];
		}

		/// <summary>
		/// A non-numeric ID makes Convert.ToInt64 throw, and that returns null here.
		/// </summary>
		public HCAITableLineItem FindLineItem(string ocfID, string ocfType)
		{
			try
			{
				return FindLineItem(Convert.ToInt64(ocfID), ocfType);
			}
			catch
			{
				return null;
			}
		}
		/// <summary>
		/// Builds a probe item that holds only the two sort keys, then binary-searches each status
		/// list in turn; this works only because every status list is sorted by those same keys.
		/// </summary>
		public HCAITableLineItem FindLineItem(long ocfID, string ocfType)
		{
			HCAITableLineItem tli = new HCAITableLineItem();
			tli.OCFID = ocfID;
			tli.OCFType = ocfType;

			int index = -1;
			HCAITableLineItem retVal = null;

			foreach(ArrayList status in mHcaiMap)
			{
				index = status.BinarySearch(tli, mInvoiceCompare);
				if(index >= 0)
				{
					retVal = (HCAITableLineItem) status[index];
					break;
				}
			}

			return retVal;
		}

		public void ClearAll()
		{
			for(int i = 0; i < (int)HCAIStatus.NumberOfStatuses; i++)
			{
				mHcaiMap[i].Clear();
			}

			for(int i = 0; i < (int)HCAIGroup.NumberOfGroups; i++)
			{
				mGroupMap[i].Clear();
			}
		}

		/// <summary>
		/// Clears the group list and every status list that maps to the same group, so the two
		/// views stay in step. A group outside 0 to 6 returns false.
		/// </summary>
		public bool ClearGroup(int group)
		{
			if(group < 0 || group > 6)
				return false;

			mGroupMap[group].Clear();

			for(int i = 0; i < (int)HCAIStatus.NumberOfStatuses; i++)
			{
				if(group == GetStatusGroup((HCAIStatus)i))
				{
					mHcaiMap[i].Clear();
				}
			}

			return true;
		}

		/// <summary>
		/// Returns the item's previous status, or -1 if it was not found. If the status is
		/// unchanged, nothing is updated, not even the date. An empty or null date or time is
		/// filled from the current moment in en-US format.
		/// </summary>
		public int UpdateDocumentStatus(long ocfID, string ocfType, HCAIStatus newStatus, float total, string statusdate, string statustime, HCAITableLineItem it)
		{
			HCAITableLineItem li;
			DateTime updated = DateTime.Now;

			if(it == null)
				li = FindLineItem(ocfID, ocfType);
			else li = it;

			string tDate;
			if(statusdate == null || statusdate == "")
				tDate = updated.ToString(HCAITableInfo.DateFormat, System.Globalization.CultureInfo.GetCultureInfo("en-US"));
			else tDate = statusdate;

			string tTime;
			if(statustime == null || statustime == "")
				tTime = updated.ToString(HCAITableInfo.TimeFormat, System.Globalization.CultureInfo.GetCultureInfo("en-US"));
			else tTime = statustime;

			int status = -1;

			if(li != null)
			{
				if(li.OCFStatus == (int)newStatus)
				{
					status = li.OCFStatus;
				}
				else
				{
					// The old group is worked out before OCFStatus is overwritten, and the item is
					// removed before its date and time change. The lists are found and ordered by
					// those values, so doing this later would leave a stale entry behind.
					int oldGroup = GetStatusGroup((HCAIStatus)li.OCFStatus);

					// old values
					status = li.OCFStatus;
					mHcaiMap[status].Remove(li);

					mGroupMap[oldGroup].Remove(li);

					// set new values
					li.OCFStatus = (int)newStatus;
					li.StatusDate = tDate;
					li.StatusTime = tTime;

					// Overloads pass -1 to keep the current ATotal unchanged.
					if(total >= 0)
						li.ATotal = total;

					//reinsert
					AddLineItemToMap(li);
				}
			}

			return status;
		}

		public int UpdateDocumentStatus(string ocfID, string ocfType, HCAIStatus newStatus, float total, string statusdate, string statustime)
		{
			return UpdateDocumentStatus(MyConvert.ConvertStrToLong(ocfID), ocfType, newStatus, total, statusdate, statustime, null);
		}

		public int UpdateDocumentStatus(OCFMapReturnType newSt)
		{
			return UpdateDocumentStatus(newSt.OCFID, newSt.OCFType, newSt.New_HCAI_Status, newSt.ATotal, newSt.StatusDate, newSt.StatusTime, null);
		}

		public int UpdateDocumentStatus(long ocfID, string ocfType, HCAIStatus newStatus)
		{
			return UpdateDocumentStatus(ocfID, ocfType, newStatus, -1, "", "", null);
		}

		public int UpdateDocumentStatus(string ocfID, string ocfType, HCAIStatus newStatus)
		{
			try
			{
				return UpdateDocumentStatus(Convert.ToInt64(ocfID), ocfType, newStatus, -1, "", "", null);
			}
			catch
			{
				return -1;
			}
		}

		/// <summary>
		/// The ID and type passed here are ignored because a non-null item is used directly.
		/// </summary>
		public int UpdateDocumentStatus(HCAITableLineItem it, HCAIStatus newStatus)
		{
			return UpdateDocumentStatus(0, "", newStatus, -1, "", "", it);
		}

		/// <summary>
		/// Root attributes give the server details. Each child element becomes one line item, and
		/// any that AddLineItemToMap rejects as duplicates or invalid statuses are dropped.
		/// </summary>
		private void ParseXML(XmlDocument doc)
		{
			XmlElement el = (XmlElement) doc.DocumentElement.FirstChild;

			ServerVersion = Convert.ToInt32(doc.DocumentElement.GetAttribute("ServerVersion"));
			ServerName = doc.DocumentElement.GetAttribute("ServerName");
			DBName = doc.DocumentElement.GetAttribute("DBName");
			RequestedGroup = Convert.ToInt32(doc.DocumentElement.GetAttribute("RequestedGroup"));

			while(el != null)
			{
				HCAITableLineItem li = new HCAITableLineItem();

				li.PopulateLineItem(el);

				this.AddLineItemToMap(li);

				el = (XmlElement) el.NextSibling;
			}
		}

		/// <summary>
		/// Items come out in the group list's newest-first order. RequestedGroup records which
		/// group was written.
		/// </summary>
		public XmlDocument CreateXMLDocumentForGroup(int group)
		{
			if(group < 0 || group >= (int)HCAIGroup.NumberOfGroups)
				return null;

			XmlDocument doc = new XmlDocument();
			XmlElement el = doc.CreateElement("root");
			el.SetAttribute("RequestedGroup", group.ToString());
			el.SetAttribute("ServerName", ServerName);
			el.SetAttribute("DBName", DBName);
			el.SetAttribute("ServerVersion", ServerVersion.ToString());
			doc.AppendChild(el);

			foreach(Object o in mGroupMap[group])
			{
				HCAITableLineItem li = (HCAITableLineItem) o;
				li.AddItemToXMLDocument(doc);
			}

			return doc;
		}
		
		/// <summary>
		/// Walks the statuses in enum order and writes each one's items in type/ID order.
		/// RequestedGroup "-1" marks the output as the full set.
		/// </summary>
		public XmlDocument CreateXMLDocument()
		{
			XmlDocument doc = new XmlDocument();
			XmlElement el = doc.CreateElement("root");
			doc.AppendChild(el);
			el.SetAttribute("RequestedGroup", "-1");
			el.SetAttribute("ServerName", ServerName);
			el.SetAttribute("DBName", DBName);
			el.SetAttribute("ServerVersion", ServerVersion.ToString());

			for(int i = 0; i < (int)HCAIStatus.NumberOfStatuses; i++)
			{
				foreach(Object o in mHcaiMap[i])
				{
					HCAITableLineItem li = (HCAITableLineItem) o;
					li.AddItemToXMLDocument(doc);
				}
			}

			return doc;
		}
	}

	/// <summary>
	/// Summary description for HCAITableLineItem.
	/// </summary>
	public class HCAITableLineItem
	{
		//fields not exposed as public
		private string mStatusDate;
		private string mStatusTime;

		private DateTime mDateTime;
		public string OCFType { get; set; }
		public long OCFID { get; set; }
		public int OCFStatus { get; set; }
		/// <summary>
		/// The backing field is assigned before SetDateTime runs so that the parse sees the new
		/// value. Whichever of StatusDate or StatusTime is set second makes CombinedDataTime valid.
		/// </summary>
		public string StatusDate
		{
			get
			{
				return mStatusDate;
			}
			set
			{
				mStatusDate = value;
				if(StatusTime != null && StatusTime.Length > 0)
					SetDateTime(value, StatusTime);
			}
		}
		public string StatusTime
		{
			get
			{
				return mStatusTime;
			}
			set
			{
				mStatusTime = value;
				if(StatusDate != null && StatusDate.Length > 0)
					SetDateTime(StatusDate, value);
			}
		}
		public int client_id { get; set; }
		public string last_name { get; set; }
		public string first_name { get; set; }
		public string CaseID { get; set; }
		public string MVAAFirstName { get; set; }
		public string MVAALastName { get; set; }
		public string MVAInsName { get; set; }
		
		public float Total { get; set; }
		public string InvoiceVersion { get; set; }
		public float ATotal { get; set; }
		public int PlanNo { get; set; }
		public int NumberOfDays { get; set; }

		public DateTime CombinedDataTime
		{
			get
			{
				return mDateTime;
			}
		}

		private System.Globalization.CultureInfo enUS = new System.Globalization.CultureInfo("en-US");

		public HCAITableLineItem()
		{

		}

		/// <summary>
		/// Parses the current StatusDate and StatusTime properties together as one string that uses
		/// the shared date and time formats.
		/// </summary>
		public void SetDateTime(string date, string time)
		{
			string success = "";
			try
			{
					mDateTime = DateTime.ParseExact(StatusDate + " " + StatusTime, 
						HCAITableInfo.DateFormat + " " + HCAITableInfo.TimeFormat, enUS,
						System.Globalization.DateTimeStyles.None);
			}
			catch(System.Exception ex)
			{
				// If parsing fails, the item is stamped with the current time, so in CompareByDate
				// order it sorts as the newest.
				mDateTime = DateTime.Now;
				Debuger.WriteToFile("Set Date Exception: " + ex.Message + success, false);
			}
		}

		/// <summary>
		/// Writes every public property as an attribute with the same name, using an empty string
		/// for null values. This includes the read-only CombinedDataTime.
		/// </summary>
		public void AddItemToXMLDocument(XmlDocument doc)
		{
			XmlElement el = doc.CreateElement("lineitem");
			Type t = typeof(HCAITableLineItem);
			System.Reflection.PropertyInfo[] list = t.GetProperties();

			foreach(System.Reflection.PropertyInfo prop in list)
			{
				Object o = prop.GetValue(this, null);
				if(o != null)
					el.SetAttribute(prop.Name, o.ToString());
				else
					el.SetAttribute(prop.Name, "");
				
			}
			if(doc.DocumentElement != null)
				doc.DocumentElement.AppendChild(el);
		}

		/// <summary>
		/// Reads back the attributes that AddItemToXMLDocument writes. A missing attribute gives an
		/// empty string, so string properties become "" and numeric ones fall back to 0.
		/// CombinedDataTime is a DateTime, matches no branch and is skipped; it is rebuilt by the
		/// StatusDate and StatusTime setters.
		/// </summary>
		public void PopulateLineItem(XmlElement el)
		{
			Type t = typeof(HCAITableLineItem);
			System.Reflection.PropertyInfo[] list = t.GetProperties();
			foreach(System.Reflection.PropertyInfo prop in list)
			{
				string value = el.GetAttribute(prop.Name);
				if(prop.PropertyType == typeof(string))
					prop.SetValue(this, value, null);
				else if(prop.PropertyType == typeof(int))
				{
					int iVal;
					try
					{
						iVal = Convert.ToInt32(value);
					}
					catch
					{
						iVal = 0;
					}
					prop.SetValue(this, iVal, null);
				}
				else if(prop.PropertyType == typeof(long))
				{
					long lVal;
					try
					{
						lVal = Convert.ToInt64(value);
					}
					catch
					{
						lVal = 0;
					}
					prop.SetValue(this, lVal, null);
				}
				else if(prop.PropertyType == typeof(float))
				{
					float fVal;
					try
					{
						fVal = Convert.ToSingle(value);
					}
					catch
					{
						fVal = 0f;
					}
					prop.SetValue(this, fVal, null);
				}
			}
		}
	}

	public class DbInfo
	{
		private string masterConnectionString;
		public string ServerName { get; set; }
		public string DbName { get; set; }
		public string Description { get; set; }
		public bool IsSelected { get; set; }
		public string Status { get; set; }
		public bool BackupScheduleEnabled { get; set; }
		public bool BackupScheduleExists { get; set; }
		public string Version { get; set; }
		/// <summary>
		/// Swaps the literal, case-sensitive text "Database=Master" in the stored string for the
		/// chosen DbName; if that exact text is absent, the string is returned unchanged.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				return masterConnectionString.Replace("Database=Master", "Database=" + DbName);
			}
			set
			{
				masterConnectionString = value;
			}
		}
	}
}
