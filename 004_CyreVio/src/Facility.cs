/*
 * Represents one facility record, with its contact and officer fields plus a queue of ProviderList
 * objects, and writes or reads that record as a facility XML element. AddItemToXMLElement builds
 * the element on the parent's document, lets each dequeued provider add its own child element, and
 * then attaches the result to the parent. PopulateItemFromXMLElement copies the attributes back
 * and turns every child element into a new ProviderList, queued in document order. Because the
 * Providers getter dequeues, writing a facility to XML leaves it with no providers.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using System.Collections;

namespace CyreVio
{
	/// <summary>
	/// Summary description for Facility.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
   [Guid("149D8EEE-2F31-481e-9975-441019350184")]
   [Serializable]
   public class Facility : FacilityInterface
   {
      private string mHCAI_Facility_Registry_ID;
      private string mFacility_Name;
      private string mAddress_Line_1;
      private string mAddress_Line_2;
      private string mCity;
      private string mProvince;
      private string mPostal_Code;
      private string mAISI_Facility_Number;
      private string mTelephone_Number;
      private string mAuthorizing_Officer_First_Name;
      private string mAuthorizing_Officer_Last_Name;
      private string mAuthorizing_Officer_Title;
      private string mLock_Payable_Flag;

      /// <summary>
      /// Provider queue, reached only through the Providers property, which adds on set and removes
      /// on get.
      /// </summary>
      private Queue mProviders = new Queue();

      public string HCAI_Facility_Registry_ID
      {
         get
         {
            return mHCAI_Facility_Registry_ID;
         }
         set
         {
            mHCAI_Facility_Registry_ID = value;
         }
      }

      public string Facility_Name
      {
         get
         {
            return mFacility_Name;
         }
         set
         {
            mFacility_Name = value;
         }
      }

      public string Address_Line_1
      {
         get
         {
            return mAddress_Line_1;
         }
         set
         {
            mAddress_Line_1 = value;
         }
      }

      public string Address_Line_2
      {
         get
         {
            return mAddress_Line_2;
         }
         set
         {
            mAddress_Line_2 = value;
         }
      }

      public string City
      {
         get
         {
            return mCity;
         }
         set
         {
            mCity = value;
         }
      }

      public string Province
      {
         get
         {
            return mProvince;
         }
         set
         {
            mProvince = value;
         }
      }

      public string Postal_Code
      {
         get
         {
            return mPostal_Code;
         }
         set
         {
            mPostal_Code = value;
         }
      }

      public string AISI_Facility_Number
      {
         get
         {
            return mAISI_Facility_Number;
         }
         set
         {
            mAISI_Facility_Number = value;
         }
      }

      public string Telephone_Number
      {
         get
         {
            return mTelephone_Number;
         }
         set
         {
            mTelephone_Number = value;
         }
      }

      public string Authorizing_Officer_First_Name
      {
         get
         {
            return mAuthorizing_Officer_First_Name;
         }
         set
         {
            mAuthorizing_Officer_First_Name = value;
         }
      }

      public string Authorizing_Officer_Last_Name
      {
         get
         {
            return mAuthorizing_Officer_Last_Name;
         }
         set
         {
            mAuthorizing_Officer_Last_Name = value;
         }
      }

      public string Authorizing_Officer_Title
      {
         get
         {
            return mAuthorizing_Officer_Title;
         }
         set
         {
            mAuthorizing_Officer_Title = value;
         }
      }

      public string Lock_Payable_Flag
      {
         get
         {
            return mLock_Payable_Flag;
         }
         set
         {
            mLock_Payable_Flag = value;
         }
      }

      /// <summary>
      /// Not a plain property: each set appends one provider, and each get removes and returns the
      /// oldest one, with null meaning the queue is empty. A caller that needs to look at the
      /// providers without losing them has to assign each one back after reading it.
      /// </summary>
      public ProviderList Providers
      {
         get
         {
            if (this.mProviders.Count > 0)
               return (ProviderList)this.mProviders.Dequeue();
            else
               return null;
         }
         set
         {
            this.mProviders.Enqueue(value);
         }
      }



      public void AddItemToXMLElement(XmlElement el)
      {
         // The child is created through el.OwnerDocument because XmlNode.AppendChild throws when a
         // node comes from a different document.
         XmlDocument doc = el.OwnerDocument;
         XmlElement newel = doc.CreateElement("facility");
         newel.SetAttribute("HCAI_Facility_Registry_ID", HCAI_Facility_Registry_ID);
         newel.SetAttribute("Facility_Name", Facility_Name);
         newel.SetAttribute("Address_Line_1", Address_Line_1);
         newel.SetAttribute("Address_Line_2", Address_Line_2);
         newel.SetAttribute("City", City);
         newel.SetAttribute("Province", Province);
         newel.SetAttribute("Postal_Code", Postal_Code);
         newel.SetAttribute("AISI_Facility_Number", AISI_Facility_Number);
         newel.SetAttribute("Telephone_Number", Telephone_Number);
         newel.SetAttribute("Authorizing_Officer_First_Name", Authorizing_Officer_First_Name);
         newel.SetAttribute("Authorizing_Officer_Last_Name", Authorizing_Officer_Last_Name);
         newel.SetAttribute("Authorizing_Officer_Title", Authorizing_Officer_Title);
         newel.SetAttribute("Lock_Payable_Flag", Lock_Payable_Flag);

         // Drains the queue: with three queued providers the body runs three times, and the fourth
         // read returns null, so the facility holds none afterwards.
         ProviderList pl = this.Providers;
         while (pl != null)
         {
            pl.AddItemToXMLElement(newel);
            pl = this.Providers;
         }
         el.AppendChild(newel);
      }

      /// <summary>
      /// GetAttribute returns an empty string for a missing attribute, so absent fields become
      /// empty rather than null.
      /// </summary>
      public void PopulateItemFromXMLElement(XmlElement el)
      {
         this.HCAI_Facility_Registry_ID = el.GetAttribute("HCAI_Facility_Registry_ID");
         this.Facility_Name = el.GetAttribute("Facility_Name");
         this.Address_Line_1 = el.GetAttribute("Address_Line_1");
         this.Address_Line_2 = el.GetAttribute("Address_Line_2");
         this.City = el.GetAttribute("City");
         this.Province = el.GetAttribute("Province");
         this.Postal_Code = el.GetAttribute("Postal_Code");
         this.AISI_Facility_Number = el.GetAttribute("AISI_Facility_Number");
         this.Telephone_Number = el.GetAttribute("Telephone_Number");
         this.Authorizing_Officer_First_Name = el.GetAttribute("Authorizing_Officer_First_Name");
         this.Authorizing_Officer_Last_Name = el.GetAttribute("Authorizing_Officer_Last_Name");
         this.Authorizing_Officer_Title = el.GetAttribute("Authorizing_Officer_Title");
         this.Lock_Payable_Flag = el.GetAttribute("Lock_Payable_Flag");
         // Every child is read as a provider with no name check. Each child must be an XmlElement,
         // since the cast fails on text or comment nodes. New providers are appended after any
         // already queued.
         XmlElement pl = (XmlElement)el.FirstChild;
         while (pl != null)
         {
            ProviderList f = new ProviderList();
            f.PopulateItemFromXMLElement(pl);
            this.Providers = f;
            pl = (XmlElement)pl.NextSibling;
         }
      }
	}
}
