/*
 * Carries a message header and a per-group table of integer counts, but only the header goes
 * through XML. CreateXMLDocument writes a single basicmessage element under root, and
 * ReadXMLDocument reads it back. The group counts are set and read through index-checked accessors
 * and are not part of the document.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;

namespace CyreVio
{
   /// <summary>
   /// Summary description for HCAITableLeftSide.
   /// </summary>
   [Guid("744D74B7-56C1-415d-9D3F-0FF9C31ECC34")]
   [ClassInterface (ClassInterfaceType.None)]
   [Serializable]  
   public class HCAITableLeftSide : HCAITableLeftSideInterface, IDataType
   {
      private int mMessageType;
      private string mMessageDate;
      private string mMessageTime;
      private string mMessageOCFType;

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
         doc.DocumentElement.AppendChild(el);
         return doc;
      }

      /// <summary>
      /// Returns 0 when the root's first child is basicmessage. Otherwise it returns -1 and leaves
      /// the header unchanged.
      /// </summary>
      public virtual int ReadXMLDocument(XmlDocument doc)
      {
         int iRet = 0;
         XmlElement el = (XmlElement)doc.DocumentElement.FirstChild;

         if (el.Name == "basicmessage")
         {
            this.mMessageType = MyConvert.ConvertStrToInt(el.GetAttribute("MessageType"));
            this.mMessageDate = el.GetAttribute("MessageDate");
            this.mMessageTime = el.GetAttribute("MessageTime");
            this.mMessageOCFType = el.GetAttribute("MessageOCFType");
         }
         else
         {
            iRet = -1;
         }
         return iRet;
      }

      /// <summary>
      /// One slot for each group index from 0 to NumberOfGroups-1, all starting at 0.
      /// </summary>
      private int[] mCount = new int[(int)HCAIGroup.NumberOfGroups];

      /// <summary>
      /// Returns -1 for an out-of-range group, for example a group equal to NumberOfGroups. A
      /// stored count of -1 reads the same way.
      /// </summary>
      public int GetGroupCount(int group)
      {
         if (group < 0 || group >= (int)HCAIGroup.NumberOfGroups)
            return -1;

         return this.mCount[group];
      }

      /// <summary>
      /// Out-of-range groups are ignored without error. The value itself is not checked.
      /// </summary>
      public void SetGroupCount(int group, int value)
      {
         if (group < 0 || group >= (int)HCAIGroup.NumberOfGroups)
            return;

         this.mCount[group] = value;
      }

   }
}
