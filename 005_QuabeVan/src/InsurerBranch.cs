/*
 * Holds one branch of an insurer and copies its three attributes to and from a branch XML element;
 * Insurer calls these methods once per queued branch when writing and once per child element when
 * reading.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using CyreVio;

namespace QuabeVan
{
	[Serializable, 
	Guid("F927ECAE-B4CE-4985-A16B-5EFE48900D34"), ClassInterface(ClassInterfaceType.None)]
	public class InsurerBranch : InsurerBranchInterface
	{
		// public properties
		public string Branch_ID
		{
			get { return mBranch_ID; }
			set { mBranch_ID = value; }
		}
		public string Branch_Name
		{
			get { return mBranch_Name; }
			set { mBranch_Name = value; }
		}
		public string Branch_Status
		{
			get { return mBranch_Status; }
			set { mBranch_Status = value;}
		}

		// public services
		public void AddItemToXMLElement(XmlElement el)
		{
			// The new element is created by el's owner document because XmlDocument rejects
			// appending nodes made by another document.
			XmlDocument doc = el.OwnerDocument;
			
			XmlElement nextel = doc.CreateElement("branch");
			
			nextel.SetAttribute("Branch_ID",Branch_ID);
			nextel.SetAttribute("Branch_Name",Branch_Name);
			nextel.SetAttribute("Branch_Status",Branch_Status);
				
			el.AppendChild(nextel);
		}

		public void PopulateItemFromXMLElement(XmlElement el)
		{
			// Absent attributes come back from GetAttribute as empty strings, not null.
			Branch_ID = el.GetAttribute("Branch_ID");
			Branch_Name = el.GetAttribute("Branch_Name");
			Branch_Status = el.GetAttribute("Branch_Status");
		}

		// private attributes
		private string mBranch_ID;
		private string mBranch_Name;
		private string mBranch_Status;
	}
}
