/*
 * Holds one insurer branch's ID, name and status, and maps them to and from the attributes of a
 * branch XML element.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;

namespace CyreVio
{
	/// <summary>
	/// Summary description for InsurerBranch.
	/// </summary>
   [Guid("B9AC7BA3-A755-423b-BB9D-026CC93F85AB")]
	[ClassInterface(ClassInterfaceType.None)]
   [Serializable]
	public class InsurerBranch : InsurerBranchInterface
   {
      private string mBranch_ID;
      private string mBranch_Name;
      private string mBranch_Status;

      public string Branch_ID
      {
         get
         {
            return mBranch_ID;
         }
         set
         {
            mBranch_ID = value;
         }
      }

      public string Branch_Name
      {
         get
         {
            return mBranch_Name;
         }
         set
         {
            mBranch_Name = value;
         }
      }

      public string Branch_Status
      {
         get
         {
            return mBranch_Status;
         }
         set
         {
            mBranch_Status = value;
         }
      }

      public void AddItemToXMLElement(XmlElement el)
      {
         // The element is created from the parent's OwnerDocument so that AppendChild accepts it.
         // A branch adds no children of its own.
         XmlDocument doc = el.OwnerDocument;
         XmlElement newel = doc.CreateElement("branch");
         newel.SetAttribute("Branch_ID", Branch_ID);
         newel.SetAttribute("Branch_Name", Branch_Name);
         newel.SetAttribute("Branch_Status", Branch_Status);
         el.AppendChild(newel);
      }

      /// <summary>
      /// Reads only the three attributes, and missing ones become empty strings. The element's name
      /// and children are not checked.
      /// </summary>
      public void PopulateItemFromXMLElement(XmlElement el)
      {
         this.Branch_ID = el.GetAttribute("Branch_ID");
         this.Branch_Name = el.GetAttribute("Branch_Name");
         this.Branch_Status = el.GetAttribute("Branch_Status");
      }
   }
}
