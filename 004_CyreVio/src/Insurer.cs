/*
 * Represents one insurer, with its ID, name and status plus a queue of InsurerBranch objects, and
 * writes or reads it as an insurer XML element with one branch child per queued branch. Writing
 * dequeues every branch, so the insurer holds none afterwards. Reading queues one new branch for
 * each child element, in document order.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using System.Collections;


namespace CyreVio
{
	/// <summary>
	/// Summary description for Insurer.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
   [Guid("8F8D1996-8A57-4502-8BF2-1BB381997FBB")]
   [Serializable]
   public class Insurer : InsurerInterface
   {
      private string mInsurer_ID;
      private string mInsurer_Name;
      private string mInsurer_Status;


      private Queue mBranches = new Queue();

      public string Insurer_ID
      {
         get
         {
            return mInsurer_ID;
         }
         set
         {
            mInsurer_ID = value;
         }
      }

      public string Insurer_Name
      {
         get
         {
            return mInsurer_Name;
         }
         set
         {
            mInsurer_Name = value;
         }
      }

      public string Insurer_Status
      {
         get
         {
            return mInsurer_Status;
         }
         set
         {
            mInsurer_Status = value;
         }
      }

      /// <summary>
      /// Each set appends a branch. Each get removes and returns the oldest branch, or null once
      /// the queue is empty.
      /// </summary>
      public InsurerBranch Branches
      {
         get
         {
            if (this.mBranches.Count > 0)
               return (InsurerBranch)this.mBranches.Dequeue();
            else
               return null;
         }
         set
         {
            this.mBranches.Enqueue(value);
         }
      }

      public void AddItemToXMLElement(XmlElement el)
      {
         XmlDocument doc = el.OwnerDocument;
         XmlElement newel = doc.CreateElement("insurer");
         newel.SetAttribute("Insurer_ID", Insurer_ID);
         newel.SetAttribute("Insurer_Name", Insurer_Name);
         newel.SetAttribute("Insurer_Status", Insurer_Status);

         // The loop ends on the null that an empty queue returns, leaving the branch queue empty.
         InsurerBranch branch = this.Branches;
         while (branch != null)
         {
            branch.AddItemToXMLElement(newel);
            branch = this.Branches;
         }
         el.AppendChild(newel);
      }

      public void PopulateItemFromXMLElement(XmlElement el)
      {
         this.Insurer_ID = el.GetAttribute("Insurer_ID");
         this.Insurer_Name = el.GetAttribute("Insurer_Name");
         this.Insurer_Status = el.GetAttribute("Insurer_Status");

         // Every child is treated as a branch regardless of its name, and it must be an XmlElement
         // for the cast to succeed. New branches are queued after any already present.
         XmlElement branch = (XmlElement)el.FirstChild;
         while (branch != null)
         {
            InsurerBranch ns = new InsurerBranch();
            ns.PopulateItemFromXMLElement(branch);
            this.Branches = ns;
            branch = (XmlElement)branch.NextSibling;
         }
      }
   }

}
