/*
 * Holds a fixed-size array of Facility objects together with a message header, and converts the
 * set to and from an XmlDocument. The root gets a basicmessage element carrying the header and
 * Count, followed by one facility element per slot, each written by Facility.AddItemToXMLElement.
 * Reading sizes the array from that Count attribute and then fills slots in document order through
 * SetFacility.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;

namespace CyreVio
{
	/// <summary>
	/// Summary description for Facility.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
   [Guid("EB5C4E00-910A-4bc7-AD46-9BF179B55D8E")]
   [Serializable]
   public class FacilityList : FacilityListInterface, IDataType
   {
      /// <summary>
      /// Count is the capacity of mFacilities, and its setter resizes the array to match.
      /// </summary>
      private Facility  []mFacilities;
      private int mCount;
      private int mMessageType;
      private string mMessageDate;
      private string mMessageTime;
      private string mMessageOCFType;

      public FacilityList()
      {
      }

      /// <summary>
      /// With a size of zero or less, Count stays 0 and no array is allocated until Count is set.
      /// </summary>
      public FacilityList(int size)
      {
         if (size > 0)
         {
            this.mCount = size;
            mFacilities = new Facility[size];
         }
      }

      public int Count
      {
         get
         {
            return mCount;
         }
         // Array.Resize allocates an array when none exists yet. Otherwise it keeps entries up to
         // the new length and leaves new slots null. A negative value gives an empty array while
         // mCount keeps the negative number, so the index checks then reject every index.
         set
         {
            mCount = value;
            Array.Resize(ref mFacilities, Math.Max(value, 0));
         }
      }

      /// <summary>
      /// Indexes outside 0..Count-1 return null instead of throwing.
      /// </summary>
      public Facility GetFacility(int num)
      {
         if (num >= 0 && num < mCount)
            return mFacilities[num];
         else
            return null;
      }

      /// <summary>
      /// Out-of-range indexes are ignored without error, so writes at or beyond Count are lost.
      /// </summary>
      public void SetFacility(Facility f, int num)
      {
         if (num >= 0 && num < mCount)
            this.mFacilities[num] = f;
      }

      public int MessageType
      {
         get
         {
            return mMessageType;
         }
         set
         {
            mMessageType = value;
         }
      }

      public string MessageDate
      {
         get
         {
            return mMessageDate;
         }
         set
         {
            mMessageDate = value;
         }
      }

      public string MessageTime
      {
         get
         {
            return mMessageTime;
         }
         set
         {
            mMessageTime = value;
         }
      }

      public string MessageOCFType
      {
         get
         {
            return mMessageOCFType;
         }
         set
         {
            mMessageOCFType = value;
         }
      }

      /// <summary>
      /// Every slot below Count must hold a Facility before this is called. Writing dequeues each
      /// facility's providers, so a second call writes facilities without provider children.
      /// </summary>
      public virtual XmlDocument CreateXMLDocument()
      {
         XmlDocument doc = new XmlDocument();
         XmlElement root = doc.CreateElement("root");
         doc.AppendChild(root);
         XmlElement el = doc.CreateElement("basicmessage");
         el.SetAttribute("MessageType", this.MessageType.ToString());
         el.SetAttribute("MessageDate", this.MessageDate);
         el.SetAttribute("MessageTime", this.MessageTime);
         el.SetAttribute("MessageOCFType", this.MessageOCFType);

         el.SetAttribute("Count", this.Count.ToString());

         doc.DocumentElement.AppendChild(el);

         for(int i = 0; i < this.Count; i++)
         {
            Facility f = (Facility)this.GetFacility(i);
            f.AddItemToXMLElement(doc.DocumentElement);
         }
         return doc;
      }

      public virtual int ReadXMLDocument(XmlDocument doc)
      {
         int ret = 0;
         int iRet = 0;

         XmlElement el = (XmlElement)doc.DocumentElement.FirstChild;

         if (el.Name == "basicmessage")
         {
            this.mMessageType = MyConvert.ConvertStrToInt(el.GetAttribute("MessageType"));
            this.mMessageDate = el.GetAttribute("MessageDate");
            this.mMessageTime = el.GetAttribute("MessageTime");
            this.mMessageOCFType = el.GetAttribute("MessageOCFType");

            // Count is taken from the header, so the number of slots is fixed before any facility
            // element is read.
            this.Count = MyConvert.ConvertStrToInt(el.GetAttribute("Count"));
            this.mFacilities = new Facility[this.mCount];
         }
         else
         {
            ret = -1;
         }

         el = (XmlElement)el.NextSibling;
         // Facilities fill slots 0, 1, 2 in document order. With Count="2" and three facility
         // elements, SetFacility drops the third and the method still returns 0. An element with
         // another name sets the result to -2, but reading continues.
         while(el != null)
         {
            if (el.Name == "facility")
            {
               Facility f = new Facility();
               f.PopulateItemFromXMLElement(el);
               this.SetFacility(f, iRet);
               iRet++;
            }
            else
            {
               ret = -2;
            }
            el = (XmlElement)el.NextSibling;
         }
         return ret;
      }

   }
}
