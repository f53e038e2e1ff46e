/*
 * Holds one error report (a message header, the error details and a queue of error-list strings)
 * and converts it to and from an XML document. The document's root holds a basicmessage element,
 * then an errormessage element, then one errorlistitem element per queued string.
 * CreateXMLDocument builds that layout from the current property values, and ReadXMLDocument fills
 * the same properties back in the same order. The error-list queue is shared state: writing leaves
 * it untouched, reading appends to it, and the Error_ErrorList getter consumes it.
 */
using System;
using System.Collections;
using System.Xml;
using System.Runtime.InteropServices;
using CyreVio;

namespace QuabeVan
{
	[Guid("F7770CCA-47B2-4a9e-9725-020D223861D3"), ClassInterface(ClassInterfaceType.None), Serializable]
	public class ErrorMessage : ErrorMessageInterface, IDataType		
	{
		// public properties
		public int MessageType
		{
			get { return mMessageType; }
			set { mMessageType = value; }
		}
		public string MessageDate
		{
			get { return mMessageDate; }
			set { mMessageDate = value; }
		}
		public string MessageTime
		{
			get { return mMessageTime; }
			set { mMessageTime = value; }
		}
		public string MessageOCFType
		{
			get { return mMessageOCFType; }
			set { mMessageOCFType = value; }
		}

		// public services
		public virtual XmlDocument CreateXMLDocument()
		{
			XmlDocument doc = new XmlDocument();

			XmlElement bel;
			
			XmlElement el = doc.CreateElement("root");

			doc.AppendChild(el);

			bel = doc.CreateElement("basicmessage");

			bel.SetAttribute("MessageType",(this.MessageType).ToString());
			bel.SetAttribute("MessageDate",MessageDate);
			bel.SetAttribute("MessageTime",MessageTime);
			bel.SetAttribute("MessageOCFType",MessageOCFType);

			doc.DocumentElement.AppendChild(bel);
			
			bel = doc.CreateElement("errormessage");
			bel.SetAttribute("Error_OCFType",Error_OCFType);
			bel.SetAttribute("Error_Applicant_FirstName",Error_Applicant_FirstName);
			bel.SetAttribute("Error_Applicant_LastName",Error_Applicant_LastName);
			bel.SetAttribute("Error_PlanNumber",Error_PlanNumber);
			bel.SetAttribute("Error_HCAI_ErrorType",Error_HCAI_ErrorType);
			bel.SetAttribute("Error_PMS_Document_Key",Error_PMS_Document_Key);
			bel.SetAttribute("Error_ErrorType",Error_ErrorType.ToString());
			bel.SetAttribute("Error_HCAI_Document_Number",Error_HCAI_Document_Number);

			doc.DocumentElement.AppendChild(bel);

			// The list is read without dequeuing, so a second call writes the same items.
			foreach (string s in mError_ErrorList)
			{
				bel = doc.CreateElement("errorlistitem");
				bel.InnerText = s;
				doc.DocumentElement.AppendChild(bel);
			}

			return doc;
		}
		public virtual int ReadXMLDocument(XmlDocument doc)
		{ 
			// Returns 0 when both header elements are found, -1 when the first child is not
			// basicmessage, and -2 when the second is not errormessage. A later mismatch
			// overwrites an earlier code, so a document missing both yields -2, and reading
			// carries on after a mismatch.
			int ret = 0;

			// Elements are matched by position, not searched by name: basicmessage must be the
			// root's first child and errormessage the element right after it.
			XmlElement bel = (XmlElement)(doc.DocumentElement.FirstChild);

			if (bel.Name == "basicmessage")
			{
				// GetAttribute returns an empty string for an absent attribute, and
				// Convert.ToInt32 throws FormatException on that, so MessageType (and likewise
				// Error_ErrorType) must be present and numeric.
				mMessageType = Convert.ToInt32(bel.GetAttribute("MessageType"));
				mMessageDate = bel.GetAttribute("MessageDate");
				mMessageTime = bel.GetAttribute("MessageTime");
				mMessageOCFType = bel.GetAttribute("MessageOCFType");
			}
			else
			{
				ret = -1;
			}

			bel = (XmlElement)(bel.NextSibling);

			if (bel.Name == "errormessage")
			{
				Error_OCFType = bel.GetAttribute("Error_OCFType");
				Error_Applicant_FirstName = bel.GetAttribute("Error_Applicant_FirstName");
				Error_Applicant_LastName=bel.GetAttribute("Error_Applicant_LastName");
				Error_PlanNumber=bel.GetAttribute("Error_PlanNumber");
				Error_HCAI_ErrorType=bel.GetAttribute("Error_HCAI_ErrorType");
				Error_PMS_Document_Key=bel.GetAttribute("Error_PMS_Document_Key");
				Error_ErrorType=Convert.ToInt32(bel.GetAttribute("Error_ErrorType"));
				Error_HCAI_Document_Number=bel.GetAttribute("Error_HCAI_Document_Number");
			}
			else
			{
				ret = -2;
			}

			bel = (XmlElement)(bel.NextSibling);
			
			// Every remaining sibling is scanned, and any not named errorlistitem is skipped.
			for(; bel!=null; bel = (XmlElement)(bel.NextSibling))
			{
				if (bel.Name == "errorlistitem")
				{
					// Assigning through the property enqueues, so read items are added after any
					// already queued instead of replacing them.
					Error_ErrorList = bel.InnerText;
				}
			}

			return ret;
		}

		// other properties & services
		public string Error_HCAI_Document_Number
		{
			get { return mError_HCAI_Document_Number; }
			set { mError_HCAI_Document_Number = value; }
		}
		public string Error_PMS_Document_Key
		{
			get { return mError_PMS_Document_Key; }
			set { mError_PMS_Document_Key = value; }
		}
		public string Error_OCFType
		{
			get { return mError_OCFType; }
			set { mError_OCFType = value; }
		}		
		public string Error_Applicant_FirstName
		{
			get { return mError_Applicant_FirstName; }
			set { mError_Applicant_FirstName = value; }
		}
		public string Error_Applicant_LastName
		{
			get { return mError_Applicant_LastName; }
			set { mError_Applicant_LastName = value; }
		}
		public string Error_PlanNumber
		{
			get { return mError_PlanNumber; }
			set { mError_PlanNumber = value; }
		}
		public string Error_HCAI_ErrorType
		{
			get { return mError_HCAI_ErrorType; }
			set { mError_HCAI_ErrorType = value; }
		}
		public string Error_ErrorList
		{
			// Each read removes and returns the oldest item, and an empty queue gives
			// Commands.SEP[0] instead of null; for example, after setting "a" then "b", three
			// reads give "a", "b", then Commands.SEP[0].
			get { if (mError_ErrorList.Count>0)
					  return (string)mError_ErrorList.Dequeue(); else return Commands.SEP[0]; }
			set { mError_ErrorList.Enqueue(value); }
		}
		public int Error_ErrorType
		{
			get { return mError_ErrorType; }
			set { mError_ErrorType = value; }
		}
		public string Error_CompleteErrorDesc
		{
			get { return mError_CompleteErrorDesc; }
			set { mError_CompleteErrorDesc = value; }
		}
		
		// private attributes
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
		/// FIFO store behind Error_ErrorList, created here so the property and the XML methods
		/// never meet a null queue.
		/// </summary>
		private Queue mError_ErrorList = new Queue();
		private int mError_ErrorType;
		private string mError_HCAI_Document_Number;
		private string mError_CompleteErrorDesc;

	}
}
