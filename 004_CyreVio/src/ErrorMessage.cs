/*
 * Holds one error reply for a pay transaction and converts it to and from an XmlDocument. Under
 * its root the document has a basicmessage element with the message header, an errormessage
 * element with the error details, and one errorlistitem element per queued error text. The error
 * list is a queue behind a single property: each assignment enqueues a string, each read dequeues
 * one, and an empty queue reads as Commands.SEP[0]. CreateXMLDocument reads that property until it
 * sees that value, so writing the document empties the list. ReadXMLDocument refills the list by
 * assigning each errorlistitem text in document order.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using System.Collections;

namespace CyreVio
{
	/// <summary>
	/// ErrorMessage is a part of Pay Transaction model, HCAI send back an error 
   ///  if there is something wrong with a pay transaction
	/// </summary>
   [Guid("D04A352F-2577-4c6c-9EE5-875C753826FD")]
	[ClassInterface(ClassInterfaceType.None)]
   [Serializable]
	public class ErrorMessage : ErrorMessageInterface, IDataType
	{
      private int mMessageType;
      private string mMessageDate;
      private string mMessageTime;
      private string mMessageOCFType;

      private string mError_PMS_Document_Key;
      private string mError_OCFType;
      private string mError_Applicant_FirstName;
      private string mError_Applicant_LastName;
      private string mError_PlanNumber;
      private string mError_HCAI_ErrorType;
      /// <summary>
      /// FIFO store for error texts. Only the Error_ErrorList property touches it, so texts come
      /// out in the order they were assigned.
      /// </summary>
      private Queue  mError_ErrorList = new Queue();
      private int    mError_ErrorType;
      private string mError_HCAI_Document_Number;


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

         el = doc.CreateElement("errormessage");
         el.SetAttribute("Error_OCFType", this.Error_OCFType);
         el.SetAttribute("Error_Applicant_FirstName", this.Error_Applicant_FirstName);
         el.SetAttribute("Error_Applicant_LastName", this.Error_Applicant_LastName);
         el.SetAttribute("Error_PlanNumber", this.Error_PlanNumber);
         el.SetAttribute("Error_HCAI_ErrorType", this.Error_HCAI_ErrorType);
         el.SetAttribute("Error_PMS_Document_Key", this.Error_PMS_Document_Key);
         el.SetAttribute("Error_ErrorType", this.Error_ErrorType.ToString());
         el.SetAttribute("Error_HCAI_Document_Number", this.Error_HCAI_Document_Number);
         doc.DocumentElement.AppendChild(el);

         // Each read removes one item from the queue. After the loop the list is empty, so a
         // second call writes no errorlistitem elements.
         string val = this.Error_ErrorList;
         // Stops at the first value equal to Commands.SEP[0], which the getter returns once the
         // queue is empty. With two queued texts the loop runs twice and ends on the third read.
         while (val != Commands.SEP[0])
         {
            el = doc.CreateElement("errorlistitem");
            el.InnerText = val;
            doc.DocumentElement.AppendChild(el);
            val = this.Error_ErrorList;
         }

         return doc;
      }

      /// <summary>
      /// Expects basicmessage as the root's first child and errormessage as its next sibling, and
      /// treats the remaining siblings as list items. Returns 0 when both leading elements match,
      /// -1 when only the first is wrong, and -2 when the second is wrong, whatever the first was.
      /// A mismatched element leaves its fields unset, but parsing continues.
      /// </summary>
      public virtual int ReadXMLDocument(XmlDocument doc)
      {
         int ret = 0;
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
            ret = -1;
         }

         // Advances by position, not by name, so the second element is still checked when the
         // first was not basicmessage.
         el = (XmlElement) el.NextSibling;
         if (el.Name == "errormessage")
         {
            this.Error_OCFType = el.GetAttribute("Error_OCFType");
            this.Error_Applicant_FirstName = el.GetAttribute("Error_Applicant_FirstName");
            this.Error_Applicant_LastName = el.GetAttribute("Error_Applicant_LastName");
            this.Error_PlanNumber = el.GetAttribute("Error_PlanNumber");
            this.Error_HCAI_ErrorType = el.GetAttribute("Error_HCAI_ErrorType");
            this.Error_PMS_Document_Key = el.GetAttribute("Error_PMS_Document_Key");
            this.Error_ErrorType = MyConvert.ConvertStrToInt(el.GetAttribute("Error_ErrorType"));
            this.Error_HCAI_Document_Number = el.GetAttribute("Error_HCAI_Document_Number");
         }
         else
         {
            ret = -2;
         }

         el = (XmlElement) el.NextSibling;
         // Siblings with any other name are passed over without changing the return code. Each
         // matching text is queued behind anything already there, so reading into a non-empty
         // object adds to its list.
         while(el != null)
         {
            if (el.Name == "errorlistitem")
               this.Error_ErrorList = el.InnerText;
            el = (XmlElement) el.NextSibling;
         }
         return ret;
      }

      public string Error_HCAI_Document_Number
      {
         get
         {
            return mError_HCAI_Document_Number;
         }
         set
         {
            mError_HCAI_Document_Number = value;
         }
      }

      public string Error_PMS_Document_Key
      {
         get
         {
            return mError_PMS_Document_Key;
         }
         set
         {
            mError_PMS_Document_Key = value;
         }
      }

      public string Error_OCFType
      {
         get
         {
            return mError_OCFType;
         }
         set
         {
            mError_OCFType = value;
         }
      }

      public string Error_Applicant_FirstName
      {
         get
         {
            return mError_Applicant_FirstName;
         }
         set
         {
            mError_Applicant_FirstName = value;
         }
      }

      public string Error_Applicant_LastName
      {
         get
         {
            return mError_Applicant_LastName;
         }
         set
         {
            mError_Applicant_LastName = value;
         }
      }

      public string Error_PlanNumber
      {
         get
         {
            return mError_PlanNumber;
         }
         set
         {
            mError_PlanNumber = value;
         }
      }

      public string Error_HCAI_ErrorType
      {
         get
         {
            return mError_HCAI_ErrorType;
         }
         set
         {
            mError_HCAI_ErrorType = value;
         }
      }

      /// <summary>
      /// Reads are destructive: the getter dequeues, so two reads return two different items. The
      /// empty-queue value Commands.SEP[0] also serves as the end marker that CreateXMLDocument
      /// looks for.
      /// </summary>
      public string Error_ErrorList
      {
         get
         {
            if (this.mError_ErrorList.Count > 0)
               return (string) this.mError_ErrorList.Dequeue();
            else
               return Commands.SEP[0];
         }
         set
         {
            this.mError_ErrorList.Enqueue(value);
         }
      }

      public int Error_ErrorType
      {
         get
         {
            return mError_ErrorType;
         }
         set
         {
            mError_ErrorType = value;
         }
      }

	}
}
