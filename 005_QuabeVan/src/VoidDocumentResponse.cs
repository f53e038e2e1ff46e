/*
 * Carries the header values plus a document number, a document key and a result text. All of them
 * are written as attributes of a single basicmessage element under a root element and read back
 * from it. There are no child elements, so the whole response lives in the header.
 * CreateXMLDocument and ReadXMLDocument use the same attribute names, so a document one writes
 * loads in the other.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using System.Data.SqlClient;
using CyreVio;

namespace QuabeVan
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("CEA6BAEC-E5B9-4f65-BD5B-5192AAC20D95")]
    [Serializable()]
    public class VoidDocumentResponse : VoidDocumentResponseInterface,IDataType
    {
	    /// <summary>
	    /// Starts at 0, the code MessageType calls Empty, until it is set or read from a document.
	    /// </summary>
	    private int mMessageType = 0;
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

	    private string mMessageDate;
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

	    private string mMessageTime;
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
	
	    private string mMessageOCFType;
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
        /// The header, with HCAI_DocumentNumber, PMS_Document_Key and Result as its attributes.
        /// </summary>
        public virtual XmlDocument CreateXMLDocument()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement el = doc.CreateElement("root");
            doc.AppendChild(el);
            el = doc.CreateElement("basicmessage");
            el.SetAttribute("MessageType",this.MessageType.ToString());
            el.SetAttribute("MessageDate",MessageDate);
            el.SetAttribute("MessageTime",MessageTime);
            el.SetAttribute("MessageOCFType",MessageOCFType);
            // The attribute name is HCAI_DocumentNumber, and ReadXMLDocument looks up the same
            // spelling; renaming it on one side only leaves the field empty after a read.
            el.SetAttribute("HCAI_DocumentNumber",HCAI_DocumentNumber);
            el.SetAttribute("PMS_Document_Key",PMS_Document_Key);
            el.SetAttribute("Result",Result);
            
            doc.DocumentElement.AppendChild(el);                
            return doc;
        }

        /// <summary>
        /// Returns 0 when the first child is basicmessage and -1 otherwise.
        /// </summary>
        public virtual int ReadXMLDocument(XmlDocument doc)
        {
            int response = 0;
            // FirstChild takes whatever node comes first, so the header must be the very first
            // child, with no text or comment node before it.
            XmlElement el = doc.DocumentElement.FirstChild as XmlElement;
            if (el.Name == "basicmessage")
            {
        	    // MessageType is parsed first; a missing or non-numeric value throws
        	    // FormatException, leaving all seven fields as they were.
        	    mMessageType = System.Convert.ToInt32(el.GetAttribute("MessageType"));
        	    mMessageDate = el.GetAttribute("MessageDate");
        	    mMessageTime = el.GetAttribute("MessageTime");
        	    mMessageOCFType = el.GetAttribute("MessageOCFType");
        	    // Missing attributes read as empty strings, so after a successful read these three
        	    // fields are never null.
        	    mHCAI_DocumentNumber = el.GetAttribute("HCAI_DocumentNumber");
        	    mPMS_Document_Key = el.GetAttribute("PMS_Document_Key");
        	    mResult = el.GetAttribute("Result");
            }
            else
            {
                response = -1;
            }
            return response;
        }

        /// <summary>
        /// Set directly or by ReadXMLDocument; null until then.
        /// </summary>
        private string mHCAI_DocumentNumber;
        public string HCAI_DocumentNumber 
        {
            get
            {
                return mHCAI_DocumentNumber;
            }
            set
            {
                mHCAI_DocumentNumber = value;
            }
	    }

        /// <summary>
        /// Starts out null; ReadXMLDocument sets it from the document.
        /// </summary>
        private string mPMS_Document_Key = null;
        public string PMS_Document_Key 
        {
            get
            {
                return mPMS_Document_Key;
            }
            set
            {
                mPMS_Document_Key = value;
            }
	    }

        /// <summary>
        /// Kept as free text; nothing here maps it to a code or checks its value.
        /// </summary>
        private string mResult;
        public string Result 
        {
            get
            {
                return mResult;
            }
            set
            {
                mResult = value;
            }
	    }
    }
}
