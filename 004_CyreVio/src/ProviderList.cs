/*
 * Represents one provider's registry ID and names plus a queue of ProviderRegistration objects. It
 * is written as a provider XML element with one registration child per queued entry. Facility
 * calls AddItemToXMLElement and PopulateItemFromXMLElement to nest these elements under its
 * facility element.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using System.Collections;

namespace CyreVio
{
	/// <summary>
	/// Summary description for ProviderList.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
   [Guid("0C948673-63D4-40c6-B73F-52DB309D779B")]
   [Serializable]
   public class ProviderList : ProviderListInterface
   {
      private string mHCAI_Provider_Registry_ID;
      private string mProvider_Last_Name;
      private string mProvider_First_Name;
      private Queue mProviderReg = new Queue();

      public string HCAI_Provider_Registry_ID
      {
         get
         {
            return mHCAI_Provider_Registry_ID;
         }
         set
         {
            mHCAI_Provider_Registry_ID = value;
         }
      }

      public string Provider_Last_Name
      {
         get
         {
            return mProvider_Last_Name;
         }
         set
         {
            mProvider_Last_Name = value;
         }
      }

      public string Provider_First_Name
      {
         get
         {
            return mProvider_First_Name;
         }
         set
         {
            mProvider_First_Name = value;
         }
      }

      /// <summary>
      /// Destructive accessor: set enqueues, get dequeues the oldest entry, and null signals an
      /// empty queue.
      /// </summary>
      public ProviderRegistration ProviderReg
      {
         get
         {
            if (this.mProviderReg.Count > 0)
               return (ProviderRegistration)this.mProviderReg.Dequeue();
            else
               return null;
         }
         set
         {
            this.mProviderReg.Enqueue(value);
         }
      }

      public void AddItemToXMLElement(XmlElement el)
      {
         XmlDocument doc = el.OwnerDocument;
         XmlElement newel = doc.CreateElement("provider");
         newel.SetAttribute("HCAI_Provider_Registry_ID", HCAI_Provider_Registry_ID);
         newel.SetAttribute("Provider_Last_Name", Provider_Last_Name);
         newel.SetAttribute("Provider_First_Name", Provider_First_Name);

         // Drains every registration into a child element. Afterwards the queue is empty, so a
         // second write adds no registration children.
         ProviderRegistration reg = this.ProviderReg;
         while (reg != null)
         {
            reg.AddItemToXMLElement(newel);
            reg = this.ProviderReg;
         }
         el.AppendChild(newel);
      }

      public void PopulateItemFromXMLElement(XmlElement el)
      {
         this.HCAI_Provider_Registry_ID = el.GetAttribute("HCAI_Provider_Registry_ID");
         this.Provider_Last_Name = el.GetAttribute("Provider_Last_Name");
         this.Provider_First_Name = el.GetAttribute("Provider_First_Name");
         // Each child becomes a registration whatever its name, appended after any already queued.
         // A child that is not an element fails the cast.
         XmlElement pl = (XmlElement)el.FirstChild;
         while (pl != null)
         {
            ProviderRegistration prov = new ProviderRegistration();
            prov.PopulateItemFromXMLElement(pl);
            this.ProviderReg = prov;
            pl = (XmlElement)pl.NextSibling;
         }
      }
   }
}
