/*
 * Holds an array of Insurer objects plus a message header, and converts them to and from an
 * XmlDocument. A basicmessage element under root carries the header and Count, followed by one
 * insurer element per slot. Insurer.AddItemToXMLElement and PopulateItemFromXMLElement handle each
 * entry and its branches, while this class sizes the array and places entries by position.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;

namespace CyreVio
{
	/// <summary>
	/// Summary description for Insurer.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
   [Guid("498E8822-E658-45a2-AFE9-B9E427C9D594")]
   [Serializable] 
   public class InsurerList : InsurerListInterface, IDataType
   {
      /// <summary>
      /// Count is the capacity of mInsurers, and its setter resizes the array to match, so every
      /// index below Count can be read and written.
      /// </summary>
      private Insurer  []mInsurers;
      private int mCount;
      private int mMessageType;
      private string mMessageDate;
      private string mMessageTime;
      private string mMessageOCFType;

      public InsurerList()
      {
      }

      /// <summary>
      /// With a size of zero or less, Count stays 0 and no array is allocated until Count is set.
      /// </summary>
      public InsurerList(int size)
      {
         if (size > 0)
         {
            this.mCount = size;
            mInsurers = new Insurer[size];
         }
      }

      public int Count
      {
         get
         {
            return mCount;
         }
         // Array.Resize allocates an array when none exists and otherwise keeps entries up to the
         // new length. A negative value gives an empty array while mCount stays negative, so the
         // index checks then reject every index.
         set
         {
            mCount = value;
            Array.Resize(ref mInsurers, Math.Max(value, 0));
         }
      }

      /// <summary>
      /// Returns null for indexes outside 0..Count-1 rather than throwing.
      /// </summary>
      public Insurer GetInsurer(int num)
      {
         if (num >= 0 && num < mCount)
            return mInsurers[num];
         else
            return null;
      }

      /// <summary>
      /// Ignores indexes outside 0..Count-1, so entries past Count are dropped.
      /// </summary>
      public void SetInsurer(Insurer ns, int num)
      {
         if (num >= 0 && num < mCount)
            this.mInsurers[num] = ns;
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
      /// Every slot below Count must already hold an Insurer. Writing drains each insurer's branch
      /// queue, so a repeated call writes insurers without branch children.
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
            Insurer ns = (Insurer)this.GetInsurer(i);
            ns.AddItemToXMLElement(doc.DocumentElement);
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
            this.MessageType = MyConvert.ConvertStrToInt(el.GetAttribute("MessageType"));
            this.mMessageDate = el.GetAttribute("MessageDate");
            this.mMessageTime = el.GetAttribute("MessageTime");
            this.mMessageOCFType = el.GetAttribute("MessageOCFType");

            // Sets the slot count from the header before any insurer element is read. The array is
            // then replaced by a fresh one of that length.
            this.Count = MyConvert.ConvertStrToInt(el.GetAttribute("Count"));
            this.mInsurers = new Insurer[this.Count];
         }
         else
         {
            ret = -1;
         }

         el = (XmlElement)el.NextSibling;
         // Insurers go into slots in document order: Count="1" with two insurer elements keeps
         // only the first. Another element name makes the result -2 but does not stop the loop.
         // The result stays 0 when only the expected elements are present.
         while(el != null)
         {
            if (el.Name == "insurer")
            {
               Insurer ns = new Insurer();
               ns.PopulateItemFromXMLElement(el);
               this.SetInsurer(ns, iRet);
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
