/*
 * Indexes HCAITableLineItem rows two ways at once: one list per status, sorted by type and numeric
 * ID, and one list per group, sorted newest first by combined date and time. AddLineItemToMap
 * inserts each row into both lists, taking the group from the status through GetStatusGroup.
 * UpdateDocumentStatus removes a row from both lists and re-adds it, and ParseXML feeds rows from
 * a document through AddLineItemToMap. CreateXMLDocument writes every status list and
 * CreateXMLDocumentForGroup writes one group list, each under a root carrying server attributes.
 */
using System;
using System.Collections;
using System.Xml;
using System.Threading;
using System.Runtime.InteropServices;

namespace CyreVio
{
	/// <summary>
	/// Orders rows by CombinedDataTime, newest first.
	/// </summary>
	public class CompareByDate : IComparer
	{
		#region IComparer Members

		int IComparer.Compare(object x, object y)
		{
			HCAITableLineItem item1 = (HCAITableLineItem)x;
			HCAITableLineItem item2 = (HCAITableLineItem)y;

			// Arguments are compared in reverse, so a later time ranks earlier; for example, a row
			// stamped at 10:00 sorts ahead of one at 09:00.
			return item2.CombinedDataTime.CompareTo(item1.CombinedDataTime);
		}

		#endregion
	}

	/// <summary>
	/// Orders rows by type, then by ID read as a number.
	/// </summary>
	public class CompareByInvoiceNumber : IComparer
	{
		#region IComparer Members

		int IComparer.Compare(object x, object y)
		{
			HCAITableLineItem item1 = (HCAITableLineItem)x;
			HCAITableLineItem item2 = (HCAITableLineItem)y;

			// Types compare with String.CompareTo, which uses the current culture.
			int returnVal = item1.OCFType.CompareTo(item2.OCFType);
			if (returnVal == 0)
			{
				// IDs compare numerically, so ID 9 sorts before ID 10, the reverse of plain string
				// order; an ID that isn't numeric reads as 0 and ties with other such IDs.
				long invoice1 = MyConvert.ConvertStrToLong(item1.OCFID);
				long invoice2 = MyConvert.ConvertStrToLong(item2.OCFID);
				returnVal = invoice1.CompareTo(invoice2);
			}

			return returnVal;
		}

		#endregion
	}

	[Guid("40D24F8C-D0B5-4d31-8423-B2409A6A4A5E")]
	[ClassInterface (ClassInterfaceType.None)]
	[Serializable]
	public class HCAITableInfo : HCAITableInfoInterface
	{
		/// <summary>
		/// HCAITableLineItem.SetDateTime joins this pattern with TimeFormat to parse a row's date
		/// and time; as a public static field, a change here affects every row parsed afterwards.
		/// </summary>
		public static string DateFormat = "MM/dd/yyyy";
		/// <summary>
		/// Twelve-hour clock with an AM/PM designator.
		/// </summary>
		public static string TimeFormat = "hh:mm tt";

		/// <summary>
		/// One list per status value, indexed by the status number and sorted by
		/// CompareByInvoiceNumber.
		/// </summary>
		private ArrayList[] mHcaiMap;
		/// <summary>
		/// One list per group, indexed by the number GetStatusGroup returns and sorted by
		/// CompareByDate; it holds the same row objects as the status lists.
		/// </summary>
		private ArrayList[] mGroupMap;
		private CompareByInvoiceNumber mInvoiceCompare = new CompareByInvoiceNumber();
		private CompareByDate mDateCompare = new CompareByDate();

		/// <summary>
		/// Created unowned; the methods of this class don't acquire it, so any locking is left to
		/// the code that shares the instance.
		/// </summary>
		public Mutex mLocalMutex = new Mutex();

		public string ServerName { get; set; }
		public string DBName { get; set; }
		public int ServerVersion { get; set; }
		/// <summary>
		/// Read from the root's RequestedGroup attribute; CreateXMLDocument writes -1 there for the
		/// full document.
		/// </summary>
		public int RequestedGroup { get; set; }

		#region HCAITableInfo Constructors

		public HCAITableInfo()
		{
			Init();
		}

		#endregion

		#region HCAITableInfo Private Methods

		#region GetStatusGroup

		/// <summary>
		/// Maps a status to its group number from 0 to 6, or -1 for a value outside the enum range
		/// or not listed; for example, DeliveryFailed gives 2 and WithdrawDenied gives 4.
		/// </summary>
		public int GetStatusGroup(HCAIStatus status)
		{
			if (status < 0 || status >= HCAIStatus.NumberOfStatuses)
				return -1;

			switch (status)
			{
				case HCAIStatus.Created:
					return 0;
				case HCAIStatus.Draft:
				case HCAIStatus.InformationError:
				case HCAIStatus.WithdrawGranted:
					return 1;
				case HCAIStatus.HCAICompliant:
				case HCAIStatus.DeliveryFailed:
					return 2;
				case HCAIStatus.Submitted:
				case HCAIStatus.WithdrawRequested:
					return 3;
				case HCAIStatus.SuccessfullyDelivered:
				case HCAIStatus.WithdrawRequestFailed:
				case HCAIStatus.WithdrawDenied:
					return 4;
				case HCAIStatus.Pending:
					return 5;
				case HCAIStatus.NotApproved:
				case HCAIStatus.PartiallyApproved:
				case HCAIStatus.Approved:
				case HCAIStatus.DeemedApproved:
					return 6;
				default:
					return -1;
			}
		}

		#endregion

		#endregion

		#region HCAITableInfo Constructors

		/// <summary>
		/// Creates the empty lists first, because ParseXML inserts straight into them.
		/// </summary>
		public HCAITableInfo(XmlDocument doc)
		{
			Init();
			ParseXML(doc);
		}

		#endregion

		#region HCAITableInfo Private Methods

		#region Init

		/// <summary>
		/// Sizes both arrays from the enums' count members and gives every slot its own empty list,
		/// so later index lookups never meet a null slot.
		/// </summary>
		private void Init()
		{
			mHcaiMap = new ArrayList[(int)HCAIStatus.NumberOfStatuses];
			for (int i = 0; i < (int)HCAIStatus.NumberOfStatuses; i++)
			{
				mHcaiMap[i] = new ArrayList();
			}

			mGroupMap = new ArrayList[(int)HCAIGroup.NumberOfGroups];
			for (int i = 0; i < (int)HCAIGroup.NumberOfGroups; i++)
			{
				mGroupMap[i] = new ArrayList();
			}
		}

		#endregion

		#region AddLineItemToMap

		/// <summary>
		/// Returns false and stores nothing when the status is outside 0 to NumberOfStatuses - 1;
		/// otherwise it inserts the row into its status list and its group list.
		/// </summary>
		public bool AddLineItemToMap(HCAITableLineItem li)
		{
			bool returnVal = true;

			//Add to status map.
			if (li.OCFStatus >= 0 && li.OCFStatus < (int)HCAIStatus.NumberOfStatuses)
			{
				// BinarySearch returns a match's index, or the bitwise complement of the position
				// where the row would go. With IDs 5 and 9 of one type in the list, a search for 7
				// returns ~1, which is -2, and complementing that gives insertion index 1, between
				// them.
				int insertPos = mHcaiMap[li.OCFStatus].BinarySearch(li, mInvoiceCompare);
				if (insertPos < 0)
				{
					insertPos = ~insertPos;
				}
                
				// Inserting at the found index keeps the list sorted; a row equal to an existing
				// one goes in beside it rather than replacing it.
				mHcaiMap[li.OCFStatus].Insert(insertPos, li);
            
				//Add to group map.
				int groupNumber = GetStatusGroup((HCAIStatus)li.OCFStatus);

				// The group list uses date order, so the same row can sit at different positions
				// in its two lists.
				insertPos = mGroupMap[groupNumber].BinarySearch(li, mDateCompare);
				if (insertPos < 0)
				{
					insertPos = ~insertPos;
				}

				mGroupMap[groupNumber].Insert(insertPos, li);
			}
			else
			{
				returnVal = false;
			}

			return returnVal;
		}
		
		#endregion

		#region GetNumberOfStatuses

		/// <summary>
		/// Array length, which equals NumberOfStatuses after Init.
		/// </summary>
		public int GetNumberOfStatuses()
		{
			return mHcaiMap.Length;
		}
		
		#endregion

		#region GetNumberOfRowsInStatus

		/// <summary>
		/// Returns -1 for an out-of-range status rather than throwing.
		/// </summary>
		public int GetNumberOfRowsInStatus(int status)
		{
			if (status < 0 || status >= (int)HCAIStatus.NumberOfStatuses)
				return -1;

			return mHcaiMap[status].Count;
		}
		
		#endregion

		#region GetNumberOfRowsInGroup

		public int GetNumberOfRowsInGroup(int group)
		{
			if (group < 0 || group >= (int)HCAIGroup.NumberOfGroups)
				return -1;

			return mGroupMap[group].Count;
		}
		
		#endregion

		#region GetLineItemByStatus

		/// <summary>
		/// Only the status is range-checked, so an out-of-range pos throws from the ArrayList;
		/// GetLineItemByGroup returns null in that case instead.
		/// </summary>
		public HCAITableLineItem GetLineItemByStatus(int status, int pos)
		{
			if (status < 0 || status >= (int)HCAIStatus.NumberOfStatuses)
				return (null);

			return (HCAITableLineItem)mHcaiMap[status][pos];
		}
		
		#endregion

		#region GetLineItemByGroup

		public HCAITableLineItem GetLineItemByGroup(int group, int pos)
		{
			if (group < 0 || group >= (int)HCAIGroup.NumberOfGroups || pos < 0 || pos >= mGroupMap[group].Count)
				return (null);

			return (HCAITableLineItem)mGroupMap[group][pos];
		}
		
		#endregion

		#region FindLineItem

		/// <summary>
		/// Searches each status list in turn with a probe row carrying only the type and ID. This
		/// relies on every status list staying in CompareByInvoiceNumber order, as AddLineItemToMap
		/// keeps it. Returns the first match in status order, or null.
		/// </summary>
		public HCAITableLineItem FindLineItem(string ocfID, string ocfType)
		{
			int pos = -1;

			HCAITableLineItem tempItem = new HCAITableLineItem();
			tempItem.OCFID = ocfID;
			tempItem.OCFType = ocfType;

			foreach (ArrayList invoiceList in mHcaiMap)
			{
				pos = invoiceList.BinarySearch(tempItem, mInvoiceCompare);
				if (pos >= 0)
				{
					return (HCAITableLineItem)invoiceList[pos];
				}
			}

			return null;
		}
		
		#endregion

		#region ClearAll

		/// <summary>
		/// Empties the status lists and the group lists.
		/// </summary>
		public void ClearAll()
		{
			// The status lists are emptied through ClearStatusRow; the group lists are cleared
			// directly.
			for (int i = 0; i < (int)HCAIStatus.NumberOfStatuses; i++)
			{
				ClearStatusRow(i);
			}
			for (int i = 0; i < (int)HCAIGroup.NumberOfGroups; i++)
			{
				mGroupMap[i].Clear();
			}
		}
		
		#endregion

		#region ClearStatusRow

		/// <summary>
		/// Empties only the status list; its rows stay in their group lists.
		/// </summary>
		public bool ClearStatusRow(int status)
		{
			if (status < 0 || status >= (int)HCAIStatus.NumberOfStatuses)
				return false;

			mHcaiMap[status].Clear();
			return true;
		}
		
		#endregion

		#region UpdateDocumentStatus

		/// <summary>
		/// The item moves from the lists of its old status and group to those of the new one.
		/// Returns false when no item matches.
		/// </summary>
		public bool UpdateDocumentStatus(string ocfID, string ocfType, HCAIStatus newStatus)
		{
			HCAITableLineItem li = FindLineItem(ocfID, ocfType);
			bool returnVal = false;
			
			if (li != null)
			{
				// Removal uses the old status to find both lists, so it must happen before
				// OCFStatus changes.
				mHcaiMap[li.OCFStatus].Remove(li);
				mGroupMap[GetStatusGroup((HCAIStatus)li.OCFStatus)].Remove(li);
				li.OCFStatus = (int)newStatus;
				// AddLineItemToMap's result isn't passed on: an out-of-range newStatus leaves the
				// row in no list while this method returns true.
				AddLineItemToMap(li);
				returnVal = true;
			}

			return returnVal;
		}
		
		#endregion

		#region ParseXML

		/// <summary>
		/// Reads the server attributes from the root, then turns each child element into a row.
		/// </summary>
		private void ParseXML(XmlDocument doc)
		{
			XmlElement el = (XmlElement)doc.DocumentElement.FirstChild;
			
			ServerVersion = MyConvert.ConvertStrToInt(doc.DocumentElement.GetAttribute("ServerVersion"));
			ServerName = doc.DocumentElement.GetAttribute("ServerName");
			DBName = doc.DocumentElement.GetAttribute("DBName");
			// A missing RequestedGroup attribute reads as 0.
			RequestedGroup = MyConvert.ConvertStrToInt(doc.DocumentElement.GetAttribute("RequestedGroup"));

			while (el != null)
			{
				HCAITableLineItem li = new HCAITableLineItem();
				li.PopulateLineItem(el);

				// The bool result is ignored, so a row with an out-of-range status is dropped
				// without notice.
				AddLineItemToMap(li);
				
				el = (XmlElement)el.NextSibling;
			}
		}
		
		#endregion

		#region CreateXMLDocumentForGroup

		/// <summary>
		/// Returns null for a group outside the range; otherwise each of the group's rows, newest
		/// first, becomes a lineitem element under the root.
		/// </summary>
		public XmlDocument CreateXMLDocumentForGroup(int group)
		{
			if (group < 0 || group >= (int)HCAIGroup.NumberOfGroups)
				return null;
	
			XmlDocument doc = new XmlDocument();
			XmlElement rootEl = doc.CreateElement("root");
			rootEl.SetAttribute("RequestedGroup", group.ToString());
			rootEl.SetAttribute("ServerName", ServerName);
			rootEl.SetAttribute("DBName", DBName);
			rootEl.SetAttribute("ServerVersion", ServerVersion.ToString());

			doc.AppendChild(rootEl);

			foreach (Object o in mGroupMap[group])
			{
				HCAITableLineItem li = (HCAITableLineItem)o;
				li.AddItemToXMLDocument(doc);
			}

			return (doc);
		}
		
		#endregion

		#region CreateXMLDocument

		public XmlDocument CreateXMLDocument()
		{
			XmlDocument doc = new XmlDocument();
			XmlElement rootEl = doc.CreateElement("root");
			// -1 marks that no single group was selected: this document holds every row.
			rootEl.SetAttribute("RequestedGroup", "-1");
			rootEl.SetAttribute("ServerName", ServerName);
			rootEl.SetAttribute("DBName", DBName);
			rootEl.SetAttribute("ServerVersion", ServerVersion.ToString());
  
			doc.AppendChild(rootEl);
  
			// Rows come out in status-number order, and within each status in type and numeric ID
			// order.
			for (int i = 0; i < (int)HCAIStatus.NumberOfStatuses; i++)
			{
				foreach (Object o in mHcaiMap[i])
				{
					HCAITableLineItem li = (HCAITableLineItem)o;
					li.AddItemToXMLDocument(doc);
				}
			}
     
			return (doc);
		}
		#endregion

		#endregion
	}
}
