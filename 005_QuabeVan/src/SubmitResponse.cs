/*
 * Carries the reply to a submission (a message header plus document and patient keys) and converts
 * it to and from an XML document whose root holds a basicmessage element. Only the four header
 * values take part in that conversion: CreateXMLDocument writes them and ReadXMLDocument reads
 * them. HCAI_Document_Number, PMS_Document_Key and PMS_Patient_Key are neither written nor read
 * here.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using CyreVio;

namespace QuabeVan
{
	[Guid("71A55D44-AA2B-4ff3-AC5B-1260497FD415"), ClassInterface(ClassInterfaceType.None), Serializable]
	public class SubmitResponse : SubmitResponseInterface, IDataType
	{
		// public properties
		public string HCAI_Document_Number
		{
			get { return mHCAI_Document_Number; }
			set { mHCAI_Document_Number = value; }
		}
		public string PMS_Document_Key
		{
			get { return mPMS_Document_Key; }
			set { mPMS_Document_Key = value; }
		}
		public string PMS_Patient_Key
		{
			get { return mPMS_Patient_Key; }
			set { mPMS_Patient_Key = value; }
		}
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


			return doc;
		}
		public virtual int ReadXMLDocument(XmlDocument doc)
		{ 
			int ret = 0;

			// The header is taken only from the root's first child; the method returns 0 when that
			// element is named basicmessage and -1 otherwise, leaving the fields unchanged in the
			// -1 case.
			XmlElement bel = (XmlElement)(doc.DocumentElement.FirstChild);

			if (bel.Name == "basicmessage")
			{
				// Convert.ToInt32 throws FormatException when MessageType is absent, since
				// GetAttribute then returns an empty string.
				mMessageType = Convert.ToInt32(bel.GetAttribute("MessageType"));
				mMessageDate = bel.GetAttribute("MessageDate");
				mMessageTime = bel.GetAttribute("MessageTime");
				mMessageOCFType = bel.GetAttribute("MessageOCFType");
			}
			else
			{
				ret = -1;
			}

			// leaves out the verification of the other elements in the XML File...


			return ret;
		}
	
		// private attributes
		private string mHCAI_Document_Number;
		private string mPMS_Document_Key;
		private string mPMS_Patient_Key;
		private int mMessageType;
		private string mMessageDate;
		private string mMessageTime;
		private string mMessageOCFType;
		
	}
}
